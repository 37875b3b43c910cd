/*
 * Saves and restores whether this GameObject is active, with InvertResult choosing the default.
 * Normally the object is assumed active and only an inactive state is saved. With InvertResult the
 * object is assumed inactive and its state is always saved.
 */
using UnityEngine;

public class GameObjectRestore : ICheckpointRestore
{
    public override void SaveObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (this.InvertResult)
        {
            System.Collections.Specialized.NameValueCollection settings = new System.Collections.Specialized.NameValueCollection();
            string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);

            settings.Add("Enabled", this.transform.gameObject.activeSelf.ToString());

            fileSettings.Settings.Add(ObjectID, settings);
        }
        else if (!this.transform.gameObject.activeSelf)
        {
            System.Collections.Specialized.NameValueCollection settings = new System.Collections.Specialized.NameValueCollection();
            string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);

            settings.Add("Enabled", this.transform.gameObject.activeSelf.ToString());

            fileSettings.Settings.Add(ObjectID, settings);
        }
    }

    public override void LoadObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);
        if (fileSettings.Settings.ContainsKey(ObjectID))
        {
            System.Collections.Specialized.NameValueCollection settings = fileSettings.Settings[ObjectID];
            // Inverted mode applies whichever of "True" or "False" was stored; any other text
            // falls through to the inverted default.
            if (this.InvertResult)
            {
                if (settings.Get("Enabled") == "True")
                {
                    this.transform.gameObject.SetActive(true);
                    return;
                }
                else if (settings.Get("Enabled") == "False")
                {
                    this.transform.gameObject.SetActive(false);
                    return;
                }
            } else if (settings.Get("Enabled") == "False")
            {
                this.transform.gameObject.SetActive(false);
                return;
            }
        }

        // Reached when no entry exists or none matched. For example, a normal-mode object saved
        // while active has no entry and is set active here, while an inverted object with no entry
        // is set inactive.
        if (this.InvertResult)
        {
            this.transform.gameObject.SetActive(false);
        } else
        {
            this.transform.gameObject.SetActive(true);
        }        
    }

    public override void ResetObjectState()
    {
        if (this.InvertResult)
        {
            this.transform.gameObject.SetActive(false);
        }
        else
        {
            this.transform.gameObject.SetActive(true);
        }        
    }
}
