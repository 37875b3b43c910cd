/*
 * ExecuteSystem activates one object list and deactivates another. On the instance flagged
 * IsActivator, Update then checks three torch objects every frame. Once ExecuteSystem has run on
 * that same instance and all three torches are inactive, it activates ToActivate and deactivates
 * Activator.
 */
using UnityEngine;

public class FinalPuzzleSystem : MonoBehaviour
{
    public bool IsActivator; // Es fals per defecte

    public GameObject Activator;

    /// <summary>
    /// Set only by ExecuteSystem; Update does nothing until it is true.
    /// </summary>
    private bool AntorchasEncendidas;

    public GameObject Antorcha1; // Assignar en l'Inspector
    public GameObject Antorcha2; // Assignar en l'Inspector
    public GameObject Antorcha3; // Assignar en l'Inspector

    public GameObject ToActivate;

    [Header("Object to Activate")]
    public GameObject[] ActivateList;

    [Header("Object to Deactivate")]
    public GameObject[] DeactivateList;

    public void ExecuteSystem()
    {
        for (int i = 0; i < ActivateList.Length; i++)
        {
            ActivateList[i].SetActive(true);
        }

        for (int i = 0; i < DeactivateList.Length; i++)
        {
            DeactivateList[i].SetActive(false);
        }

        AntorchasEncendidas = true;
    }

    private void Update()
    {
        // activeSelf reads each torch's own flag and ignores its parents, so a torch under an
        // inactive parent still counts as lit.
        if (IsActivator == true && AntorchasEncendidas == true &&
            !Antorcha1.activeSelf && !Antorcha2.activeSelf && !Antorcha3.activeSelf)
        {
            ToActivate.SetActive(true);
            Activator.SetActive(false);
        }
    }
}
