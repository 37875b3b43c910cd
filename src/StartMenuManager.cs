/*
 * Drives the start menu. On start it plays the opening tweens and, shortly after, enables the load
 * button only when the current savegame file exists. LoadGame reads the saved level index and
 * loads that scene, while NewGame deletes the current savegame and loads scene 1.
 */
using UnityEngine;

public class StartMenuManager : MonoBehaviour {
	
	public TweenScale StartInterface;
	public TweenScale StartControles;
	public UIButton bt_LoadGame;
	public bool LoadAvailable = false;
	
	public GameObject CinematicScreen;  // Ref for cinematic
	
	void Start()
	{
		StartInterface.PlayForward();
		StartControles.PlayReverse();

		// The 0.2 s delay keeps the check from depending on SaveGameManager.Start having run
		// first, since Unity sets no order for Start across objects.
		Invoke("ActivateLoadGameButton", 0.2f);
	}
	
	// Return status about savegame files.
	private bool SavedFileExists()
	{
		return Singleton<SaveGameManager>.Instance.IsSavegameCreated();
	}
	
	private void ActivateLoadGameButton()
	{
		LoadAvailable = SavedFileExists();
		bt_LoadGame.isEnabled = LoadAvailable;
	}

	public void StartNewGame()
	{
		// Execute cinematic in Intro scene if exists cinematic object
		if(CinematicScreen)
			CinematicScreen.GetComponent<CinematicaLogic>().PlayCinematic();
	}
	
	
	public void LoadGame ()
	{
		FileSettings settings = Singleton<SaveGameManager>.Instance.LoadSavedGameFromFile();
		// The savegame must hold a Level section whose LevelIndex value is the scene's build
		// index.
		string sceneIndex = settings.Settings["Level"].Get("LevelIndex");
		int sceneToLoad = -1;
		if (!int.TryParse(sceneIndex, out sceneToLoad)) sceneToLoad = -1;
		if (sceneToLoad == -1)
		{
			Debug.Log("Scene index is not a valid number.");
			return;
		}
		
		Application.LoadLevel(sceneToLoad);
	}
	
	
	public void NewGame ()
	{
		if ( Singleton<SaveGameManager>.Instance.IsSavegameCreated() )
		{
			Singleton<SaveGameManager>.Instance.DeleteCurrentSavegame();
		}
		
		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// Exit from the game.
	/// </summary>
	public void Exit ()
	{
		Application.Quit();	
	}
}
