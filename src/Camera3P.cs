/*
 * Places a camera on an orbit around a look-at transform each LateUpdate, using mouse axes for yaw
 * and pitch and the scroll wheel for distance. It pulls the camera in when linecasts from the
 * target toward its near-plane corners hit scenery, and eases it back out once the way is clear.
 * Setup finds the player through PlayerManager and caches its skinned meshes, its collider and its
 * head-look controller; the meshes are switched off while the camera sits inside the collider's
 * box. Each frame runs input, then the desired position, the smoothed move, an optional occlusion
 * pass, head-look blending and finally the inside-player test. The nested CameraControl saves
 * three control flags, so DeactivateControl can clear them and a countdown can put them back.
 */
using UnityEngine;

public class Camera3P : MonoBehaviour
{    
	#region Instance
	Transform player;
	
	[HideInInspector]
	public Transform thisTransform;

    /// <summary>
    /// Every SkinnedMeshRenderer under the player, inactive ones included; stays null when no
    /// player was found, which turns off the inside-player hiding.
    /// </summary>
    Component[] playerBodyMeshes;
    Bounds playerBounds;
    /// <summary>
    /// Set in Awake by every instance, so the last one to wake is kept; CameraControl.SaveSettings
    /// reads its flags from here.
    /// </summary>
    public static Camera3P Instance;
    public Transform TargetLookAt;
    /// <summary>
    /// Only one of these two is used for the player box: the CharacterController when present,
    /// otherwise the CapsuleCollider, which is looked up only when no controller exists.
    /// </summary>
    CharacterController playerCharCtrl;
    CapsuleCollider playerCol;
    ICharacter playerChar;
    /// <summary>
    /// When set, Awake calls SetupMainCamera, but only while no instance has registered yet.
    /// </summary>
    public bool AutoStartSetup;    
    #endregion

    #region Public Properties
    [Header("Camera Position Control")]
    public float mouseX = 0f;
    /// <summary>
    /// Pitch in degrees, clamped on each input pass between Y_LowerOrbitLimit and
    /// Y_UpperOrbitLimit.
    /// </summary>
    public float mouseY = 15f;
    /// <summary>
    /// Current smoothed distance from TargetLookAt; it moves toward desiredDistance, and an
    /// occlusion hit may overwrite it directly.
    /// </summary>
    public float Distance = 2f;
    public HeadLookController_IK headLook;
    public Transform HeadTargetTransform;    
    public bool DebugHeadTarget;
    public Transform DebugObject;

    [Header("Head Look System")]
    public bool EnableHeadLook = true;
    public HeadTargetType HeadTargetMode = HeadTargetType.CameraForward;
    /// <summary>
    /// SmoothDamp time used when headLook.effect fades toward 1 or toward 0.
    /// </summary>
    public float ResumeHeadLookSmooth = 0.4f;

    [Header("Controller Options")]
    public bool EnableUpdate = true;
    public bool EnablePlayerInput = true;
    public bool EnableOrbit = true;
    public bool EnableZoom = true;
    public bool ShowCursor = true;
    //-Mouse        
    public bool EnableHoldClickToOrbit;
    public int OrbitMouseButton;
    public bool InvertMouseVerticalLook;    
    //-Target Orientation
    public bool OrientFromTarget = false;
    /// <summary>
    /// When true, OrientFromTarget clears itself after one orientation, so a single request snaps
    /// once instead of locking yaw to the target.
    /// </summary>
    public bool OrientFromTargetOnce = true;

    [Header("Sensistivity Options")]
    public float X_MouseSensitivity = 4f;
    public float Y_MouseSensitivity = 3f;
    public float MouseWheelSensitivity = 5f;
    /// <summary>
    /// Wheel values within plus or minus this amount are ignored, so tiny axis noise leaves the
    /// zoom alone.
    /// </summary>
    public float ScrollDeadZone = 0.001f;
    
    //-Camera Distance
    [Header("Camera Limits")]
    public float DistanceNearLimit = 0.85f;
    public float DistanceFarLimit = 3.6f;
    //-Camera Lower/Upper Limits         
    public float Y_UpperOrbitLimit = 85f;
    public float Y_LowerOrbitLimit = -45f;
    
    [Header("Smooth Options")]
    public bool EnableSmoothing = true;
    /// <summary>
    /// Smooth time for player zoom; an occlusion hit swaps in DistanceResumeSmooth instead.
    /// </summary>
    public float DistanceSmooth = 0.16f;
    //-Occluded Props
    public float DistanceResumeSmooth = 0.35f;
    public float ResumeLookSmooth = 12f;
    //-Axis Speed - Slide effect        
    public float X_Smooth = 0.1f;
    public float Y_Smooth = 0.1f;

    [Header("Occlusion Settings")]

    public bool PreventCameraOcclusion = true;
    /// <summary>
    /// Caps the extra occlusion passes in AvoidCameraOcclusion; see the trace there.
    /// </summary>
    public int MaxOcclusionChecks = 3;
    public LayerMask ExcludeLayers = 4;
    //-Object Width Occlusion
    [Header("Object Width Occlusion")]
    public bool CheckObjectWidth = true;
    /// <summary>
    /// Blockers thinner than this along the ray are ignored by CheckCameraPoints, so thin props do
    /// not pull the camera in.
    /// </summary>
    public float ObjectOccMaxWidth = 0.2f;    
    /// <summary>
    /// Tags that count as blockers at once, skipping the thickness test.
    /// </summary>
    public string[] ExcludeTagsForWidthComparison = new string[] { "Wall" };    
    /// <summary>
    /// Added to the radius and the height when the player box is built in FixCameraInsidePlayer.
    /// </summary>
    public float BoundSkinWidth = 0.1f;
    [HideInInspector]
    public CameraControl CameraSettings = null;
    #endregion

    #region Helpers
    /// <summary>
    /// Cleared at the top of each LateUpdate; stops AvoidCameraOcclusion from running twice in one
    /// frame.
    /// </summary>
    bool occCalculatedForFrame = false;        
	/// <summary>
	/// SmoothDamp velocity for headLook.effect, shared by fading in and fading out.
	/// </summary>
	float velHead = 0F;
	//Occlusion 
	float preOccludedDistance = 0f;    
    /// <summary>
    /// Target that Distance smooths toward; player zoom, occlusion and ResetDesiredDistance all
    /// write it.
    /// </summary>
    float desiredDistance = 0f;
	/// <summary>
	/// Smooth time currently used for Distance: DistanceSmooth after a zoom, DistanceResumeSmooth
	/// after an occlusion hit.
	/// </summary>
	float distanceSmooth = 0f;    
	float velDistance = 0f;

    //-Raycast      
    public bool RaycastHitTrigger;    
	public bool ShowDebugRays;
    //Unity SmoothDamp     
	Vector3 position = Vector3.zero;
	Vector3 desiredPosition = Vector3.zero;
    //-Unity SmoothDamp        
	float velX = 0f;
	float velY = 0f;
	float velZ = 0f;
    /// <summary>
    /// Seconds left before the saved control settings come back; 0 means no timed restore is
    /// pending.
    /// </summary>
    float RestoreTime = 0;
    #endregion
	
	void Awake()
	{    

	    	thisTransform = transform;

		    if (AutoStartSetup && Instance == null)
		    {	              
		        SetupMainCamera();	      
		    }
		
		    // Instance must point at this component before SaveSettings runs, since SaveSettings
		    // copies its flags from Camera3P.Instance.
		    Instance = this;
            CameraSettings = new CameraControl();
            CameraSettings.SaveSettings();
	}

    void Start()
    {

        SetupFromPlayer();
        // The inspector distance is clamped, then becomes both the zoom target and the distance to
        // return to after occlusion. Example: Distance 5 with limits 0.85 and 3.6 becomes 3.6.
        Distance = Mathf.Clamp(Distance, DistanceNearLimit, DistanceFarLimit);
        desiredDistance = Distance;
        preOccludedDistance = Distance;
        ShowMouseCursor(ShowCursor);
        // Smoothing is off for this one placement, so the camera snaps to its orbit position at
        // once instead of gliding from where it was placed, and the setting is then put back.
        bool setSmooth = EnableSmoothing;
        EnableSmoothing = false;
        CalculateDesiredPosition();
        UpdatePosition();
        EnableSmoothing = setSmooth;

    }
    /// <summary>
    ///Invoke this function to create a new, or setup an existing camera instance.
    /// </summary>
    public static void SetupMainCamera()
    {

            GameObject cameraPlayer = null;
            GameObject targetPlayerLookAt = null;
            

            //--------------------

	        if (Camera.main != null){
	       
                cameraPlayer = Camera.main.gameObject;
		    }
	        else{
	       
	            // No main camera exists, so one is made and tagged MainCamera, which lets
	            // Camera.main find it afterwards.
	            cameraPlayer = new GameObject("Main Camera");
                cameraPlayer.AddComponent<Camera>();
                cameraPlayer.tag = "MainCamera";
	        
	        }       
            
            // A Camera3P is added only when the camera does not already carry one.
            Camera3P cam3p = cameraPlayer.GetComponent<Camera3P>();
            
            if (cam3p == null)
            {
                cam3p = cameraPlayer.AddComponent<Camera3P>();
            }

            //--------------------

            Transform player = PlayerManager.Instance.Player;

            // Without a player, a scene object named targetLookAt is searched for by name; with a
            // player, only a child of that name under the player is used.
            if (player == null)
            {

                targetPlayerLookAt = GameObject.Find("targetLookAt");

            }
            else
            {

                Transform cameraTargetHolder = player.FindChild("targetLookAt");

                if (cameraTargetHolder)
                {
                     targetPlayerLookAt = cameraTargetHolder.gameObject;
                }

            }


            // If neither search found one, an empty targetLookAt is made at the world origin, so
            // this method never leaves TargetLookAt null.
            if (targetPlayerLookAt == null)
            {

                targetPlayerLookAt = new GameObject("targetLookAt");
                targetPlayerLookAt.transform.position = Vector3.zero;
                
            }
           
            cam3p.TargetLookAt = targetPlayerLookAt.transform;
	        
    }

    public void SetupFromPlayer()
    {
        // With no player the method returns before caching anything, so the meshes, collider and
        // head-look references stay as they were.
        player = PlayerManager.Instance.Player;

        if (player == null)
        {
            return;
        }

        // An inspector-assigned TargetLookAt is kept; only a missing one is taken from the
        // player's child.
        if (TargetLookAt == null)
        {
            TargetLookAt = player.FindChild("targetLookAt");
        }

        GameObject playerObject = player.gameObject;

        // Passing true includes inactive renderers, so meshes already hidden by
        // FixCameraInsidePlayer are still found.
        playerBodyMeshes = playerObject.GetComponentsInChildren(typeof(SkinnedMeshRenderer), true);

        playerCharCtrl = playerObject.GetComponent<CharacterController>();

        if (playerCharCtrl == null)
        {
            playerCol = playerObject.GetComponent<CapsuleCollider>();
        }

        headLook = playerObject.GetComponent<HeadLookController_IK>();
        playerChar = playerObject.GetComponent<ICharacter>();

    }
	
	public void LateUpdate()
	{

        // Reset first, so this frame may run one occlusion pass.
        occCalculatedForFrame = false;

        if (TargetLookAt == null)
	    {
			return;
		}

        // The countdown and the dead check run before the EnableUpdate test, so a timed restore
        // can turn updates back on while they are off.
        CheckDeactivationTime();
        ValidateHeadkLook();

        if (!EnableUpdate)
        {
            return;
        }
	    	     
	    // Order matters: input changes mouseX, mouseY and desiredDistance,
	    // CalculateDesiredPosition turns them into desiredPosition, and UpdatePosition moves the
	    // camera there.
	    HandlePlayerInput();           
	    CalculateDesiredPosition();
	 
	    // With player input off, the desired position is still computed but the camera is not
	    // moved.
	    if (EnablePlayerInput)
		{
            UpdatePosition();
	    }
 
	    // Orienting from the target runs its own occlusion pass, so the else branch keeps a second
	    // pass from running in the same frame.
	    if (OrientFromTarget)
	    {
	    	OrientCameraFromTarget();
            if (OrientFromTargetOnce)
            {
                OrientFromTarget = false;
            }
	    }	    
	    else if (PreventCameraOcclusion)
        {
				AvoidCameraOcclusion();
		}


        if (headLook)
        {
            if (EnableHeadLook)
            {
                // Effect is blended toward 1 with SmoothDamp and snapped once the gap is within
                // 0.002, or snapped at once while time is paused. Example: effect 0.999 leaves a
                // gap of 0.001, so it is set to 1.
                if (1.0f - headLook.effect > 0.002f && Time.timeScale > 0)
                {
                    headLook.effect = Mathf.SmoothDamp(headLook.effect, 1.0f, ref velHead, ResumeHeadLookSmooth);
                }
                else
                {
                    headLook.effect = 1;
                }
            }
            else if (headLook.effect != 0)
            {
                // Same fade toward 0 when head look is turned off.
                if (headLook.effect > 0.002f && Time.timeScale > 0)
                {
                    headLook.effect = Mathf.SmoothDamp(headLook.effect, 0.0f, ref velHead, ResumeHeadLookSmooth);
                }
                else
                {
                    headLook.effect = 0;
                }
            }

            UpdateHeadTarget();
        }


        // Runs last, after the camera has moved, so the test uses this frame's position.
        FixCameraInsidePlayer();

    }

    /// <summary>
    /// Forces head look off and returns false when the character's state is Dead; with no head-look
    /// controller or no character it returns true.
    /// </summary>
    public bool ValidateHeadkLook()
    {

        if ((headLook && playerChar) &&
            playerChar.CurrentState == CharacterStatus.Dead
            )
        {
            headLook.effect = 0;
            return false;
        }

        return true;

    }

    void UpdateHeadTarget()
    {

        if (!headLook)
        {
            return;
        }

        if (!ValidateHeadkLook())
        {
            return;
        }

        Vector3 target = Vector3.zero;

        if (HeadTargetMode == HeadTargetType.CameraForward)
        {
            if (player)
            {
                // The w part of the rotation from the target's forward to the camera's forward
                // shrinks as the angle between them grows; below 0.65 the head looks two units
                // ahead along the target's forward, otherwise two units along the camera's view.
                Quaternion diff = Quaternion.FromToRotation(TargetLookAt.forward, thisTransform.forward);

                float angleDiff = diff.w;
                if (angleDiff < 0.65f)
                {                 
                    target = TargetLookAt.position + TargetLookAt.forward * 2f;
                }
                else
                {                    
                    target = TargetLookAt.position + thisTransform.forward * 2f;
                }

            }
            else
            {
                // Without a player, the camera's forward is used directly.
                target = TargetLookAt.position + thisTransform.forward * 2f;
            }
        }
        else if (HeadTargetMode == HeadTargetType.HeadTarget && HeadTargetTransform)
        {
            target = HeadTargetTransform.position;
        }
        else if (HeadTargetMode == HeadTargetType.MouseTarget)
        {
            // Mouse mode casts a 20-unit ray through the cursor, skipping ExcludeLayers; a miss
            // leaves the target at zero.
            Ray r = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int inverseMask = ~ExcludeLayers.value;

            if (Physics.Raycast(r, out hit, 20, inverseMask))
            {
                target = hit.point;
            }
        }
        else
        {
            return;
        }

        // A zero target means nothing was found, so the previous head target stays; a point lying
        // exactly at the world origin is ignored as well.
        if (target != Vector3.zero)
        {
            headLook.target = target;
            if (DebugHeadTarget && DebugObject)
            {
                DebugObject.position = target;
            }
        }

    }

    void FixCameraInsidePlayer()
    {

        // Nothing to hide when setup found no player.
        if (playerBodyMeshes == null)
        {
            return;
        }

        Vector3 colBoundSize = Vector3.zero;
        Vector3 colBoundCenter = Vector3.zero;

        if (playerCharCtrl)
        {
            // Box size is radius plus skin on X and Z and height plus skin on Y, centred on the
            // collider's world bounds. Example: radius 0.3, height 1.8 and skin 0.1 give a 0.4 by
            // 1.9 by 0.4 box.
            float colWidth = playerCharCtrl.radius + BoundSkinWidth;
            colBoundSize = new Vector3(colWidth, playerCharCtrl.height + BoundSkinWidth, colWidth);
            colBoundCenter = playerCharCtrl.bounds.center;
        }
        else if (playerCol)
        {
            float colWidth = playerCol.radius + BoundSkinWidth;
           colBoundSize = new Vector3(colWidth, playerCol.height + BoundSkinWidth, colWidth);
           colBoundCenter = playerCol.bounds.center;
        }
        else
        {
            return;
        }

        playerBounds = new Bounds(colBoundCenter, colBoundSize);

        Vector3 cameraPos = thisTransform.position;
        // If any near-plane corner or the camera position lies in the box, the player's meshes are
        // hidden; otherwise they are shown.
        MathHelper.ClipPlanePoints clipPlanePoints = MathHelper.GetClipPlaneAtNear(cameraPos, camera);

        if (playerBounds.Contains(clipPlanePoints.UpperLeft) ||
            playerBounds.Contains(clipPlanePoints.UpperRight) ||
            playerBounds.Contains(clipPlanePoints.LowerLeft) ||
            playerBounds.Contains(clipPlanePoints.LowerRight) ||
            playerBounds.Contains(cameraPos)
            )
        {

            // This loop stops at the first renderer that is already inactive, and the show loop
            // below stops at the first one already active.
            foreach (SkinnedMeshRenderer skin in playerBodyMeshes)
            {
                if (!skin.gameObject.activeSelf)
                {
                    break;
                }
                skin.gameObject.SetActive(false);               
            }            

        }
        else
        {

            foreach (SkinnedMeshRenderer skin in playerBodyMeshes)
            {
                if (skin.gameObject.activeSelf)
                {
                    break;
                }
                skin.gameObject.SetActive(true);               
            }     

        }     

       

    }

    void HandlePlayerInput()
    {

        if (EnablePlayerInput)
        {


            // A positive value on the CameraAutoOrient axis requests a yaw snap to the target,
            // carried out later in this LateUpdate.
            if (Input.GetAxis("CameraAutoOrient") > 0f)
            {
                OrientFromTarget = true;
            }


            float mouseWheel = Input.GetAxis("Mouse ScrollWheel");

            if (EnableHoldClickToOrbit)
            {

                // Orbiting needs both the held button and EnableOrbit; the invert option flips the
                // sign of vertical movement.
                if (Input.GetMouseButton(OrbitMouseButton) && EnableOrbit)
                {
                    mouseX += Input.GetAxis("Mouse X") * X_MouseSensitivity;
                    if (InvertMouseVerticalLook)
                    {
                        mouseY += Input.GetAxis("Mouse Y") * Y_MouseSensitivity;
                    }else
                    {
                        mouseY -= Input.GetAxis("Mouse Y") * Y_MouseSensitivity;
                    }
                }

            }
            else if(EnableOrbit)
            {
                mouseX += Input.GetAxis("Mouse X") * X_MouseSensitivity;

                if (InvertMouseVerticalLook)
                {
                    mouseY += Input.GetAxis("Mouse Y") * Y_MouseSensitivity;
                }else
                {
                    mouseY -= Input.GetAxis("Mouse Y") * Y_MouseSensitivity;
                }

            }
                      
            // Pitch is clamped even when orbit is off, so limits changed at runtime apply at once.
            mouseY = MathHelper.ClampAngle(mouseY, Y_LowerOrbitLimit, Y_UpperOrbitLimit);

            if(EnableZoom)
            {

                // Zoom starts from the current Distance, not the old target. Example: Distance 2,
                // wheel 0.1 and sensitivity 5 give 2 - 0.5 = 1.5, inside the 0.85 to 3.6 limits.
                if (mouseWheel < -ScrollDeadZone || mouseWheel > ScrollDeadZone)
                {
                    desiredDistance = Mathf.Clamp(Distance - (mouseWheel * MouseWheelSensitivity), DistanceNearLimit, DistanceFarLimit);
                    // The new zoom also becomes the distance to return to after occlusion, and
                    // zooming uses the normal smooth time.
                    preOccludedDistance = desiredDistance;
                    distanceSmooth = DistanceSmooth;
                }

            }

        }

    }

    public void CalculateDesiredPosition()
    {
       
        // A camera held in by occlusion first gets the chance to move back out; Distance is then
        // smoothed toward desiredDistance, unless smoothing is off or time is paused.
        ResetDesiredDistance();

        if (EnableSmoothing && Time.timeScale > 0)
        {
            Distance = Mathf.SmoothDamp(Distance, desiredDistance, ref velDistance, distanceSmooth);
        }
        else
        {
            Distance = desiredDistance;
        }

        desiredPosition = CalculatePosition(mouseY, mouseX, Distance);
    }

    /// <summary>
    /// Takes an offset of the given distance straight back along -Z, rotates it by pitch and yaw
    /// through Quaternion.Euler and adds it to the target. Example: pitch 0, yaw 90 and distance 2
    /// give the target plus (-2, 0, 0).
    /// </summary>
    private Vector3 CalculatePosition(float rotationX, float rotationY, float distance)
    {
        Vector3 direction = new Vector3(0, 0, -distance);
        Quaternion rotation = Quaternion.Euler(rotationX, rotationY, 0);

        return TargetLookAt.position + (rotation * direction);
    }

    /// <summary>
    ///Updates the camera playerCamera.transform zoom distance according from it's Transform.position. Updating rotation is optional.
    /// </summary>
    /// <param name="updateRotation">If set to <c>true</c> update rotation of the camera.</param>
    public void ForceDistanceFromPosition(bool updateRotation = false)
    {
        // The current gap from the target becomes both Distance and desiredDistance, clamped to
        // the limits, so no zoom glide happens. Example: a camera 5 units away with a far limit of
        // 3.6 is set to 3.6.
        Vector3 diffTransportPos = TargetLookAt.position - thisTransform.position;
        desiredDistance = Mathf.Abs(diffTransportPos.magnitude);
        desiredDistance = Mathf.Clamp(desiredDistance, DistanceNearLimit, DistanceFarLimit);
        Distance = desiredDistance;
        // preOccludedDistance is left as it was, so a value smaller than it may be pulled back out
        // when CalculateDesiredPosition runs below.
        distanceSmooth = DistanceSmooth;

        if (updateRotation)
        {
            OrientCameraFromTarget();
        }


        CalculateDesiredPosition();
        UpdatePosition();
    }

    /// <summary>
    /// Copies only the yaw of the given transform into mouseX and keeps the pitch; a null transform
    /// skips the yaw change but still runs the occlusion pass.
    /// </summary>
    public void OrientCameraFromTarget(Transform targetTransf)
    {

        if (targetTransf)
        {
            mouseX = targetTransf.rotation.eulerAngles.y;
        }	

        if (PreventCameraOcclusion)
        {
            AvoidCameraOcclusion();
        }
    }

    /// <summary>
    /// Same as the overload above, using TargetLookAt.
    /// </summary>
    public void OrientCameraFromTarget()
    {

        if (TargetLookAt)
        {
            mouseX = TargetLookAt.rotation.eulerAngles.y;
        }

        if (PreventCameraOcclusion)
        {
            AvoidCameraOcclusion();
        }
    }

    void AvoidCameraOcclusion()
    {

        if (occCalculatedForFrame)
        {
            return;
        }

        // Trace with MaxOcclusionChecks 3 and a blocker that keeps hitting: the first check runs
        // with count 0, the loop then checks with counts 0, 1, 2 and 3, and the check at 3 returns
        // false, so at most four recalculations follow the first check.
        int count = 0;
        bool updatePosition = false;

        updatePosition = CheckIfOccluded(count);

        while (updatePosition)
        {

            CalculateDesiredPosition();
            updatePosition = CheckIfOccluded(count);
            count++;
        }

        occCalculatedForFrame = true;

    }

    /// <summary>
    /// Returns true only when a hit was found and count is below MaxOcclusionChecks; a hit on the
    /// last pass still shortens Distance.
    /// </summary>
    private bool CheckIfOccluded(int count)
    {

        bool  updatePosition = false;       

        float nearClip = camera.nearClipPlane;
        float nearestDistance = CheckCameraPoints(TargetLookAt.position, desiredPosition);

        if (nearestDistance != -1)
        {

            if (nearestDistance < 0f) 
            {
                nearestDistance = Mathf.Abs(nearestDistance);
            }

            // Subtracting the near-clip distance keeps the near plane in front of the blocker; if
            // that would go below zero, the raw hit distance is used. Example: a hit at 1.5 with
            // near clip 0.3 gives 1.2.
            float hitDistance = nearestDistance - nearClip;

            if (hitDistance < 0f)
            {
                hitDistance = nearestDistance;
            }            

            if (count < MaxOcclusionChecks)
            {
                updatePosition = true;
            }

            Distance = hitDistance;
            desiredDistance = Distance;
            // A hit also sets the slower resume smooth time, used when the camera later moves back
            // out.
            distanceSmooth = DistanceResumeSmooth;

        }

        return updatePosition;
    }
    
    void ResetDesiredDistance()
    {

		// Runs only while occlusion holds the camera closer than the chosen distance. It probes
		// the full chosen distance, then 70% and 40% of it, and takes the first that is clear; if
		// none is clear, desiredDistance stays. Example: a chosen 3 tries 3, 2.1 and 1.2.
		if(desiredDistance < preOccludedDistance)
		{

            Vector3 pos = CalculatePosition(mouseY, mouseX, preOccludedDistance);

            // The thickness test is off during these probes, so thin objects count too; the saved
            // flag is put back at the end.
            bool actualWidthComparison = CheckObjectWidth;
            CheckObjectWidth = false;

            float nearestDistance = CheckCameraPoints(TargetLookAt.position, pos);            

			// A probe is clear when no hit counts or the nearest hit lies farther than the tested
			// distance.
			if(nearestDistance == -1 || nearestDistance > preOccludedDistance)
			{
				desiredDistance = preOccludedDistance;
			}else
			{

				float dist = preOccludedDistance * 0.7f;
                pos = CalculatePosition(mouseY, mouseX, dist);

                nearestDistance = CheckCameraPoints(TargetLookAt.position, pos);

                if (nearestDistance == -1 || nearestDistance > dist)
				{
					desiredDistance = dist;
				}else						
				{
				
					dist = preOccludedDistance * 0.4f;
                    pos = CalculatePosition(mouseY, mouseX, dist);

                    nearestDistance = CheckCameraPoints(TargetLookAt.position, pos);
					
					 if(nearestDistance == -1 || nearestDistance > dist)
					{
						desiredDistance = dist;
					}					
					
				}
				
				
			}

            CheckObjectWidth = actualWidthComparison;
        }
    }

    /// <summary>
    /// Trigger colliders count only when RaycastHitTrigger is set; solid colliders always count.
    /// </summary>
    public bool CanCollideIfTrigger(Collider collider)
    {
        if (collider.isTrigger)
        {
            return RaycastHitTrigger;
        }

        return true;
    }

    /// <summary>
    /// Casts five lines from fromPos: to the four corners of a near-plane rectangle built at
    /// targetPos, and to a point pulled back from targetPos. It returns -1 when nothing counts,
    /// else the smallest counted hit distance. Hits on colliders tagged Player, or on triggers that
    /// CanCollideIfTrigger rejects, are skipped.
    /// </summary>
    private float CheckCameraPoints(Vector3 fromPos, Vector3 targetPos)
    {

        float distance = -1f;

        RaycastHit hit;       
        MathHelper.ClipPlanePoints clipPlane = MathHelper.GetClipPlaneAtNear(targetPos, camera, 0.15f);
        // targetPos moved back by nearClipPlane against the camera's forward.
        Vector3 backPoint = targetPos + thisTransform.forward * -camera.nearClipPlane;

        //-Draw Debug Lines
        if (ShowDebugRays)
        {
            Debug.DrawLine(fromPos, backPoint, Color.cyan);
            Debug.DrawLine(fromPos, clipPlane.UpperLeft);
            Debug.DrawLine(fromPos, clipPlane.LowerLeft);
            Debug.DrawLine(fromPos, clipPlane.UpperRight);
            Debug.DrawLine(fromPos, clipPlane.LowerRight);
            
            Debug.DrawLine(clipPlane.UpperLeft, clipPlane.UpperRight);
            Debug.DrawLine(clipPlane.UpperRight, clipPlane.LowerRight);
            Debug.DrawLine(clipPlane.LowerRight, clipPlane.LowerLeft);
            Debug.DrawLine(clipPlane.LowerLeft, clipPlane.UpperLeft);
        }

        // Inverting the mask removes the layers in ExcludeLayers from the casts.
        int inverseMask = ~ExcludeLayers.value;        
        if (Physics.Linecast(fromPos, clipPlane.UpperLeft, out hit, inverseMask) && CanCollideIfTrigger(hit.collider) && hit.collider.tag != "Player")
        {
            
            if (ShowDebugRays)
            {
                Debug.DrawLine(fromPos, hit.point, Color.magenta);
            }
            
            // Tags in ExcludeTagsForWidthComparison count as blockers straight away.
            if (IsObjectExcluded(hit.collider.tag))
            {
                
                if (distance == -1 || hit.distance < distance)
                {
                    distance = hit.distance;
                }
                
            }else
            {
                
                Vector3 pos = hit.point;
                float d = hit.distance;

                // Thickness test: a cast back from the corner toward fromPos finds the far-side
                // hit, and the gap between the two hit points is taken as the object's thickness.
                // Example: hits 0.1 apart with ObjectOccMaxWidth 0.2 mean the object is ignored.
                if (CheckObjectWidth)
                {
                    if (Physics.Linecast(clipPlane.UpperLeft, fromPos, out hit, inverseMask) && hit.collider.tag != "Player")
                    {
                        Vector3 wallUpperLeft = pos - hit.point;
                        float distUpperLeft = Mathf.Abs(wallUpperLeft.magnitude);

                        if (ShowDebugRays)
                        {
                            Debug.DrawLine(fromPos, pos, Color.red);
                            Debug.DrawLine(clipPlane.UpperLeft, hit.point, Color.red);
                        }

                        if (distUpperLeft > ObjectOccMaxWidth)
                        {
                            if (distance == -1 || d < distance)
                            {
                                distance = d;
                            }
                        }

                    }
                    else
                    {

                        // Nothing was hit on the way back, so the front hit counts.
                        if (distance == -1 || d < distance)
                        {
                            distance = d;
                        }

                    }
                }
                else
                {

                    if (distance == -1 || d < distance)
                    {
                        distance = d;
                    }

                }
            }
        }

        // Same test for the lower-left corner.
        if (Physics.Linecast(fromPos, clipPlane.LowerLeft, out hit, inverseMask) && CanCollideIfTrigger(hit.collider) && hit.collider.tag != "Player")
        {
            
            if (ShowDebugRays)
            {
                Debug.DrawLine(fromPos, hit.point, Color.magenta);
            }
            
            if (IsObjectExcluded(hit.collider.tag))
            {
                
                if (distance == -1 || hit.distance < distance)
                {
                    distance = hit.distance;
                }
                
            }else
            {
                
                Vector3 pos = hit.point;
                float d = hit.distance;
                
                if (CheckObjectWidth)
                {
                    if (Physics.Linecast(clipPlane.LowerLeft, fromPos, out hit, inverseMask) && hit.collider.tag != "Player")
                    {
                        Vector3 wallLowerLeft = pos - hit.point;
                        float distLowerLeft = Mathf.Abs(wallLowerLeft.magnitude);

                        if (ShowDebugRays)
                        {
                            Debug.DrawLine(fromPos, pos, Color.red);
                            Debug.DrawLine(clipPlane.LowerLeft, hit.point, Color.red);
                        }

                        if (distLowerLeft > ObjectOccMaxWidth)
                        {
                            if (distance == -1 || d < distance)
                            {
                                distance = d;
                            }
                        }

                    }
                    else
                    {

                        if (distance == -1 || d < distance)
                        {
                            distance = d;
                        }

                    }
                }
                else
                {

                    if (distance == -1 || d < distance)
                    {
                        distance = d;
                    }

                }
            }
        }

        // Same test for the upper-right corner.
        if (Physics.Linecast(fromPos, clipPlane.UpperRight, out hit, inverseMask) && CanCollideIfTrigger(hit.collider) && hit.collider.tag != "Player")
        {
            
            if (ShowDebugRays)
            {
                Debug.DrawLine(fromPos, hit.point, Color.magenta);
            }
            
            if (IsObjectExcluded(hit.collider.tag))
            {
                
                if (distance == -1 || hit.distance < distance)
                {
                    distance = hit.distance;
                }
                
            }else
            {
                
                Vector3 pos = hit.point;
                float d = hit.distance;
                
                if (CheckObjectWidth)
                {
                    if (Physics.Linecast(clipPlane.UpperRight, fromPos, out hit, inverseMask) && hit.collider.tag != "Player")
                    {
                        Vector3 wallUpperRight = pos - hit.point;
                        float distUpperRight = Mathf.Abs(wallUpperRight.magnitude);

                        if (ShowDebugRays)
                        {
                            Debug.DrawLine(fromPos, pos, Color.red);
                            Debug.DrawLine(clipPlane.UpperRight, hit.point, Color.red);
                        }

                        if (distUpperRight > ObjectOccMaxWidth)
                        {
                            if (distance == -1 || d < distance)
                            {
                                distance = d;
                            }
                        }

                    }
                    else
                    {

                        if (distance == -1 || d < distance)
                        {
                            distance = d;
                        }
                    }
                }
                else
                {

                    if (distance == -1 || d < distance)
                    {
                        distance = d;
                    }
                }
            }
        }

        // Same test for the lower-right corner.
        if (Physics.Linecast(fromPos, clipPlane.LowerRight, out hit, inverseMask) && CanCollideIfTrigger(hit.collider) && hit.collider.tag != "Player")
        {
            
            if (ShowDebugRays)
            {
                Debug.DrawLine(fromPos, hit.point, Color.magenta);
            }
            
            if (IsObjectExcluded(hit.collider.tag))
            {
                
                if (distance == -1 || hit.distance < distance)
                {
                    distance = hit.distance;
                }

            }else
            {
                
                Vector3 pos = hit.point;
                float d = hit.distance;
                
                if (CheckObjectWidth)
                {
                    if (Physics.Linecast(clipPlane.LowerRight, fromPos, out hit, inverseMask) && hit.collider.tag != "Player")
                    {
                        Vector3 wallLowerRight = pos - hit.point;
                        float distLowerRight = Mathf.Abs(wallLowerRight.magnitude);

                        if (ShowDebugRays)
                        {
                            Debug.DrawLine(fromPos, pos, Color.red);
                            Debug.DrawLine(clipPlane.LowerRight, hit.point, Color.red);
                        }

                        if (distLowerRight > ObjectOccMaxWidth)
                        {
                            if (distance == -1 || d < distance)
                            {
                                distance = d;
                            }
                        }

                    }
                    else
                    {

                        if (distance == -1 || d < distance)
                        {
                            distance = d;
                        }
                    }
                }
                else
                {

                    if (distance == -1 || d < distance)
                    {
                        distance = d;
                    }
                }
            }
        }

        // Same test for the pulled-back point behind targetPos.
        if (Physics.Linecast(fromPos, backPoint, out hit, inverseMask) && CanCollideIfTrigger(hit.collider) && hit.collider.tag != "Player")
        {
            
            if (ShowDebugRays)
            {
                Debug.DrawLine(fromPos, hit.point, Color.magenta);
            }

            
            if (IsObjectExcluded(hit.collider.tag))
            {
                
                if (distance == -1 || hit.distance < distance)
                {
                    distance = hit.distance;
                }
                
            }else
            {

                Vector3 pos = hit.point;
                float d = hit.distance;

                if (CheckObjectWidth)
                {
                    if (Physics.Linecast(backPoint, fromPos, out hit, inverseMask) && hit.collider.tag != "Player")
                    {
                        Vector3 wallBackPoint = pos - hit.point;
                        float distBackPoint = Mathf.Abs(wallBackPoint.magnitude);

                        if (ShowDebugRays)
                        {
                            Debug.DrawLine(fromPos, pos, Color.red);
                            Debug.DrawLine(backPoint, hit.point, Color.red);
                        }

                        if (distBackPoint > ObjectOccMaxWidth)
                        {
                            if (distance == -1 || d < distance)
                            {
                                distance = d;
                            }
                        }

                    }
                    else
                    {

                        if (distance == -1 || d < distance)
                        {
                            distance = d;
                        }
                    }
                }
                else
                {

                    if (distance == -1 || d < distance)
                    {
                        distance = d;
                    }
                }

            }
        }

        return distance;
    }

	public void UpdatePosition()
	{
        // While time is paused, the camera does not move at all.
        if (Time.timeScale == 0)
        {
            return;
        }
		
		if(EnableSmoothing)
	    {
	
			// Each axis is SmoothDamped from the current transform position toward desiredPosition
			// and keeps its own velocity field.
			position = thisTransform.position;
			
			float posX = Mathf.SmoothDamp(position.x, desiredPosition.x, ref velX, X_Smooth);
			float posY = Mathf.SmoothDamp(position.y, desiredPosition.y, ref velY, Y_Smooth);
			float posZ = Mathf.SmoothDamp(position.z, desiredPosition.z, ref velZ, X_Smooth);
			
			position = new Vector3(posX, posY, posZ);
		
	     }else
		 {

            position = new Vector3(desiredPosition.x, desiredPosition.y, desiredPosition.z);
		
         }
        
         thisTransform.position = position;
         // The camera faces the target after every move.
         thisTransform.LookAt(TargetLookAt);

	}
    
    public void ShowMouseCursor(bool visible)
    {
        Screen.showCursor = visible;
    }

    public bool IsObjectExcluded(string tag)
    {
        // Exact, case-sensitive match against each listed tag.
        foreach (string ex in ExcludeTagsForWidthComparison)
        {
            if (tag == ex)
            {
                return true;
            }
        }
        
        return false;
    }

    void CheckDeactivationTime()
    {

        // A value of 0 means no countdown is running; otherwise it counts down by frame time, and
        // once it reaches zero or below it is reset to 0 and the saved settings are restored.
        // Example: 2 seconds at 60 frames per second restores after about 120 frames.
        if (RestoreTime == 0)
        {
            return;
        }

        RestoreTime -= Time.deltaTime;

        if (RestoreTime > 0)
        {
            return;
        }

        RestoreTime = 0;
        CameraSettings.RestoreSettings();


    }

    /// <summary>
    ///Deactivates camera controls
    /// </summary>
    /// <param name="time">Sets the time to restore current settings</param>
    /// <param name="saveSettings">Save current settings in memory</param>
    public void DeactivateControl(float time = 0, bool saveSettings = false)
    {

        // Negative time becomes 0, and a time of 0 starts no countdown, so control stays off until
        // RestoreSettings is called.
        if (time <= 0)
        {
            time = 0;
        }

        RestoreTime = time;

        // SaveSettings does nothing while an earlier save has not been restored, so the values
        // captured before control was first disabled are kept.
        if (saveSettings)
        {
            CameraSettings.SaveSettings();
        }

        CameraSettings.DisableControl();

            
    }
	/// <summary>
	/// A nested class to easily save/restore Camera3P controls. Allows to activate/deactivate player controls.
	/// </summary>
	public class CameraControl
    {

        /// <summary>
        /// Taken from Camera3P.Instance on save; RestoreSettings and DisableControl act on it, so
        /// SaveSettings must have run once first.
        /// </summary>
        Camera3P cam;

        public bool EnableUpdate;
        public bool EnablePlayerInput;
        public bool PreventCameraOcc;
        /// <summary>
        /// True between a save and the next restore; it stops a second save from overwriting the
        /// stored values with flags that are already cleared.
        /// </summary>
        bool settingsSaved = false;

        public CameraControl()
        {           
        }


        public void SaveSettings()
        {
            if (!settingsSaved)
            {                                
                cam = Camera3P.Instance;                
                EnableUpdate = cam.EnableUpdate;
                EnablePlayerInput = cam.EnablePlayerInput;
                PreventCameraOcc = cam.PreventCameraOcclusion;
                settingsSaved = true;
            }

        }


        public void RestoreSettings()
        {
            cam.EnableUpdate = EnableUpdate;
            cam.EnablePlayerInput = EnablePlayerInput;
            cam.PreventCameraOcclusion = PreventCameraOcc;
            // Clearing the flag lets the next SaveSettings capture fresh values.
            settingsSaved = false;
        }

        public void DisableControl()
        {
            // Clears update, input and occlusion, leaving the saved values untouched.
            cam.EnableUpdate = false;
            cam.EnablePlayerInput = false;
            cam.PreventCameraOcclusion = false;
        }

    }

}
