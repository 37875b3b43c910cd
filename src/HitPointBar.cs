/*
 * Drives an NGUI hit point panel. Each frame it copies hit points into a bar and a label, shows
 * checkpoint progress, adds score while the game is unpaused, and can drain hit points over time,
 * reporting death to PlayerManager. A delayed bar trails the main bar: a gap schedules
 * ActivateBarDelay, and once that runs the delayed bar eases onto the main one. F8 toggles the
 * character between the Normal and Invulnerable states.
 */
using UnityEngine;

//This class update the HitPoint GUI Bar
//according to the Target HitPoints of the Character
//The Bar is built with NGUI progress bars and labels
public class HitPointBar : MonoBehaviour
{
	public PlayerCharacter Character;
	public UIProgressBar Bar;
	public UIProgressBar BarDelay;
	public UILabel HitPoints;
	public UILabel LbScore;
	public UIProgressBar Progres_Bar;

	private ILevelManager levelMgr;
	private IGUIManager guiMgr;
	private float currentTime = 0.0f;
	private bool synchBarDelay = false;

	//Sett this parameter to deactivete the automatic HP reduction, or use it if you want a time limit
	public bool ActivateTimeReduction = false;
	//This represent how much time in seconds the player has, when the HpBar life is over, the player reach the dead state
	public float TimeRate;
	public float TimeDelay = 2.25f;
	public float UpdateTime = 2.0f;

	void Start()
	{
		if (Progres_Bar)	
		Progres_Bar.value = 0.0f;

		levelMgr = Singleton<IManagerFactory>.Instance.LevelManager;
		guiMgr = Singleton<IManagerFactory>.Instance.GuiManager;
		// When no character is assigned, it falls back to the PlayerCharacter on the
		// PlayerManager's player.
		if (!Character && Singleton<PlayerManager>.Instance.Player)
			Character = Singleton<PlayerManager>.Instance.Player.GetComponent<PlayerCharacter>();
		if (Bar && Character && BarDelay)
		{
			Bar.value = Character.CurrentHitPoints / 100;
			BarDelay.value = Bar.value;
		}
	}

	void Update()
	{
		if (Character && Bar)
		{
			Bar.value = Character.CurrentHitPoints / 100;
			HitPoints.text = Mathf.RoundToInt(Character.CurrentHitPoints).ToString();
			if(levelMgr != null &&levelMgr.CheckPoints != null && Progres_Bar)
			{
				int size = levelMgr.CheckPoints.Length;
				if(size > 0 && Character.PositionId > -1)
				{
					
					Progres_Bar.value = Character.PositionId/size;
					
				}
			}
				
			if(!guiMgr.IsPaused)
			{
				// Adds half a point of score for each unpaused second.
				Character.Score += Time.deltaTime/2;	
				LbScore.text = Mathf.RoundToInt(Character.Score).ToString();
			}
			if (Input.GetKeyDown(KeyCode.F8))
			{
				Debug.LogWarning(Character.CurrentState);
				if (Character.CurrentState == CharacterStatus.Normal)
				{
					Debug.Log ("Cambio a Invulnerable");
					Character.CurrentState = CharacterStatus.Invulnerable;
				}
				else
				{
					Debug.Log ("Cambio a Normal");
					Character.CurrentState = CharacterStatus.Normal;
				}
			}
			
		}
		
		if (Character && Character.CurrentState != CharacterStatus.Dead)
		{
			if (ActivateTimeReduction && !guiMgr.IsPaused) {
				// The amounts passed add up to 1 / TimeRate per second, for example 2 per second
				// when TimeRate is 0.5.
				Character.ApplyDamage(Time.deltaTime/TimeRate);
			}

			// This is checked again after the damage so that the frame which kills the character
			// calls KillPlayer. Later frames skip the whole block because the state is already
			// Dead.
			if (Character.CurrentState == CharacterStatus.Dead) {
				Singleton<PlayerManager>.Instance.KillPlayer();
			}

		}
		
		//This represent the delay component in the HPBar, to actually see 
		//the bar that Character is taking when is damaged
		if(Bar && BarDelay && HitPoints)
		{
			float gap = Mathf.Abs(BarDelay.value - Bar.value);
			if (gap >= 0.01)
			{
				//Do not attempt to call the actual bardelay value to synch with Bar
				//Wait fot a number of seconds to make the deceleration of the bardelay visible
				if (!IsInvoking())
					Invoke("ActivateBarDelay", UpdateTime);
				
				if(synchBarDelay)
				{
					currentTime += Time.deltaTime;
					// The lerp factor grows from 0 to 1 over TimeDelay seconds (2.25 by default),
					// so the delayed bar closes the gap faster and faster and meets the main bar
					// by the time the factor reaches 1.
					float lerpFactor = currentTime/TimeDelay;
					BarDelay.value = Mathf.Lerp(BarDelay.value, Bar.value, lerpFactor);
					gap = Mathf.Abs(BarDelay.value - Bar.value);
					if (gap < 0.01)
					{
						currentTime = 0.0f;
						synchBarDelay = false;
					}
				}
				else
				{
					currentTime = 0.0f;
				}
			}
		}
	}	
	
	private void ActivateBarDelay()
	{
		synchBarDelay = true;
	}
}
