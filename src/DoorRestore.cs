/*
 * Saves a door's open flag under an ID built from checkpoint, level and object indices. On load or
 * reset it puts the door logic and its animator straight into the open or closed state.
 */
using UnityEngine;

public class DoorRestore : ICheckpointRestore
{
    public Animator DoorAnim;
    public DoorLogic Logic;

    public override void SaveObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (!Logic)
        {
            return;
        }

        System.Collections.Specialized.NameValueCollection settings = new System.Collections.Specialized.NameValueCollection();
        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);

        // bool.ToString writes "True" or "False", the exact text LoadObjectState compares against.
        settings.Add("Opened", Logic.IsOpen.ToString());

        fileSettings.Settings.Add(ObjectID, settings);
    }

    public override void LoadObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (!DoorAnim || !Logic)
        {
            return;
        }

        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);
        if (fileSettings.Settings.ContainsKey(ObjectID))
        {
            // Both transition flags are cleared first, so the animator stays in the state played
            // below instead of acting on a leftover open or close request.
            DoorAnim.SetBool("Abrir", false);
            DoorAnim.SetBool("Cerrar", false);
            System.Collections.Specialized.NameValueCollection settings = fileSettings.Settings[ObjectID];
            if (settings.Get("Opened") == "True")
            {
                Logic.IsOpen = true;
                DoorAnim.Play("Abierta");
            }
            else
            {
                Logic.IsOpen = false;
                DoorAnim.Play("Cerrada");
            }
        }
        else
        {
            // With no saved entry for this door, it returns to closed.
            ResetObjectState();
        }
    }

    public override void ResetObjectState()
    {
        if (DoorAnim && Logic)
        {
            Logic.IsOpen = false;
            DoorAnim.Play("Cerrada");
            DoorAnim.SetBool("Abrir", false);
            DoorAnim.SetBool("Cerrar", false);
        }
    }
}
