/*
 * A scene component that hands this level's checkpoints, camera triggers and effects root to the
 * level manager. Awake calls SetupLevel only while LevelStarter.EnableInstancer is set, and in
 * every case gives the manager its own copy of the CheckPoints array.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour {

    public Transform FirstLevelCheckpoint;
    public Transform[] CheckPoints;
    public Transform CameraTriggers;
    public Transform Effects;

    void Awake()
    {
        if (LevelStarter.EnableInstancer)
        {
            SetupLevel();
        }

        // Initialize checkpoints
        ILevelManager lvlManager = Singleton<IManagerFactory>.Instance.LevelManager;
        // A new array is filled element by element, so the manager's array is separate from this
        // component's.
        lvlManager.CheckPoints = new Transform[CheckPoints.Length];
        for (int i = 0; i < CheckPoints.Length; i++)
        {
            lvlManager.CheckPoints[i] = CheckPoints[i];
        }
    }

    public void SetupLevel()
    {
        ILevelManager lvlManager = Singleton<IManagerFactory>.Instance.LevelManager;

        lvlManager.FirstLevelCheckpoint = FirstLevelCheckpoint;
        lvlManager.LastCheckpoint = FirstLevelCheckpoint;
        lvlManager.CameraTriggers = CameraTriggers;
        lvlManager.CheckPoints = CheckPoints;
        lvlManager.Effects = Effects;
    }

} // LevelInfo
