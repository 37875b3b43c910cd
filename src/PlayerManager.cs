/*
 * Controls the player's life cycle as a singleton. KillPlayer marks the character dead and opens
 * the restart window. SwitchPlayerWithRagdoll hides the player and spawns a ragdoll in the
 * player's current pose. RespawnPlayer and LoadLastCheckPoint remove the ragdoll, revive the
 * character, restore the last checkpoint's saved state and place the player at its spawn point.
 * The camera is retargeted and snapped there through Camera3P, or through a SmoothFollow3P on the
 * main camera when no Camera3P exists.
 */
using UnityEngine;

public class PlayerManager : Singleton<PlayerManager>
{
	#region FIELDS

    private ManagerFactoryGeneral   managerFactory;
    /// <summary>
    /// Set only when the manager factory has a level manager. LoadLastCheckPoint does nothing while
    /// it is unset.
    /// </summary>
    private ILevelManager           levelMgr;

    public Transform                Player;
    public Transform                RagdollPrefab;
    
    [HideInInspector]
    public Transform                PlayerRagdoll;

    #endregion FIELDS

    #region DEFAULT METHODS

    /// <summary>
    /// Awake this instance gets set our instance references
    /// </summary>
    new public void Awake()
    {
        // get things started by getting manager factory
        managerFactory = (ManagerFactoryGeneral)Singleton<IManagerFactory>.Instance;

        if (managerFactory && managerFactory.LevelManager)
        {
            levelMgr = managerFactory.LevelManager;
        }
    }

    #endregion DEFAULT METHODS

    #region COMMON METHODS

    /// <summary>
    /// Kills the player.
    /// </summary>
	public void KillPlayer()
	{
        // set player as dead
        if (Player)
        {
            ICharacter playerCharacter = Player.GetComponent<ICharacter>();
            playerCharacter.CurrentHitPoints = 0;           // in case of receiving hit points
            // GUIManagerGeneral.Update watches for the Dead state and opens its death menu on the
            // next frame.
            playerCharacter.CurrentState = CharacterStatus.Dead;
        }

        if (LevelManagerMultiplePieces.Instance)
        {
            LevelManagerMultiplePieces.Instance.ShowRestartExitWindow = true;
        }
	}

	/// <summary>
	/// Enables the capsule collider enabled.
	/// </summary>
	/// <param name='enable'>
	/// If set to <c>true</c> enable.
	/// </param>
	public void PlayerColliderActivation(bool enable)
	{
        CharacterController charController = Player.GetComponent<CharacterController>();

        if (charController)
        {
            // A CharacterController is itself a collider, so the CapsuleCollider is used only when
            // there is no CharacterController.
            charController.collider.enabled = enable;
        }
        else
        {
            CapsuleCollider collider = Player.GetComponent<CapsuleCollider>();

            if (collider)
            {
                collider.enabled = enable;  // disables collider
            }
        }
	}

	/// <summary>
	/// Switchs the player with ragdoll.
	/// </summary>
	public void SwitchPlayerWithRagdoll()
	{
        // Runs only while no ragdoll exists, so repeated calls during one death spawn just one
        // ragdoll.
        if (!PlayerRagdoll && Player && RagdollPrefab)
        {
            // The player's collider is turned off before the ragdoll appears at the same spot.
            PlayerColliderActivation(false);
            PlayerRagdoll = (Transform)Instantiate(RagdollPrefab, Player.position, Player.rotation);
			// Transform.FindChild and Find look only at direct children by name, so "Root_M" must
			// sit right under both roots.
			Transform root_MPlayer		= Player.FindChild("Root_M");
			Transform root_MRagdoll		= PlayerRagdoll.FindChild("Root_M");

            // match root_m children transforms with new ones from ragdoll
            MatchChildrenTransform(root_MPlayer, root_MRagdoll);
			
            // disable old player control and inputs
            IPlayerController playerCtrl = Player.GetComponent<IPlayerController>();
            if (playerCtrl)
            {
                playerCtrl.ResetAllCharacterActions();
            }


            // enable ragdoll mesh
			EnablePlayerSkinnedMeshes(PlayerRagdoll.gameObject, true);             // ragdoll renderer enabled
			// Deactivates the whole player object, not just its renderers, until RespawnPlayer
			// turns it back on.
			EnablePlayerSkinnedMeshes(Player.gameObject, false);                   // player renderer disabled

			if (Camera3P.Instance)
			{
                // The camera now follows the ragdoll's root bone instead of the hidden player.
                Camera3P.Instance.TargetLookAt = root_MRagdoll;
			}
			else
			{
				SmoothFollow3P camera3P = Camera.main.transform.GetComponent<SmoothFollow3P>();
				camera3P.target			= PlayerRagdoll.FindChild("CameraPos");
			}
        }
	}

	/// <summary>
	/// Respawns the player.
	/// </summary>
	public void RespawnPlayer()
	{
		if (Player && RagdollPrefab)
		{
            // Undoes SwitchPlayerWithRagdoll in reverse order: destroy the ragdoll, turn the
            // collider on, then reactivate the player, its meshes and its gravity.
            ClearRagdoll();
			PlayerColliderActivation(true);
			
			// mesh activation
			EnablePlayerSkinnedMeshes(Player.gameObject, true);
			
			LoadLastCheckPoint();      
		}
	}

    /// <summary>
    /// Clears the ragdoll.
    /// </summary>
    public void ClearRagdoll()
    {
        if (PlayerRagdoll != null)
        {
            DestroyImmediate(PlayerRagdoll.gameObject);
            PlayerRagdoll = null;
        }
    }

	/// <summary>
	/// Brings the player to life.
	/// </summary>
	public void BringPlayerToLife()
	{
        if (!Player)
        {
            return;
        }

        // reset player control actions
        if (Player)
        {
            IPlayerController playerCtrl = Player.GetComponent<IPlayerController>();
            if (playerCtrl)
            {
                playerCtrl.ResetAllCharacterActions();
            }

            // reset player state
            ICharacter      playerCharacter = Player.GetComponent<ICharacter>();
            // Sets only the state here; the hit point count is left unchanged.
            playerCharacter.CurrentState = CharacterStatus.Normal;
        }
	}

	/// <summary>
	/// Loads the last check point.
	/// </summary>
	public void LoadLastCheckPoint()
	{
		if (Player && levelMgr)
		{
		    PlayerCharacter playerChar = Player.GetComponent<PlayerCharacter>();
            // BringPlayerToLife also resets the character's actions, so both branches clear the
            // actions before the move.
            if (playerChar.CurrentState == CharacterStatus.Dead)
            {
                BringPlayerToLife();    // set default to when respawning
            }
            else    // reset player inputs only if player was not killed
            {
                IPlayerController playerCtrl = Player.GetComponent<IPlayerController>();
                if (playerCtrl)
                {
                    playerCtrl.ResetAllCharacterActions();
                }
            }

            levelMgr.RestartCameraTriggers();
			
            IPlayerCheckpoint playerCheckpoint = levelMgr.LastCheckpoint.GetComponent<IPlayerCheckpoint>();
			
			// check if current game checkpoint is valid
			if (!playerCheckpoint)
			{
				// Without a checkpoint component the player is revived but stays where it is, and
				// the camera is not moved.
				return;
			}
			
			Transform spawnPoint = playerCheckpoint.SpawnPoint;
			
			// restore saved game state
			playerCheckpoint.RestoreGameState(playerChar);
			
			// player position
			Player.position = spawnPoint.position;
			// Only the spawn point's yaw is kept, so the player stands upright even if the spawn
			// point is tilted.
			Player.rotation = Quaternion.Euler(0,spawnPoint.rotation.eulerAngles.y, 0); 

            UpdateCameraTransform(spawnPoint);
		}
	}

	/// <summary>
	/// Updates the camera position and rotation.
	/// </summary>
	/// <param name='spawnPoint'>
	/// Spawn point.
	/// </param>
	public void UpdateCameraTransform(Transform spawnPoint)
	{
		if (Camera3P.Instance)
		{
			Camera3P cameraMain = Camera3P.Instance;
			
			if (!cameraMain.TargetLookAt)
			{
                cameraMain.TargetLookAt = Player.FindChild("targetLookAt");
			}
			
			// Smoothing is turned off for a single update so the camera jumps straight to the
			// spawn point instead of easing across the level, and the previous setting is then
			// restored.
			bool enableSmoothing = cameraMain.EnableSmoothing;
			
			cameraMain.EnableSmoothing = false;
			cameraMain.CalculateDesiredPosition();
			cameraMain.UpdatePosition();
			cameraMain.EnableSmoothing = enableSmoothing;
		}
		else
		{
            // Places the camera 1.8 units up and 3 units back along world axes from the spawn
            // point, then has SmoothFollow3P follow the player's "CameraPos" child.
            Camera.main.transform.position = spawnPoint.position + new Vector3(0, 1.8f, -3);
			SmoothFollow3P camera3P = Camera.main.transform.GetComponent<SmoothFollow3P>();
            camera3P.target = Player.FindChild("CameraPos");
		}
	}

	/// <summary>
	/// Matches the children transform of one transform hierarchy tree with another's
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	/// <param name='target'>
	/// Target.
	/// </param>
	public void MatchChildrenTransform(Transform source, Transform target)
	{
		if (source.childCount > 0)
		{
            foreach (Transform child in (source.transform))
            {
				// Bones are matched by name among the direct children at each level, so both
				// hierarchies must share names. A bone with no match is skipped along with its
				// subtree.
				Transform targetChild = target.Find(child.name);

				if (targetChild)
				{
					// Depth-first recursion; only local values are copied, so the order of parent
					// and child makes no difference.
					MatchChildrenTransform(child, targetChild);

					targetChild.localPosition	= child.localPosition;
					targetChild.localRotation	= child.localRotation;
				}
            }
		}
	}

	/// <summary>
	/// Enables a the player's mesh, including ragdoll
	/// </summary>
	/// <param name='gameObjectParam'>
	/// Game object parameter.
	/// </param>
	/// <param name='enable'>
	/// Enable.
	/// </param>
	public void EnablePlayerSkinnedMeshes(GameObject gameObjectParam, bool enable)
	{
		if (gameObjectParam == null)
		{
			return;
		}
		
		// Includes inactive children, so renderers can still be found to re-enable them on an
		// object that was deactivated earlier.
		Component[] skinnedMeshes = gameObjectParam.GetComponentsInChildren(typeof(SkinnedMeshRenderer), true);
		
		gameObjectParam.SetActive(enable);						// player is activated/deactivated
		
		if (gameObjectParam.rigidbody)
		{
			// Only the root object's rigidbody has its gravity switched with visibility.
			gameObjectParam.rigidbody.useGravity = enable;		// gravity is set
		}
		
		if (skinnedMeshes == null)
		{
			return;
		}
		
		foreach (SkinnedMeshRenderer meshRenderer in skinnedMeshes)
		{
			meshRenderer.renderer.enabled = enable;				// activated and enabled
		}
	}
    #endregion COMMON METHODS
}
