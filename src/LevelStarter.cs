/*
 * Spawns prefabs and sets up the level when a level starts, using the static EnableInstancer flag
 * that all instances and LevelInfo share.
 */
using UnityEngine;

public class LevelStarter : MonoBehaviour
{
    public LevelInfo CurrentLevelInfo;
    [Tooltip("Prefabs that will be instanciated when the script awakes.")]
    public GameObject[] Prefabs;
    public bool RestoreInstancer = false;
    public static bool EnableInstancer = true;

    void Awake()
    {
        // Skipped once the flag has been cleared, unless this starter has RestoreInstancer set.
        if (!EnableInstancer && !RestoreInstancer)
        {
            return;
        }

        for (int i = 0; i < Prefabs.Length; i++)
        {
            Instantiate(Prefabs[i]);
        }

        if (CurrentLevelInfo)
        {
            CurrentLevelInfo.SetupLevel();
        }

        // After one run the flag is cleared, so later starters and LevelInfo.Awake skip setup,
        // unless RestoreInstancer keeps it on.
        if (RestoreInstancer)
        {
            EnableInstancer = true;
        }
        else
        {
            EnableInstancer = false;
        }
    }

} // LevelStarter
