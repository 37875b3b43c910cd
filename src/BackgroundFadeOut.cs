/*
 * Fades a background material's alpha toward zero once the player enters the trigger. It works on
 * a copy of the shared material, so only the Background object's copy changes.
 */
using UnityEngine;

public class BackgroundFadeOut : MonoBehaviour 
{
	// The object with the material we want to fade
	public GameObject Background;
	// When true we reduce the alpha channel of the material
	public bool FadingColor;
	
	// Material with Shader that supports alpha transparency
	public Material BackGroundMat;
	// The smooth value of our fade
	public float SmoothSpeed = 0.8f;
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.tag == "Player" && Background != null)
		{
			FadingColor = true;
		
			// Save a copy of the material then place it back on the object
			// This keeps Unity from piling up unsaved materials in memory
			BackGroundMat = new Material(Background.renderer.sharedMaterial);
			Background.renderer.sharedMaterial = BackGroundMat;
		}
	}
	
	void FixedUpdate()
	{
		if(FadingColor)
		{
			Color col = BackGroundMat.GetColor("_Color");
			// Lerping toward 0.04 only approaches that value, so the fade ends at the 0.052
			// threshold and snaps to 0. With a 0.02 s step and SmoothSpeed 0.8, alpha 1 first
			// drops to about 0.985.
			col.a = Mathf.Lerp(col.a, 0.04f, Time.deltaTime*SmoothSpeed);
			FadingColor = col.a > 0.052f;
			
			if(!FadingColor)
				col.a = 0;
			
			BackGroundMat.SetColor("_Color",col);
		}
	}
}
