/*
 * Switches a totem between a resting physics prop and a companion that trails the player.
 * ActivateTotemFollow turns on its effects, hands motion to the follow controller and
 * CharacterController, and parents the follow target to the player; DeactivateTotemFollow undoes
 * each step. Both use references cached by SetupActivator, which Start calls, so neither should
 * run before Start.
 */
using UnityEngine;

public class TotemActivator : MonoBehaviour
{
	private Transform thisTransform;
	private Transform Player;
	private Rigidbody thisRigidBody;
	private ParticleSystem[] partSystems;
	[HideInInspector]
	public Light TotemLight;

	public bool DebugDisable = false;
	public Transform TotemTarget;
	public SmoothFollowController FollowControl;
	public GameObject Totem;
	public Material TotemMaterialDiffuse;
	public Material TotemMaterialEmissive;
	public Collider MessageTrigger;
	public Vector3 TotemOffset = new Vector3(1.0f, 1.5f, 1.0f);

	public CharacterController Controller;
	public Collider DynamicCollider;

	[Header("Audio")]
	public bool ActivateAudio = false;
	public AudioSource Audio;
	
	private void Start()
	{
		SetupActivator();
	}
	
	void Update()
	{
		// While DebugDisable is set, the totem is forced back to rest every frame, which overrides
		// any activation.
		if (DebugDisable)
			DeactivateTotemFollow();
	}
	
	public void SetupActivator()
	{
		thisTransform = transform;
		Player = Singleton<PlayerManager>.Instance.Player;
		thisRigidBody = rigidbody;
		partSystems = thisTransform.GetComponentsInChildren<ParticleSystem>();
		TotemLight = thisTransform.GetComponentInChildren<Light>();
	}
	
	public void ActivateTotemFollow()
	{
		foreach (ParticleSystem part in partSystems)
			part.Play();
		
		if(TotemLight) TotemLight.enabled = true;
		
		if (Totem)
		{
			if (TotemMaterialEmissive)
				Totem.renderer.material = TotemMaterialEmissive;
			Totem.GetComponent<Animator>().enabled = true;
		}
		if (FollowControl) FollowControl.enabled = true;
		
		// A kinematic body without gravity keeps physics from fighting the follow controller while
		// the totem moves with the player.
		if (thisRigidBody)
		{
			thisRigidBody.isKinematic = true;
			thisRigidBody.useGravity = false;
		}
		
		if (Controller) Controller.enabled = true;
		if (DynamicCollider) DynamicCollider.enabled = false;
		
		if (TotemTarget && Player)
		{
			thisTransform.rotation = Quaternion.identity;
			// Parenting the target to the player makes TotemOffset a player-local offset, so the
			// totem keeps its place beside the player as they turn.
			TotemTarget.parent = Player;
			TotemTarget.localPosition = TotemOffset;
			TotemTarget.localRotation = Quaternion.identity;
		}
		
		if (MessageTrigger) MessageTrigger.enabled = false;

		if (Audio && ActivateAudio)
			Audio.Play();
	}
	
	public void DeactivateTotemFollow()
	{
		foreach (ParticleSystem part in partSystems)
			part.Stop();
		
		if(TotemLight) TotemLight.enabled = false;
		
		if (Totem)
		{
			if (TotemMaterialDiffuse)
				Totem.renderer.material = TotemMaterialDiffuse;
			Totem.GetComponent<Animator>().enabled = false;
			Totem.transform.localPosition = Vector3.zero;
		}
		if (FollowControl) FollowControl.enabled = false;
		
		if (thisRigidBody)
		{
			thisRigidBody.isKinematic = false;
			thisRigidBody.useGravity = true;
		}

		if (Controller) Controller.enabled = false;
		if (DynamicCollider) DynamicCollider.enabled = true;
		
		if (TotemTarget && Player)
		{
			TotemTarget.parent = thisTransform;
			TotemTarget.localPosition = Vector3.zero;
		}
		
		if (MessageTrigger) MessageTrigger.enabled = true;
	}
	
	public bool IsActive()
	{
		return FollowControl.enabled;
	}

	public void ForcePosition()
	{
		// TransformPoint applies the player's position, rotation and scale, so the default (1,
		// 1.5, 1) lands one unit right, 1.5 up and one forward of the player.
		thisTransform.position = Player.TransformPoint(TotemOffset);
	}
}
