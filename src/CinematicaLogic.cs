/*
 * Plays a MovieTexture on this object's renderer, with its soundtrack on the required AudioSource.
 * It toggles sets of objects and runs NGUI event lists when the video starts and when it ends.
 * PlayCinematic schedules StopCinematic just before the movie ends, and holding Space while it
 * plays calls it early. PlayingCinematic and FinishCinematic freeze and release the player, and
 * the last two methods load the next scene or the first one.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class CinematicaLogic : MonoBehaviour 
{
    public MovieTexture Movie;
    
    [Header("On Video")]
    public GameObject[] ToDeactivateOnVideo;
    public GameObject[] ToActivateOnVideo;
    public List<EventDelegate> ExecuteOnVideo;
    
    [Header("After Video")]
    public GameObject[] ToDeactivateAfterVideo;
    public GameObject[] ToActivateAfterVideo;

    [Header("Events On Finish Cinematic")]
    public List<EventDelegate> OnKey;

    private float TimeToStop; 

    public void PlayCinematic()
    {
        // A 30-second movie schedules StopCinematic at 29.9 seconds.
        TimeToStop = Movie.duration - 0.1f;

        for (int i = 0; i < ToDeactivateOnVideo.Length; i++)
        {
            ToDeactivateOnVideo[i].SetActive(false);
        }

        for (int i = 0; i < ToActivateOnVideo.Length; i++)
        {
            ToActivateOnVideo[i].SetActive(true);
        }
        // The movie and its audio track are started together so that picture and sound begin on
        // the same frame.
        renderer.material.mainTexture = Movie;
        audio.clip = Movie.audioClip;
        Movie.Play();
        audio.Play();
        EventDelegate.Execute(ExecuteOnVideo);

        Invoke("StopCinematic", TimeToStop);
    }

    /// <summary>
    /// The OnKey events run first, then the after-video objects are toggled, and only then are the
    /// movie and its sound stopped.
    /// </summary>
    public void StopCinematic()
    {
        CancelInvoke("StopCinematic");
        EventDelegate.Execute(OnKey);

        for (int i = 0; i < ToActivateAfterVideo.Length; i++)
        {
            ToActivateAfterVideo[i].SetActive(true);
        }

        for (int i = 0; i < ToDeactivateAfterVideo.Length; i++)
        {
            ToDeactivateAfterVideo[i].SetActive(false);
        }
        Movie.Stop();
        audio.Stop();
    }

    /// <summary>
    /// Space lets the player skip the rest of the movie by calling StopCinematic directly.
    /// </summary>
    void Update()
    {
        if (Input.GetKey(KeyCode.Space) && Movie.isPlaying)
        {
            StopCinematic();
        }
    }

    /// <summary>
    /// Makes the player invulnerable, sets its hit points to 100, turns off TomasController input
    /// and sets the Speed animator parameter to 0.
    /// </summary>
    public void PlayingCinematic()
    {
        PlayerCharacter playerChar = PlayerManager.Instance.Player.GetComponent<PlayerCharacter>();
        playerChar.CurrentState = CharacterStatus.Invulnerable;
        playerChar.CurrentHitPoints = 100;

        PlayerManager.Instance.Player.GetComponent<TomasController>().EnablePlayerInput = false;
        PlayerManager.Instance.Player.GetComponent<Animator>().SetFloat("Speed", 0);
    }

    /// <summary>
    /// Puts the player back in the Normal state and turns input back on. Hit points stay at the
    /// value PlayingCinematic set.
    /// </summary>
    public void FinishCinematic()
    {
        PlayerCharacter playerChar = PlayerManager.Instance.Player.GetComponent<PlayerCharacter>();
        playerChar.CurrentState = CharacterStatus.Normal;
        PlayerManager.Instance.Player.GetComponent<TomasController>().EnablePlayerInput = true;
    }

    public void LoadNextLevel()
    {
        // Loads the scene with the next build index.
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void FirstLevel()
    {
        // Application.LoadLevel takes effect at the end of the frame, so the savegame deletion
        // below still runs in this scene.
        Application.LoadLevel(0);

        if (SaveGameManager.Instance.IsSavegameCreated())
        {
            SaveGameManager.Instance.DeleteCurrentSavegame();
        }
    }
}
