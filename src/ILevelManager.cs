/*
 * Singleton base that tracks a level's checkpoints and drives saving, loading and resetting of the
 * objects each one owns. The order of the CheckPoints array gives each checkpoint's index, and the
 * order of each checkpoint's RestoreObjects gives the object index. The save and load methods walk
 * both in the same way, so both orders must stay unchanged between saving and loading for the keys
 * to match. The player is placed through IPlayerCheckpoint components, falling back from a saved
 * index to LastCheckpoint and then to FirstLevelCheckpoint.
 */
using System.Collections.Specialized;
using UnityEngine;

public abstract class ILevelManager : Singleton<ILevelManager> 
{
    public Transform FirstLevelCheckpoint;
    public Transform[] CheckPoints;
    public Transform CameraTriggers;
    public Transform LastCheckpoint;
    public Transform Effects;
    public bool LevelIndexOverride = true;
    public int CurrentLevelIndex = 1;

    /// <summary>
    /// Adds a Level section holding LevelIndex, which GetLevelIndexFromSettings reads back later.
    /// </summary>
    public void AddLevelSettings(FileSettings fileSettings)
    {
        if( fileSettings == null || LastCheckpoint == null )
        {
            return;
        }

        var section = new NameValueCollection();

        // With the override on, CurrentLevelIndex is stored, for example 3, even when the loaded
        // scene has build index 5. Otherwise the build index of the loaded scene is stored.
        if (LevelIndexOverride)
        {
            section.Add("LevelIndex", CurrentLevelIndex.ToString());
        }
        else
        {
            section.Add("LevelIndex", Application.loadedLevel.ToString());
        }

        fileSettings.Settings.Add("Level", section);
    }

    public void LoadSettings(FileSettings fileSettings)
    {
        if (fileSettings == null)
        {
            return;
        }
       
        // The -1 starting value is always replaced: int.TryParse writes 0 when the text is missing
        // or not a number, so the first CheckPoints entry is chosen in that case.
        string lastCheckPoint = fileSettings.Settings["Checkpoint"].Get("LastCheckpoint");
        int checkPointIndex = -1;
        int.TryParse(lastCheckPoint, out checkPointIndex);
        
        // An index outside CheckPoints returns null and falls back to LastCheckpoint, then
        // FirstLevelCheckpoint. For example, index 4 with three checkpoints uses LastCheckpoint.
        // Each transform used must carry an IPlayerCheckpoint.
        Transform checkPoint = GetCheckpointAtIndex(checkPointIndex);
        if (checkPoint != null)
        {
            IPlayerCheckpoint playercheckPoint = checkPoint.GetComponent<IPlayerCheckpoint>();
            playercheckPoint.LoadPlayerFromSettings(fileSettings);
        }
        else if(LastCheckpoint)
        {
            IPlayerCheckpoint playercheckPoint = LastCheckpoint.GetComponent<IPlayerCheckpoint>();
            playercheckPoint.LoadPlayerFromSettings(fileSettings);
        }
        else if (FirstLevelCheckpoint)
        {
            IPlayerCheckpoint playercheckPoint = FirstLevelCheckpoint.GetComponent<IPlayerCheckpoint>();
            playercheckPoint.LoadPlayerFromSettings(fileSettings);
        }
    }

    /// <summary>
    /// Restores the current player at LastCheckpoint, or at FirstLevelCheckpoint when
    /// LastCheckpoint is unset and tryLoadFirst is true. With neither, nothing happens.
    /// </summary>
    public void LoadLastCheckpoint(bool tryLoadFirst = true)
    {
        PlayerCharacter player = PlayerManager.Instance.Player.GetComponent<PlayerCharacter>();

        if (LastCheckpoint)
        {
            IPlayerCheckpoint playercheckPoint = LastCheckpoint.GetComponent<IPlayerCheckpoint>();
            playercheckPoint.RestoreGameState(player);
        }
        else if (tryLoadFirst && FirstLevelCheckpoint)
        {
            IPlayerCheckpoint playercheckPoint = FirstLevelCheckpoint.GetComponent<IPlayerCheckpoint>();
            playercheckPoint.RestoreGameState(player);
        }
    }

    /// <summary>
    /// Returns the position of the transform in CheckPoints, matched by reference and skipping null
    /// slots. For example, the third entry gives 2. Returns -1 when the transform is absent or
    /// either input is null or empty.
    /// </summary>
    public int GetCheckpointIndex(Transform checkPoint)
    {
        if (CheckPoints == null
            || CheckPoints.Length < 1
            || checkPoint == null)
        {
            return -1;
        }

        int indx = 0;
        foreach (var item in CheckPoints)
        {
            if (item != null && checkPoint == item ) 
            {
                return indx;
            }

            indx++;
        }
        return -1;
    }


    /// <summary>
    /// Bounds-checked lookup. A negative index, an index at or past the length, or an empty array
    /// gives null. Index 2 in a three-entry array returns the last entry.
    /// </summary>
    public Transform GetCheckpointAtIndex(int index)
    {
        if(index < 0 ||
            CheckPoints == null
            || CheckPoints.Length < 1 )
        {
            return null;
        }

        if (CheckPoints.Length > index)
        {
            return CheckPoints[index];
        }

        return null;
    }

    /// <summary>
    /// Reads Level/LevelIndex from the save file loaded fresh from disk. It returns -1 when there
    /// is no saved game, which LoadLevelObjectsFromSettings treats as nothing to load.
    /// </summary>
    public int GetLevelIndexFromSettings()
    {
        int sceneIndex = -1;
        var savegame = SaveGameManager.Instance.LoadSavedGameFromFile();

        if (savegame != null)
        {
            var sceneIndexStr = savegame.Settings["Level"].Get("LevelIndex");
            if (!int.TryParse(sceneIndexStr, out sceneIndex)) sceneIndex = -1;

            if( sceneIndex == -1 )
            {
                Debug.Log("Scene index is not a valid number.");
            }
        }
        return sceneIndex;
    }

    /// <summary>
    /// Gathers the active TunnelTrigger components under CameraTriggers, children included, or
    /// every active one in the scene when that reference is unset, and restarts each of them.
    /// </summary>
    public virtual void RestartCameraTriggers()
    {
        TunnelTrigger[] tunnels;

        if (CameraTriggers)
        {
            tunnels = CameraTriggers.GetComponentsInChildren<TunnelTrigger>();
        }
        else
        { 
            Debug.Log("Transform reference 'CameraTriggers' not set in LevelManager, using slowest method 'FindObjectsOfType' to search in entire scene.");
            tunnels = FindObjectsOfType<TunnelTrigger>();
        }

        foreach (var tnl in tunnels)
        {
            tnl.RestartTunnel();
        }
    }

    /// <summary>
    /// Resets every restore object of every checkpoint, whatever its SaveStateToFile flag. Every
    /// CheckPoints entry must carry an IPlayerCheckpoint component.
    /// </summary>
    public void RestartLevelObjects()
    {
        foreach (var point in CheckPoints)
        {
            IPlayerCheckpoint checkPoint = point.GetComponent<IPlayerCheckpoint>();
            
            foreach (var restoreObj in checkPoint.RestoreObjects)
            {
                restoreObj.ResetObjectState();
            }
        }
    }

    /// <summary>
    /// Saves each object under checkpoint index, the level index AddLevelSettings stores and object
    /// index. objIndex restarts at 0 for each checkpoint, so the second object of the first
    /// checkpoint is saved as checkpoint 0, object 1.
    /// </summary>
    public void SaveLevelObjects(FileSettings savegame)
    {
        int objIndex = 0;
        int checkPointIndex = 0;

        foreach (var point in CheckPoints)
        {
            IPlayerCheckpoint checkPoint = point.GetComponent<IPlayerCheckpoint>();
            objIndex = 0;

            foreach (var restoreObj in checkPoint.RestoreObjects)
            {
                restoreObj.SaveObjectState(savegame, checkPointIndex, LevelIndexOverride ? CurrentLevelIndex : Application.loadedLevel, objIndex);
                objIndex++;
            }
            checkPointIndex++;
        }
    }

    /// <summary>
    /// Builds the keys from the level index stored in the file rather than from CurrentLevelIndex.
    /// Objects with SaveStateToFile off are reset instead of loaded.
    /// </summary>
    public void LoadLevelObjectsFromSettings()
    {
        int sceneIndex = GetLevelIndexFromSettings();
        if (sceneIndex == -1)
        {
            return;
        }

        // The data comes from SaveGameManager's current settings, while the level index above came
        // from a separate file load.
        FileSettings savegame = SaveGameManager.Instance.CurrentSavegameSettings;

        int objIndex = 0;
        int checkPointIndex = 0;
        foreach (var point in CheckPoints)
        {
            IPlayerCheckpoint checkPoint = point.GetComponent<IPlayerCheckpoint>();
            objIndex = 0;
            foreach (var restoreObj in checkPoint.RestoreObjects)
            {
                if (restoreObj.SaveStateToFile)
                {
                    restoreObj.LoadObjectState(savegame, checkPointIndex, sceneIndex, objIndex);
                }
                else
                {
                     restoreObj.ResetObjectState();
                }
                objIndex++;
            }
            checkPointIndex++;
        }
    }


    /// <summary>
    /// Same walk as LoadLevelObjectsFromSettings, but over another level's checkpoints, with the
    /// caller supplying the level index used in the keys.
    /// </summary>
    public void LoadNextLevelObjectsFromSettings(LevelInfo levelInfo, int nextLevelIndex)
    {
        FileSettings savegame = SaveGameManager.Instance.CurrentSavegameSettings;

        int objIndex = 0;
        int checkPointIndex = 0;
        
        foreach (var point in levelInfo.CheckPoints)
        {
            IPlayerCheckpoint checkPoint = point.GetComponent<IPlayerCheckpoint>();
            objIndex = 0;
            foreach (var restoreObj in checkPoint.RestoreObjects)
            {
                if (restoreObj.SaveStateToFile)
                {
                    restoreObj.LoadObjectState(savegame, checkPointIndex, nextLevelIndex, objIndex);
                }
                else
                {
                    restoreObj.ResetObjectState();
                }
                objIndex++;
            }

            checkPointIndex++;
        }
    }
}
