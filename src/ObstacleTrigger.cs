/*
 * Sets every object in Obstacle active or inactive when the player enters, depending on
 * TriggerType; any other TriggerType value leaves them unchanged.
 */
using UnityEngine;

public class ObstacleTrigger : MonoBehaviour
{
    public GameObject[] Obstacle;
    public TypeOfTrigger TriggerType;
    
    void OnTriggerEnter(Collider other)
    {

        if(other.tag == "Player")
        {
            if (TriggerType == TypeOfTrigger.Activator)
            {
                foreach (var objectToActivete in Obstacle)
                {
                    objectToActivete.SetActive(true);
                }
            }

            if (TriggerType == TypeOfTrigger.Deactivator)
            {
                foreach (var objectToActivete in Obstacle)
                {
                    objectToActivete.SetActive(false);
                }
            }
        }
    }
}
