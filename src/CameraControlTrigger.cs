/*
 * Pauses the camera's update, player input and occlusion handling whenever anything enters the
 * trigger, and restores them after DeactivateControlTime seconds. DisableCameraControl saves the
 * current values into private fields, unless a restore is still waiting, before switching them
 * off. RestoreCameraSettings, run by the WaitThread coroutine, writes them back. Without a
 * Camera3P it falls back to a SmoothFollow3P on the main camera, where only EnableUpdate is saved
 * and restored.
 */
using System.Collections;
using UnityEngine;

public class CameraControlTrigger : MonoBehaviour 
{
	/// <summary>
	/// Saved by DisableCameraControl and written back by RestoreCameraSettings; input and occCalc
	/// are used only on the Camera3P path.
	/// </summary>
	private bool update;
	private bool input;
	private bool occCalc;
	/// <summary>
	/// True while WaitThread waits. The flags are off meanwhile, so a second disable keeps the
	/// values saved before and only starts the wait again.
	/// </summary>
	private bool waiting;
	
	public float DeactivateControlTime = 3.0f;
	
	void OnTriggerEnter () 
	{
		DisableCameraControl();
	}
		
	public void DisableCameraControl()
	{
		Camera camera = null;
		Camera3P cameraController = null;
		if (Camera3P.Instance && Camera3P.Instance.transform)
		{
				camera = Camera3P.Instance.transform.camera;
				if (camera)
					cameraController = Camera3P.Instance.transform.GetComponent<Camera3P>();
		}

		if (cameraController)
		{
			if (!waiting)
				update = cameraController.EnableUpdate;
			cameraController.EnableUpdate = false;

			if (!waiting)
				input = cameraController.EnablePlayerInput;
			cameraController.EnablePlayerInput = false;

			if (!waiting)
				occCalc = cameraController.PreventCameraOcclusion;
		    cameraController.PreventCameraOcclusion = false;

			StopAllCoroutines();
			StartCoroutine(WaitThread());
		}
		else
		{
			Camera mainCamera = Camera.main;
			if (!mainCamera)
				return;
			
			SmoothFollow3P sm3P = mainCamera.GetComponent<SmoothFollow3P>();
			if (sm3P)
			{
				if (!waiting)
					update = sm3P.EnableUpdate;
				sm3P.EnableUpdate = false;
				StopAllCoroutines();
				StartCoroutine(WaitThread());
			}
		}
	}
	
	/// <summary>
	/// Restores the camera settings when player exits from the trigger area.
	/// </summary>
	public void RestoreCameraSettings()
	{
		Camera camera = null;
		Camera3P cameraController = null;
		if (Camera3P.Instance && Camera3P.Instance.transform)
		{
			camera = Camera3P.Instance.transform.camera;
			if (camera)
				cameraController = Camera3P.Instance.transform.GetComponent<Camera3P>();
		}
		if (cameraController)
		{
			cameraController.ForceDistanceFromPosition(false);
			cameraController.EnableUpdate = update;
			cameraController.EnablePlayerInput = input;
		    cameraController.PreventCameraOcclusion = occCalc;
		}
		else
		{
			// Uses the camera found through Camera3P when there is one, otherwise the main camera.
			if (!camera)
				camera = Camera.main;
			if (!camera)
				return;

			SmoothFollow3P sm3P = camera.GetComponent<SmoothFollow3P>();
			if ( sm3P )
				sm3P.EnableUpdate = update;
		}
	}
	
	IEnumerator WaitThread()
	{
		waiting = true;
		yield return new WaitForSeconds(DeactivateControlTime);
		
		RestoreCameraSettings();
		waiting = false;
	}
}
