/*
 * Sets the starting checkpoint when the level begins. It restores progress from a saved file if
 * one exists; otherwise it respawns at that checkpoint.
 */
using UnityEngine;

public class LevelManagerGeneral : ILevelManager
{
    #region EXTENDED METHODS

    /// <summary>
    /// sets the last checkpoint to be used by checkpoint system
    /// </summary>
    void Start()
    {
        // use the first level checkpoint when no last checkpoint is set,
        // otherwise the first element of children checkpoints
        if (LastCheckpoint == null && FirstLevelCheckpoint)
            LastCheckpoint = FirstLevelCheckpoint;
        else if (LastCheckpoint == null && CheckPoints.Length > 0)
            LastCheckpoint = CheckPoints[0];

        // load game from file
        SaveGameManager saveMgr = SaveGameManager.Instance;
        // LoadSettings takes the stored FileSettings when a save exists. Without a save,
        // LoadLastCheckpoint(true) starts from the checkpoint chosen above.
        if (saveMgr.IsSavegameCreated())
        {          
            FileSettings savedSettings = saveMgr.LoadSavedGameFromFile();
            LoadSettings(savedSettings);
        }
        else
        {
            LoadLastCheckpoint(true);
        }
    }

    #endregion EXTENDED METHODS
}
