/*
 * Base for scene objects whose state a checkpoint can save, load and reset, keyed by checkpoint,
 * level and object position. Flags control whether the state is written to file and whether the
 * object is reset on restart.
 */
using UnityEngine;

public abstract class ICheckpointRestore : MonoBehaviour
{
    public bool SaveStateToFile = true;
    public bool DeleteAtRestart = true;
    public string GameObjectPrefix;

    [Header("_________________________________________")]
    [LeftSideBool] public bool InvertResult = false;
  
    /// <summary>
    /// Builds the save key. For level 2, checkpoint 0 and object 3, no prefix gives
    /// Level2_CheckPoint0_GameObject_Index3, and the prefix Door gives
    /// Level2_CheckPoint0_Door_Index3.
    /// </summary>
    public string GenerateObjectID(int pointIndex, int levelIndex, int objectIndex)
    {
        if (string.IsNullOrEmpty(GameObjectPrefix))
        {
            return "Level" + levelIndex + "_CheckPoint" + pointIndex + "_GameObject_Index" + objectIndex;
        }
        else
        {
            return "Level" + levelIndex + "_CheckPoint" + pointIndex + "_" + GameObjectPrefix + "_Index" + objectIndex;
        }
    }

    public abstract void SaveObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex);
    public abstract void LoadObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex);

    public abstract void ResetObjectState();
}
