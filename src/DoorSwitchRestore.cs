/*
 * Saves and restores a door switch's active flag, with SetActivation doing the work for both load
 * and reset. SetActivation puts the logic, animator, prompt message and fire particles and light
 * into the active or inactive look. A missing save entry resets the switch to inactive.
 */
using UnityEngine;

public class DoorSwitchRestore : ICheckpointRestore
{
    public Animator SwitchAnim;
    public DoorSwitchLogic Logic;

    public override void SaveObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (!Logic)
        {
            return;
        }

        System.Collections.Specialized.NameValueCollection settings = new System.Collections.Specialized.NameValueCollection();
        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);

        settings.Add("Active", Logic.IsActive.ToString());

        fileSettings.Settings.Add(ObjectID, settings);
    }

    public override void LoadObjectState(FileSettings fileSettings, int pointIndex, int levelIndex, int objectIndex)
    {
        if (!SwitchAnim || !Logic)
        {
            return;
        }

        string ObjectID = GenerateObjectID(pointIndex, levelIndex, objectIndex);
        if (fileSettings.Settings.ContainsKey(ObjectID))
        {
            System.Collections.Specialized.NameValueCollection settings = fileSettings.Settings[ObjectID];
            // Any stored value other than the exact text "True" counts as inactive.
            if (settings.Get("Active") == "True")
            {
                SetActivation(true);
            }
            else
            {
                SetActivation(false);
            }
        }
        else
        {
            ResetObjectState();
        }
    }

    public override void ResetObjectState()
    {
        if (!SwitchAnim || !Logic)
        {
            return;
        }
        SetActivation(false);
    }

    public void SetActivation(bool active)
    {
        if (!SwitchAnim || !Logic)
        {
            return;
        }
        // Cancelling the logic's pending Invoke calls keeps a delayed action from overriding the
        // restored state, so a door camera still on is turned off here.
        Logic.CancelInvoke();
        Logic.StopRenderCamera();
        Logic.RestoreTotemFollow();
        Logic.IsActive = active;
        if (active)
        {
            SwitchAnim.Play("Activado");
        }
        else
        {
            SwitchAnim.Play("Desactivado");
        }
        // Activo is cleared in both cases; the state itself is set directly by Play above.
        SwitchAnim.SetBool("Activo", false);
        Logic.Message.ShowMessage = !active;
        Transform fire = Logic.Fire;
        if (fire)
        {
            // Poner fuego activo o no activo
            ParticleSystem cachedPartSyst = fire.GetComponentInChildren<ParticleSystem>();
            // Play and Stop with true also act on the child particle systems.
            if (cachedPartSyst)
            {
                if (active)
                {
                    cachedPartSyst.Play(true);
                }
                else
                {
                    cachedPartSyst.Stop(true);
                }
            }
            // Poner luz activa o no activa
            Light cachedLight = fire.GetComponentInChildren<Light>();
            if (cachedLight)
            {
                // The light is toggled along with the particles, so an inactive switch shows no
                // fire glow.
                cachedLight.enabled = active;
            }
        }
    }
}
