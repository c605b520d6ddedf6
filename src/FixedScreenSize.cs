/*
 * On Awake, this requests a 700x1200 fullscreen resolution, 60 frames per second, no sleep and
 * multitouch.
 */
using UnityEngine;

public class FixedScreenSize : MonoBehaviour
{
    void Awake()
    {
        Screen.SetResolution(700, 1200, true);
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = true;
    }
}
