/*
 * Saves and restores a movable object's TotemActivator follow state and position. Awake records
 * the starting state, position and rotation for ResetObjectState, and a save stores the active
 * flag and position. Loading re-runs SetupActivator, then either resumes following or puts the
 * object back at its saved position with following off.
 */
using UnityEngine;

public class TotemRestore : ICheckpointRestore
{
    public TotemActivator Activator;
    private Transform thisTransform;

    private bool originalState;
    private Vector3 position;
    private Quaternion rotation;

    void Awake()
    {
        if (!Activator)
        {
            Activator = transform.GetComponent<TotemActivator>();
        }
        thisTransform = transform;
        // Captured before any load, so a reset returns to the starting layout, not to the last
        // checkpoint.
        originalState = Activator.IsActive();
        position = thisTransform.position;
        rotation = thisTransform.rotation;
    }

    public override void SaveObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (!Activator)
        {
            return;
        }

        bool activeState = Activator.IsActive();
        System.Collections.Specialized.NameValueCollection settings = new System.Collections.Specialized.NameValueCollection();
        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);

        settings.Add("Enabled", activeState.ToString());
        Vector3 totemPosition = thisTransform.position;
        // Coordinates are written with float.ToString and read back with float.TryParse, both in
        // the current culture.
        settings.Add("PositionX", totemPosition.x.ToString());
        settings.Add("PositionY", totemPosition.y.ToString());
        settings.Add("PositionZ", totemPosition.z.ToString());
        fileSettings.Settings.Add(ObjectID, settings);
    }

    public override void LoadObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (!Activator)
        {
            return;
        }

        Activator.SetupActivator();
        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);
        if (fileSettings.Settings.ContainsKey(ObjectID))
        {
            System.Collections.Specialized.NameValueCollection settings = fileSettings.Settings[ObjectID];
            if (settings.Get("Enabled") == "True")
            {
                // While active the saved position is not used; ForcePosition places the object
                // instead.
                Activator.ActivateTotemFollow();
                Activator.ForcePosition();
            }
            else
            {
                string posX = settings.Get("PositionX");
                string posY = settings.Get("PositionY");
                string posZ = settings.Get("PositionZ");
                Vector3 savedPosition = Vector3.zero;
                // A coordinate that fails to parse stays at 0, and rotation is not saved, so the
                // object keeps the rotation it has now.
                float.TryParse(posX, out savedPosition.x);
                float.TryParse(posY, out savedPosition.y);
                float.TryParse(posZ, out savedPosition.z);
                thisTransform.position = savedPosition;
                Activator.DeactivateTotemFollow();
            }
        }
        else
        {
            ResetObjectState();
        }
    }

    public override void ResetObjectState()
    {
        if (Activator)
        {
            if (originalState)
            {
                Activator.ActivateTotemFollow();
                Activator.ForcePosition();
            }
            else
            {
                // Unlike a load, a reset also restores the starting rotation.
                thisTransform.position = position;
                thisTransform.rotation = rotation;
                Activator.DeactivateTotemFollow();
            }
        }
    }
}
