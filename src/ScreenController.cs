/*
 * Serializable record holding a name, an NGUI texture, an Animator and a TimeOn value.
 */
using UnityEngine;

[System.Serializable]
public class ScreenController{
    public string Name;
	public UITexture ScreenTex;
	public Animator TexAnimator;
	public float TimeOn;
}
