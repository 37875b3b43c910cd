/*
 * Runs when the player reaches a section's checkpoint. It saves game state, sets up the new
 * section and destroys the section held in TransformToDelete. It then makes this checkpoint the
 * level manager's last checkpoint and current level index.
 */
using UnityEngine;

public class LevelRemover : MonoBehaviour
{
    [Header("Automatic Fill")]
    public Transform TransformToDelete;
    public LevelInfo LevelInfo;
    public Transform PlayerCheckPoint;

	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {  
            // Without a checkpoint the trigger does nothing at all, including the destroy.
            if (!PlayerCheckPoint)
            {
                return;
            }

            var levelManager = Singleton<IManagerFactory>.Instance.LevelManager;

            var checkpoint = PlayerCheckPoint.GetComponent<IPlayerCheckpoint>();
            var lastCheckpoint = levelManager.LastCheckpoint.GetComponent<IPlayerCheckpoint>();
            var player = Singleton<PlayerManager>.Instance.Player.GetComponent<PlayerCharacter>();
						
            // When crossing into a different level index, state is first saved at the previous
            // checkpoint, before this one becomes current.
            if (checkpoint.CurrentLevelIndex != lastCheckpoint.CurrentLevelIndex)
            {
                lastCheckpoint.SaveGameState(player);
            }

            if (LevelInfo)
            {
                LevelInfo.SetupLevel();
            }

            if (TransformToDelete)
            {
                Destroy(TransformToDelete.gameObject);
            }

            levelManager.LastCheckpoint = this.PlayerCheckPoint;

            levelManager.CurrentLevelIndex = checkpoint.CurrentLevelIndex;

            checkpoint.SaveGameState(player);
        }
	}

    /// <summary>
    /// True while the assigned transform exists; Unity's overloaded null check makes it false once
    /// that object has been destroyed.
    /// </summary>
    public bool IsLevelLoaded()
    {
        return TransformToDelete != null;
    }
}
