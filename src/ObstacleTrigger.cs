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
                foreach (var obstacle in Obstacle)
                {
                    obstacle.SetActive(true);
                }
            }

            if (TriggerType == TypeOfTrigger.Deactivator)
            {
                foreach (var obstacle in Obstacle)
                {
                    obstacle.SetActive(false);
                }
            }
        }
    }
}
