/*
 * Draws a corner button, shown only while the cursor is unlocked, that toggles between the startup
 * window size and a 9000x9000 fullscreen request.
 */
using UnityEngine;

[System.Serializable]
public class ScreenResolutions : MonoBehaviour {
    int[] Resolution_x;
    int[] Resolution_y;

    int Screen_New = 0;

    public GUIStyle mySkin;

    void Start()
    {
        // Index 0 keeps the window size at startup so state 0 can restore it.
        Resolution_x = new int[] { Screen.width, Screen.currentResolution.width };
        Resolution_y = new int[] { Screen.height, Screen.currentResolution.height };
    }

    void OnGUI()
    {
        GUI.depth = 0;

        if (Screen.lockCursor == false)
        {
            if (GUI.Button(new Rect(Screen.width - 90, 10, 80,80), string.Empty,mySkin))
            {
                Screen_New = (Screen_New +1) % 2;

                if (Screen_New == 0)
                {
                    Screen.SetResolution(Resolution_x[0], Resolution_y[0], false);
                }

                if (Screen_New == 1)
                {
                    Screen.SetResolution(9000, 9000, true);
                }
            }

            // Escape only resets the state and leaves the resolution as it is, so the next click
            // asks for fullscreen again.
            if (Screen_New == 1 && Input.GetKey("escape"))
            {
                Screen_New = 0;
            }       
        }        
    }
}
