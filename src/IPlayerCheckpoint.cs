/*
 * Base for player checkpoints. Each one holds a spawn point, a level index, the restore objects
 * that ILevelManager iterates in order, and an enable flag switched by EnableCheckpoint and
 * DisableCheckpoint. Subclasses save and restore the player and load it from settings.
 */
using UnityEngine;

public abstract class IPlayerCheckpoint : MonoBehaviour
{
    public Transform SpawnPoint;
    [PropertyMargin(138)]
    public int CurrentLevelIndex = 1;
    public ICheckpointRestore[] RestoreObjects;
    public bool EnablePoint = true;
    public bool UseInteractiveMessage = true;
    
    public abstract void SaveGameState(PlayerCharacter player);
    public abstract void RestoreGameState(PlayerCharacter player);
    public abstract void LoadPlayerFromSettings(FileSettings fileSettings);

    public void EnableCheckpoint()
    {
        EnablePoint = true;
    }

    public void DisableCheckpoint()
    {
        EnablePoint = false;
    }
}
