/*
 * Streams in the next level section when the player enters and wires up the removers that later
 * unload sections. OnTriggerEnter loads scene LevelIndex, async or not and additive or not, only
 * if NextLevelRemover reports its level as not loaded. It then calls SetupLevel after 1.5 s and
 * re-arms itself after 2 s. SetupLevel finds the new section's root by name and hands it to
 * NextLevelRemover. It can also load the section's objects through the level manager, and it
 * points the new section's own remover at CurrentLevel so that walking on unloads this section.
 */
using System.Collections;

using UnityEngine;

public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// Blocks re-entry for the 2 s before ActivateTriggerInternally runs.
    /// </summary>
    private bool triggerEnabled = true;
    
    [Header("Loader Settings")]
    public int LevelIndex = 1;
    public bool LoadAsync = true;
    public bool LoadAdditive = true;
    [LeftSideBool]
    public bool DisableTriggerAtEnter = true;
    public Transform CurrentLevel;    
    public LevelRemover NextLevelRemover;
    public Collider Trigger;
    
    [Header("Next Level Config")]
    public string LevelSetupName = "LevelSetup";
    public string ParentName = "Level 0x";
    public string RemoverName = "Level Remover 0x";
    
    [Header("Automatic Fill")]
    public Transform LevelNext;
    public Transform LevelNextRemover;

	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && triggerEnabled)
        {
            triggerEnabled = false;
            
            if (DisableTriggerAtEnter && Trigger)
            {
                Trigger.enabled = false;
            }

            // Without a NextLevelRemover nothing is loaded; IsLevelLoaded turns true once
            // SetupLevel has given that remover the loaded root.
            if (NextLevelRemover && !NextLevelRemover.IsLevelLoaded())
            {
                if (LoadAsync)
                {
                    LoadLevelAsync();
                }
                else
                {
                    LoadLevel();
                }

                // The delay gives the scene time to appear before GameObject.Find looks for its
                // root.
                Invoke("SetupLevel", 1.5f);
            }

            Invoke("ActivateTriggerInternally", 2);
        }
	}

    void ActivateTriggerInternally()
    {
        triggerEnabled = true;
    }

    void SetupLevel()
    {
        // Retries every 1.5 s until Unity reports that no level is loading.
        if (Application.isLoadingLevel)
        {
            Invoke("SetupLevel", 1.5f);
            return;
        }

        // Returns early only when CurrentLevel is unset and ParentName is empty.
        if (!CurrentLevel && ParentName == string.Empty)
            return;

        // GameObject.Find searches the whole scene for active objects only, so the loaded root
        // must be active and its name unique.
        var parentObject = GameObject.Find(ParentName);
        if (parentObject)
        {
            LevelNext = parentObject.transform;

            if (NextLevelRemover)
            {
                // This makes IsLevelLoaded true, so a later entry will not load the same scene
                // again.
                NextLevelRemover.TransformToDelete = LevelNext;
            }

            // Only when the instancer is off is the setup child's LevelInfo passed to the level
            // manager, together with this loader's LevelIndex.
            if (!LevelStarter.EnableInstancer && !string.IsNullOrEmpty(LevelSetupName))
            {
                var nextSetup = LevelNext.FindChild(LevelSetupName);

                if (nextSetup)
                {
                    var levelManager = Singleton<IManagerFactory>.Instance.LevelManager;

                    var levelInfo = nextSetup.GetComponent<LevelInfo>();

                    levelManager.LoadNextLevelObjectsFromSettings(levelInfo, LevelIndex);
                }
            }

            if (!string.IsNullOrEmpty(RemoverName))
            {
                LevelNextRemover = LevelNext.FindChild(RemoverName);
                if (LevelNextRemover)
                {
                    var remover = LevelNextRemover.GetComponent<LevelRemover>();
                    if (remover == null)
                    {
                        // Falls back to a child when the remover component is not on the named
                        // object itself.
                        remover = LevelNextRemover.GetComponentInChildren<LevelRemover>();
                    }
                    // Stepping into the next section's remover will then destroy the section this
                    // loader belongs to.
                    remover.TransformToDelete = CurrentLevel;
                }
            }
        }
    }

    IEnumerator LoadLevelAsyncThread()
    {
        LoadLevelAsync();
        yield return null;
    }

    IEnumerator LoadLevelThread()
    {
        LoadLevel();
        yield return null;
    }

    void LoadLevelAsync()
    {
        if (LoadAdditive)
        {
            Application.LoadLevelAdditiveAsync(LevelIndex);
        }
        else
        {
            Application.LoadLevelAsync(LevelIndex);
        }
    }

    void LoadLevel()
    {
        if (LoadAdditive)
        {
            Application.LoadLevelAdditive(LevelIndex);
        }
        else
        {
            Application.LoadLevel(LevelIndex);
        }
    }
}
