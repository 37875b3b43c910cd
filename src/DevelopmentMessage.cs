/*
 * Shows a GUIText for MessageShowTime seconds from the first update, then hides it. While it is
 * shown, OnGUI offsets it Screen.height / 2 - 50 pixels vertically, which is 490 on a 1080-pixel
 * screen.
 */
using UnityEngine;

public class DevelopmentMessage : MonoBehaviour
{
    public GUIText Message;
    public bool ShowMessage = true;
    public float MessageShowTime = 3.0f;

	private float currentTime = 0.0f;

	void Update()
	{
		currentTime += Time.deltaTime;
		if (currentTime > MessageShowTime)
			ShowMessage = false;
	}

	void OnGUI()
    {
        if (Message == null)
        {
            return;
        }

        if (ShowMessage)
        {
            Message.gameObject.SetActive(true);
            Message.pixelOffset = new Vector2(0, ((Screen.height / 2) - 50));
        }
        else
        {
            Message.gameObject.SetActive(false);
        }
    }

}
