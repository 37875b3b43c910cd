/*
 * Saves and restores player progress at a checkpoint trigger. When a Player enters, the point
 * either saves at once or, if UseInteractiveMessage is set, waits for a call to
 * SaveCurrentGameState. A save captures hit points, score and the spawn id, writes a new settings
 * set that carries over the other categories from the current save, then disables the point and
 * schedules EnableCheckpoint. RestoreGameState and LoadPlayerFromSettings put the player back at
 * SpawnPoint, and Reiniciar reloads the level once.
 */
using UnityEngine;
using System.Collections.Specialized;
using System;

public class PlayerCheckpoint : IPlayerCheckpoint
{
	[LeftSideBoolAttribute()]
	public bool IsFirstPoint = false;
	public int SpawnId;
	public GameObject Effect;

	[LeftSideBoolAttribute()]
	public bool ForceSpecificHitPoints = false;
	[PropertyMargin(130)]
	public float EffectDestroyTime = 1.6f;
	[PropertyMargin(130)]
	public float SpecificHitPoints = 100;

	private Collider lastCollider = null;
	private float PlayerHitPoints = 0;
	private float PlayerScore = 0;

	[Header ("Audio")]
	public AudioSource SoundEffect;

	// Use this for initialization
	void Start ()
	{
		if (ForceSpecificHitPoints)
		{
			PlayerHitPoints = SpecificHitPoints;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (this.EnablePoint && other.tag == "Player")
		{
			lastCollider = other;

			// With an interactive message the trigger only remembers the collider, and the save
			// waits for an explicit SaveCurrentGameState call.
			if (!UseInteractiveMessage)
			{
				SaveCurrentGameState ();
			}
		}
	}

	void PlaySaveEffect()
	{
		if (Effect == null)
		{
			return;
		}

		GameObject newEffect = null;
		// No effect is spawned without an EffectPos child. Parenting the effect there makes it
		// follow the checkpoint, and a non-positive EffectDestroyTime leaves it alive.
		Transform effectPos = this.transform.FindChild ("EffectPos");

		if (effectPos)
		{
			newEffect = (GameObject)GameObject.Instantiate(Effect, effectPos.position, effectPos.rotation);
			newEffect.transform.parent = effectPos;

			if (EffectDestroyTime > 0)
			GameObject.Destroy (newEffect, EffectDestroyTime);
		}
	}

	void PlayEffectSound()
	{
		if (SoundEffect)
		{
			SoundEffect.Play ();
		}
	}

	public void SaveCurrentGameState()
	{
		PlayerCharacter player = null;

		if (lastCollider)
		{
			player = lastCollider.GetComponent<PlayerCharacter>();
		}
		else
		{
			player = Singleton<PlayerManager>.Instance.Player.GetComponent<PlayerCharacter>();
		}

		if (player && player.CurrentState != CharacterStatus.Dead)
		{
			this.SaveGameState(player);
			this.PlaySaveEffect();
			this.PlayEffectSound();
			
			// Disabling the point stops repeated saves while the player stays inside it. The
			// IsInvoking check stops a second save within two seconds from queuing another
			// EnableCheckpoint.
			this.EnablePoint = false;

			if (!IsInvoking("EnableCheckpoint"))
				Invoke ("EnableCheckpoint", 2.0f);
		}
	}

	public override void SaveGameState(PlayerCharacter player)
	{
		if (ForceSpecificHitPoints)
		{
			PlayerHitPoints = SpecificHitPoints;
		}
		else
		{
			PlayerHitPoints = player.CurrentHitPoints;
		}

		player.PositionId = SpawnId;
		PlayerScore = player.Score;

		SaveGameManager saveManager = Singleton<SaveGameManager>.Instance;
		ILevelManager level = Singleton<IManagerFactory>.Instance.LevelManager;

		level.LastCheckpoint = this.transform;

		FileSettings newFileSettings = new FileSettings ();

		level.CurrentLevelIndex = this.CurrentLevelIndex;
		level.LevelIndexOverride = true;
		level.AddLevelSettings (newFileSettings);

		NameValueCollection entries = new NameValueCollection ();
		// The Checkpoint section stores this transform's index in the level's checkpoint list,
		// plus hit points and score as strings.
		int cpIndex = level.GetCheckpointIndex (this.transform);
		entries.Add ("LastCheckpoint", cpIndex.ToString());
		entries.Add ("PlayerHitPoints", PlayerHitPoints.ToString());
		entries.Add ("PlayerScore", PlayerScore.ToString());
		newFileSettings.Settings.Add("Checkpoint", entries);

		level.SaveLevelObjects (newFileSettings);

		FileSettings actualSettings = saveManager.CurrentSavegameSettings;
		string newCategory = string.Empty;
		// Copies the other categories of the current save, skipping empty keys, "Level",
		// "Checkpoint" and this level's checkpoint keys. For example, with CurrentLevelIndex 2,
		// "Level2_CheckPoint3" is dropped but "Level1_CheckPoint3" is kept.
		foreach (var item in actualSettings.Settings)
		{
			newCategory = item.Key;
			if (string.IsNullOrEmpty (newCategory) || newCategory == "Level" || newCategory == "Checkpoint" || newCategory.StartsWith("Level" + CurrentLevelIndex + "_CheckPoint"))
				continue;

			newFileSettings.Settings.Add (newCategory, item.Value);
		}

		saveManager.CurrentSavegameSettings = newFileSettings;
		Singleton<SaveGameManager>.Instance.SaveGameToFile(newFileSettings, true);
	}

	public override void RestoreGameState(PlayerCharacter player)
	{
		if (ForceSpecificHitPoints)
		{
			player.CurrentHitPoints = SpecificHitPoints;
		}
		else
		{
			player.CurrentHitPoints = PlayerHitPoints;
		}

		player.transform.position = SpawnPoint.position;
		player.transform.rotation = Quaternion.Euler (0, SpawnPoint.rotation.eulerAngles.y, 0);

		player.PositionId = SpawnId;
		// Passes three quarters of the score saved here to ReduceScore, so a saved score of 200
		// passes 150.
		player.ReduceScore (PlayerScore *0.75f);

		ILevelManager level = Singleton<IManagerFactory>.Instance.LevelManager;
		level.LoadLevelObjectsFromSettings ();
	}

	public override void LoadPlayerFromSettings(FileSettings fileSettings)
	{
		ILevelManager level = Singleton<IManagerFactory>.Instance.LevelManager;
		level.LastCheckpoint = this.transform;

		PlayerCharacter player = Singleton<PlayerManager>.Instance.Player.GetComponent<PlayerCharacter>();

		if (ForceSpecificHitPoints)
		{
			player.CurrentHitPoints = SpecificHitPoints;
		}

		// Position is set before the null check, so a null save still places the player here. In
		// that case it keeps the score, and the hit points unless they are forced, and it loads no
		// level objects.
		player.transform.position = SpawnPoint.position;
		player.transform.rotation = Quaternion.Euler (0, SpawnPoint.rotation.eulerAngles.y, 0);

		if (fileSettings == null)
			return;

		NameValueCollection entries = fileSettings.Settings ["Checkpoint"];

		string hitPointsText = entries.Get ("PlayerHitPoints");
		string scoreText = entries.Get("PlayerScore");

		// TryParse writes 0 for a missing or unreadable entry, so such an entry loads as 0.
		float.TryParse (hitPointsText, out PlayerHitPoints);
		float.TryParse (scoreText, out PlayerScore);

		if (!ForceSpecificHitPoints)
		{
			player.CurrentHitPoints = PlayerHitPoints;
		}
		player.Score = PlayerScore;
		player.PositionId = SpawnId;

		Camera3P.Instance.OrientFromTarget = true;

		level.LoadLevelObjectsFromSettings ();
	}

	public void Reiniciar()
	{
		if (IsFirstPoint)
		{
			ILevelManager level = Singleton<IManagerFactory>.Instance.LevelManager;
			level.RestartLevelObjects ();

			LevelStarter.EnableInstancer = true;
			level.LastCheckpoint = level.CheckPoints[0];
            int levelIndex = level.GetLevelIndexFromSettings ();
            // Any index below 0 falls back to scene build index 1.
            if (levelIndex > -1)
            {
			    Application.LoadLevel (levelIndex);			
            }
            else
            {
                Application.LoadLevel(1);			
            }

			IsFirstPoint = false;
		}
	}
}
