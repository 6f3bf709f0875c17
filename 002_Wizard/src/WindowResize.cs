using UnityEngine;

/// <summary>
/// fix the minimum window size
/// </summary>
public class WindowResize
{
    /// <summary>
    /// the min window width
    /// </summary>
    const int WINDOW_WIDTH_MIN = 128;
    /// <summary>
    /// the min window height
    /// </summary>
    const int WINDOW_HEIGHT_MIN = 144 / 2;
    /// <summary>
    /// the max aspect ratio
    /// </summary>
    const float ASPECT_RATIO_MAX = 16.0f / 9.0f;
    /// <summary>
    /// the min aspect ratio
    /// </summary>
    const float ASPECT_RATIO_MIN = 1.333f;
    /// <summary>
    /// the last window width
    /// </summary>
    static int _windowLastWidth = 0;
    /// <summary>
    /// the last window height
    /// </summary>
    static int _windowLastHeight = 0;

    bool _refresh;

    /// <summary>
    /// get the fixed window size
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns>fixed width,height and AspectRatio</returns>
    static Vector3 getFixedSize(int width, int height)
    {
        // Clamping the height first keeps the ratio below from dividing by zero.
        if (height < WINDOW_HEIGHT_MIN)
        {
            height = WINDOW_HEIGHT_MIN;
        }

        float aspectRatio = (float)(width) / (float)(height);
        if (aspectRatio < ASPECT_RATIO_MIN)
        {
            aspectRatio = ASPECT_RATIO_MIN;
            if (width < WINDOW_WIDTH_MIN)
            {
                width = WINDOW_WIDTH_MIN;
            }
            // For example, 100x200 gives a ratio of 0.5, so the width becomes 128 and the height
            // (int)(128 / 1.333) = 96.
            height = (int)(width / aspectRatio);
        }
        else if (aspectRatio > ASPECT_RATIO_MAX)
        {
            aspectRatio = ASPECT_RATIO_MAX;
            // For example, 1000x100 gives a width of (int)(100 * 1.7778) = 177.
            width = (int)(height * aspectRatio);
        }
        // x and y hold whole pixels, and z is the clamped width-to-height ratio.
        return new Vector3(width, height, aspectRatio);
    }

    public static void SetResolution(int newWidth, int newHeight)
    {
        Vector3 fs = getFixedSize(newWidth, newHeight);
        newWidth = (int)fs.x;
        newHeight = (int)fs.y;
        float newAspectRatio = fs.z;

        if (Cute.Toolbox.QualityManager != null)
        {
            Cute.Toolbox.QualityManager.ChangeResolution(newWidth, newHeight, Screen.fullScreen);
        }

        if (GameMgr.GetIns() != null)
        {
            GameMgr.GetIns().ChangeAspectRatio(newAspectRatio);
        }

        // The camera field of view is only adjusted while the battle scene is shown.
        if (UIManager.GetInstance() != null
            && UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle
            && BattleMgrBase.GetIns() != null)
        {
            BattleMgrBase.GetIns().ChangeCameraFieldOfView(newAspectRatio);
        }

        Screen.SetResolution(newWidth, newHeight, Screen.fullScreen);
        // Labels and tables are refreshed after the new size is set, so text wraps to it.
        UpdateUI();
    }

    private static void UpdateUI()
    {
        UILabel[] labels = GameObject.FindObjectsOfType<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].WrapOnResize();
            labels[i].UpdateNGUIText();
        }

        UITable[] tables = GameObject.FindObjectsOfType<UITable>();
        for (int i = 0; i < tables.Length; i++)
        {
            tables[i].Reposition();
        }
    }

    public void Update()
    {
        //fix the window size
        int windowWidth = Screen.width;
        int windowHeight = Screen.height;

        if (!Screen.fullScreen)
        {
            if (_windowLastWidth != windowWidth || _windowLastHeight != windowHeight)
            {
                //when the user dragging the window, the call of Screen.SetResolution will produce unknown yellow line lag, we must to delay call it.
                if (windowWidth < WINDOW_WIDTH_MIN || windowHeight < WINDOW_HEIGHT_MIN)
                {
                    // Below the minimum, the size is fixed at once, and applied once more on the
                    // first frame the window stops changing.
                    SetResolution(windowWidth, windowHeight);
                }
                _refresh = true;
            }
            else if (_refresh)
            {
                _refresh = false;
                SetResolution(windowWidth, windowHeight);
            }
        }

        // This stores the size the window reported, not the fixed one, so any later change is
        // still detected.
        _windowLastWidth = windowWidth;
        _windowLastHeight = windowHeight;
    }
}
