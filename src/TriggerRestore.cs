/*
 * Saves and restores whether this object's trigger collider is enabled; a collider that is not a
 * trigger is left alone by all three operations.
 */
using UnityEngine;

public class TriggerRestore : ICheckpointRestore
{
    private Collider mCollider;
    private bool originalState;

    private void Awake()
    {
        mCollider = collider;
        // The enabled state at Awake is what ResetObjectState returns to.
        originalState = mCollider.enabled;
    }

    public override void SaveObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (mCollider == null || !mCollider.isTrigger)
        {
            return;
        }

        System.Collections.Specialized.NameValueCollection settings = new System.Collections.Specialized.NameValueCollection();
        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);

        settings.Add("Enabled", mCollider.enabled.ToString());

        fileSettings.Settings.Add(ObjectID, settings);
    }

    public override void LoadObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (mCollider == null || !mCollider.isTrigger)
        {
            return;
        }

        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);
        // Without a saved entry the collider keeps its current state; unlike the other restores,
        // no reset happens here.
        if (fileSettings.Settings.ContainsKey(ObjectID))
        {
            System.Collections.Specialized.NameValueCollection settings = fileSettings.Settings[ObjectID];
            // Only the exact text "True" enables it.
            mCollider.enabled = (settings.Get("Enabled") == "True");
        }
    }

    public override void ResetObjectState()
    {
        if (!mCollider || !mCollider.isTrigger)
        {
            return;
        }
        mCollider.enabled = originalState;
    }
}
