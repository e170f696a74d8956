/*
 * Shows a delayed waiting indicator whose state is kept in static fields. StartWait records the
 * start time and the waiting text, but only in the in-game state. WaitUpdate is not a Unity
 * message, so it runs only when its owner calls it; it shows the indicator after 0.7 s, animates
 * trailing dots and hides it after 10 s. Clear stops the wait and hides the indicator at once.
 */
using UnityEngine;

public class UIWait : MonoBehaviour
{
    private static UIWait s_Instance = null;
    private static UILabel waitTitle = null;
    private static float fStartTime = 0.0f;
    private static bool bStart = false;
    private static UISprite waitBg = null;
    private static CTimer timer = new CTimer();

    private static string waitStr = string.Empty;
    /// <summary>
    /// Number of " ." pairs to append next; it cycles 0, 1, 2, 3 and then back to 0.
    /// </summary>
    private static int count = 0;
    void Start()
    {


        waitTitle = gameObject.GetComponentInChildren<UILabel>();

        waitBg = gameObject.GetComponentInChildren<UISprite>();

        SetVisiable(false);


    }


	void Awake()
	{
		// Only the first instance to wake becomes the singleton; later ones do not replace it.
		if( s_Instance == null )
		{
			s_Instance = this;
		}
	}

    public static UIWait Instance()
    {
        return s_Instance;
    }

    public void WaitUpdate()
    {
        if (bStart)
        {
            float fTime = Time.realtimeSinceStartup - fStartTime;
            // Visibility is read before the show/hide below, so the dots start on the call after
            // the indicator appears.
            bool IsVisuable = this.IsVisiable();

            if (IsVisuable && fTime > 10.0f)
            {
                bStart = false;
                SetVisiable(false);
            }
            else if (!IsVisuable && fTime > 0.7)
            {
                SetVisiable(true);
            }

            if (IsVisuable)
            {
                string str = waitStr;

                // Each time the 0.5 s timer expires the text steps from the base text to "base .",
                // "base . .", "base . . ." and then back to the bare text.
                if (!timer.IsActive() || timer.IsTimeOut())
                {
                    if (waitTitle != null)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            str += " .";
                        }
                        count++;

                        if (count > 3)
                        {
                            count = 0;
                        }

                        waitTitle.text = str;
                        timer.StartUp(0.5f);
                    }
                }
            }

        }
    }

    public bool IsVisiable()
    {
        return gameObject.activeSelf;
    }

    public void SetVisiable(bool bVisiable)
    {
        if (bVisiable)
        {
            if (waitBg)
                waitBg.atlas = NGUIResourceMgr.GetAtlas("main");
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void StartWait()
    {
        // Calling StartWait while a wait is already running keeps the original start time, so
        // repeated calls do not extend the 10-second limit.
        if (bStart == false)
        {
            if (GameProcedure.Instance().IsInGameState())
            {
                // Read here: the messages come with the update package, after this object starts.
                waitStr = GameMessage.GetString("onwaiting");
                bStart = true;
                fStartTime = Time.realtimeSinceStartup;
            }
        }
    }

    public void Clear()
    {
        bStart = false;
        SetVisiable(false);
    }

	
}
