/*
 * Runs the pause, death and win menus of a level. Each frame Update reads the Escape key and the
 * player's state, scales NGUI TweenScale menus in or out, freezes or restores Time.timeScale, and
 * switches camera and player input together. The menu buttons call Continue, Reiniciar,
 * LoadLastCheckPoint and Salir, and each of them sets time scale back to 1 first. ShowMenu and
 * HideMenu raise isInTransition and start coroutines that clear it 0.7 s later; Update ignores
 * Escape while the flag is raised. Player, character, controller and camera references are fetched
 * once in Start.
 */
using UnityEngine;
using System.Collections;

public class GUIManagerGeneral : IGUIManager
{
    /// <summary>
    /// Set true by ShowMenu and HideMenu and cleared by the delayed coroutines. While it is true,
    /// Escape is ignored, so holding the key cannot flip the menu on every frame.
    /// </summary>
    public bool isInTransition = false;

    private	Transform			player;
    private	PlayerCharacter		playerChar;
    private IPlayerController   playerCtrl;
    private	Camera3P			camera3P;
    private	WinTrigger			winTrigger;

    public	TweenScale			PauseMenu;
    public	TweenScale			DeadMenu;
	public	TweenScale			WinMenu;
	public	AudioSource			WinAudio;
	public	AudioSource			DeadAudio;
	public	AudioSource			AmbientAudio;
    /// <summary>
    /// Makes the death sound play once per death. Update clears it after playing, and
    /// LoadLastCheckPoint sets it again.
    /// </summary>
    private bool                playDeadAudio = true;
    
    #region DEFAULT METHODS
    
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		player		= PlayerManager.Instance.Player;
		playerChar	= player.GetComponent<PlayerCharacter>();
        playerCtrl  = player.GetComponent<IPlayerController>();
        camera3P		= Camera3P.Instance;

        // Update repeats these same checks every frame, so a missing reference only disables menu
        // handling.
        if (!playerChar || !PauseMenu || !DeadMenu || !AmbientAudio || !WinAudio)
		{
			return;
		}
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
        if (!playerChar || !PauseMenu || !DeadMenu || !AmbientAudio || !WinAudio)
		{
			return;
		}

        // handle pause menu
        if (UnityEngine.Input.GetKey(KeyCode.Escape))
        {
            if (isInTransition)
            {
                return;
            }

            // Escape does nothing once the player is dead, so the death menu cannot be swapped for
            // the pause menu.
            if (playerChar.CurrentState != CharacterStatus.Dead)
            {
                if (!PauseMenu.gameObject.activeSelf)   // still not in pause menu
                {
                    ShowMenu(PauseMenu);
                    DisableControl();

                    AmbientAudio.Pause();
                    Time.timeScale = 0; // set game speed to 0 => paused state
                }
                else if (!isInTransition)    // already in pause menu
                {
                    // Time scale is restored before HideMenu because WaitDisableTweenMenu waits in
                    // scaled time and would never finish at time scale 0.
                    Time.timeScale = 1;   // set game speed to 1 => game back to normal speed

                    HideMenu(PauseMenu);
                    EnableControl();

                    if (AmbientAudio)
                    {
                        AmbientAudio.Play();
                    }
                }
            }
        }

        // handle dead menu
        if (playerChar.CurrentState == CharacterStatus.Dead && 
            !DeadMenu.gameObject.activeSelf)
        {
            // Restored in case the player died while paused. It also lets the scaled-time hide
            // coroutine for the pause menu complete.
            Time.timeScale = 1;   // set game speed to 1 => game back to normal speed

            HideMenu(PauseMenu);
            ShowMenu(DeadMenu);
            DisableControl();

            AmbientAudio.Stop();

            if (playDeadAudio)
            {
                DeadAudio.Play();
                playDeadAudio = false;
            }

        }

        // handle win menu; the trigger is searched for until found, as a level loaded later may bring it
        if (!winTrigger)
            winTrigger = FindObjectOfType<WinTrigger>();
        if (winTrigger && winTrigger.Activated && WinMenu && !WinMenu.gameObject.activeSelf)
        {
            ShowMenu(WinMenu);
            DisableControl();
            AmbientAudio.Stop();
            WinAudio.Play();
        }
	}

    #endregion DEFAULT METHODS

    #region MENU BUTTON FUNCTIONS

    /// <summary>
    /// Continuar
    /// </summary>
    public void Continue()
    {
        // set game speed to 1 => game back to normal speed
        Time.timeScale = 1;

        // HideMenu runs after time scale is set to 1, so its 0.7 s scaled wait can elapse.
        HideMenu(PauseMenu);
        EnableControl();
        AmbientAudio.Play();
    }

    /// <summary>
    /// Reiniciar
    /// </summary>
    public void Reiniciar()
    {
        // set game speed to 1 => game back to normal speed
        Time.timeScale = 1;

        // Resets level objects, re-enables LevelStarter instancing and makes the first checkpoint
        // the current one. The character then gets 100 hit points and a score of 0, and is passed
        // to that checkpoint's SaveGameState before the scene is reloaded.
        ILevelManager levelManager = Singleton<IManagerFactory>.Instance.LevelManager;

        levelManager.RestartLevelObjects();
        LevelStarter.EnableInstancer = true;
        levelManager.LastCheckpoint = levelManager.CheckPoints[0];
        PlayerCheckpoint checkpoint = levelManager.LastCheckpoint.GetComponent<PlayerCheckpoint>();
        
        playerChar.CurrentHitPoints = 100;
        playerChar.Score = 0;

        checkpoint.SaveGameState(playerChar);

        EnableControl();

        int index = levelManager.GetLevelIndexFromSettings();

        // An index of -1 means the settings gave no level, so scene 1 is loaded instead.
        if (index > -1)
        {
            Application.LoadLevel(index);
        }
        else
        {
            Application.LoadLevel(1);
        }
    }

    /// <summary>
    /// Seguir jugando
    /// </summary>
    public void LoadLastCheckPoint()
    {
        // set game speed to 1 => game back to normal speed
        Time.timeScale = 1;

        // Both menus are switched off at once, with no reverse tween, so the respawn happens with
        // no menu on screen.
        DisablePauseMenu();
        DisableDeadMenu();

        EnableControl();

        // PlayerManager revives the character if it is dead, moves it to the last checkpoint and
        // snaps the camera there.
        PlayerManager.Instance.LoadLastCheckPoint();

        // Stop before Play restarts the ambient track from its beginning rather than resuming it.
        AmbientAudio.Stop();
        AmbientAudio.Play();

        DeadAudio.Stop();
        playDeadAudio = true;

        Camera3P.Instance.OrientCameraFromTarget();
    }

    /// <summary>
    /// Salir
    /// </summary>
    public void Salir()
    {
        // set game speed to 1 => game back to normal speed
        Time.timeScale = 1;

        Screen.showCursor = true;

        DeadAudio.Stop();

        AmbientAudio.Stop();

        // Time scale is reset first because Time.timeScale carries over to the scene that loads
        // next.
        Application.LoadLevel(0);
    }

    #endregion MENU BUTTON FUNCTIONS

    #region COMMON METHODS

    /// <summary>
    /// Shows the menu.
    /// </summary>
    /// <param name='tweenMenu'>
    /// Tween menu.
    /// </param>
    public void ShowMenu(TweenScale tweenMenu)
    {
        // The end of the transition is timed by WaitDisableTransition in real time, since ShowMenu
        // is called right before time scale is set to 0.
        isInTransition = true;
        StartCoroutine(WaitDisableTransition());

        tweenMenu.gameObject.SetActive(true);
        tweenMenu.PlayForward();
    }

    /// <summary>
    /// Hides the menu.
    /// </summary>
    /// <param name='tweenMenu'>
    /// Tween menu.
    /// </param>
    public void HideMenu(TweenScale tweenMenu)
    {
        isInTransition = true;
        // The menu is passed to WaitDisableTweenMenu by its method name. After 0.7 s of scaled
        // time that coroutine deactivates the menu's object and clears the transition flag.
        StartCoroutine("WaitDisableTweenMenu", tweenMenu);

        tweenMenu.PlayReverse();
    }

    /// <summary>
    /// Enables the camera and player controls.
    /// </summary>
    void EnableControl()
    {
        // EnableControl and DisableControl are the single place where pause state, camera control,
        // cursor visibility and player input change together.
        IsPaused = false;

        if (camera3P)
        {
            camera3P.CameraSettings.RestoreSettings();
            camera3P.ShowCursor = false;
            Screen.showCursor = false;
        }

        if (playerCtrl)
        {
            playerCtrl.EnablePlayerInput = true;
        }
    }

    /// <summary>
    /// Disables the control.
    /// </summary>
    void DisableControl()
    {
        IsPaused = true;

        if (camera3P)
        {
            camera3P.CameraSettings.DisableControl();
            camera3P.ShowCursor = true;
            Screen.showCursor = true;
        }

        if (playerCtrl)
        {
            playerCtrl.EnablePlayerInput = false;
        }
    }

    /// <summary>
    /// Disables the pause menu.
    /// </summary>
    public void DisablePauseMenu()
    {
        PauseMenu.gameObject.SetActive(false);
        DisableTransition();
    }

    /// <summary>
    /// Waits the disable pause menu.
    /// </summary>
    /// <returns>
    /// The disable pause menu.
    /// </returns>
    IEnumerator	WaitDisablePauseMenu()
    {
        yield return new WaitForSeconds(0.7f);
        DisablePauseMenu();
    }

    /// <summary>
    /// Disables the dead menu.
    /// </summary>
    public void DisableDeadMenu()
    {
        DeadMenu.gameObject.SetActive(false);
        DisableTransition();
    }

    /// <summary>
    /// Waits the disable dead menu.
    /// </summary>
    /// <returns>
    /// The disable dead menu.
    /// </returns>
    IEnumerator WaitDisableDeadMenu()
    {
        yield return new WaitForSeconds(0.7f);
        DisableDeadMenu();
    }

    /// <summary>
    /// Marks the menu transition as finished.
    /// </summary>
    public void DisableTransition()
    {
        isInTransition = false;
    }

    /// <summary>
    /// Waits the disable transition.
    /// </summary>
    /// <returns>
    /// The disable transition.
    /// </returns>
    IEnumerator WaitDisableTransition()
    {
        // Uses real time because WaitForSeconds stops advancing while Time.timeScale is 0, which
        // is the case right after the pause menu opens.
        float time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - time < 0.7f)
        {
            yield return new WaitForEndOfFrame();
        }

        DisableTransition();
    }

    /// <summary>
    /// Waits the disable menu.
    /// </summary>
    /// <returns>
    /// The disable menu.
    /// </returns>
    IEnumerator WaitDisableTweenMenu(TweenScale tweenMenu)
    {
        yield return new WaitForSeconds(0.7f);

        // The tween may have been destroyed during the wait, for example by a scene load, so its
        // object is only deactivated if it still exists.
        if (tweenMenu)
        {
            tweenMenu.gameObject.SetActive(false);
        }

        DisableTransition();
    }

    #endregion COMMON METHODS
}
