/*
 * Drives a full-screen fade sprite with a small state machine. setFadeClose and setFadeOpen pick a
 * state and store a callback, and Update steps the sprite alpha each frame at FADE_SPEED per
 * second until it is black or clear, then fires the stored callback. While the fade is shown, the
 * sprite's BoxCollider is enabled. The UIManager not-touch state is opened when a fade starts and
 * released when a fade-in ends or Close is called.
 */
using Cute;
using UnityEngine;

public class FadeManager : MonoBehaviour
{
    /// <summary>
    /// Alpha change per second; at 2, a full fade between 0 and 1 takes about 0.5 s.
    /// </summary>
    const float FADE_SPEED = 2;

    /// <summary>
    /// フェード種類
    /// </summary>
    public enum FadeScene
    {
        NONE,
        FEAD_IN,
        FEAD_OUT,
        BLACK,
    }

    [SerializeField]
    UISprite feadSprite;

    BoxCollider feadBox;

    FadeScene FadeNowScene;


    System.Action OnFinishFadeoutCallback;
    System.Action OnFinishFadeinCallback;

    void Start()
    {

    }

    void Update()
    {
        // NONE and BLACK reassert a fixed alpha and collider state every frame, so changes made to
        // the sprite from elsewhere are overwritten.
        switch (FadeNowScene)
        {
            case FadeScene.NONE:
                {
                    feadSprite.alpha = 0;
                    feadBoxOnOff(false);
                }
                break;
            case FadeScene.FEAD_OUT:
                {
                    feadSprite.alpha += FADE_SPEED * Time.deltaTime;
                    feadBoxOnOff(true);

                    // The state becomes BLACK before the callback runs, so a callback that starts
                    // setFadeOpen keeps its FEAD_IN state.
                    if (feadSprite.alpha >= 1)
                    {
                        feadSprite.alpha = 1;

                        FadeNowScene = FadeScene.BLACK;

                        if (OnFinishFadeoutCallback != null)
                        {
                            OnFinishFadeoutCallback();
                        }
                    }
                }
                break;
            case FadeScene.FEAD_IN:
                {
                    feadSprite.alpha -= FADE_SPEED * Time.deltaTime;
                    feadBoxOnOff(true);

                    // This path and Close are the only places that call offNotTouch, so a fade-out
                    // that ends in BLACK keeps touches blocked.
                    if (feadSprite.alpha <= 0)
                    {
                        feadSprite.alpha = 0;
                        feadBoxOnOff(false);
                        UIManager.GetInstance().offNotTouch();

                        FadeNowScene = FadeScene.NONE;

                        if (OnFinishFadeinCallback != null)
                        {
                            OnFinishFadeinCallback();
                        }
                    }
                }
                break;
            case FadeScene.BLACK:
                {
                    feadSprite.alpha = 1;
                    feadBoxOnOff(true);
                }
                break;
            default: break;
        }
    }

    public void setFadeOpen(System.Action onFinishCallback = null)
    {
        UIManager.GetInstance().OpenNotTouch();

        FadeNowScene = FadeScene.FEAD_IN;
        // A fade-in always starts from fully black, whatever the current alpha is.
        feadSprite.alpha = 1;

        feadBoxOnOff(true);

        OnFinishFadeinCallback = onFinishCallback;
    }

    public void setFadeClose(System.Action onFinishCallback = null)
    {
        UIManager.GetInstance().OpenNotTouch();

        FadeNowScene = FadeScene.FEAD_OUT;
        // A fade-out restarts from clear, and Update switches its collider on from the next frame.
        feadSprite.alpha = 0;

        OnFinishFadeoutCallback = onFinishCallback;
    }

    public void Close()
    {
        FadeNowScene = FadeScene.NONE;
        feadSprite.alpha = 0;
        feadBoxOnOff(false);

        UIManager.GetInstance().offNotTouch();
    }

    public void setBlack()
    {
        FadeNowScene = FadeScene.BLACK;
        feadSprite.alpha = 1;

        feadBoxOnOff(true);
    }

    /// <summary>
    /// フェード黒背景のBoxコライダーのオンオフ
    /// </summary>
    void feadBoxOnOff(bool flag)
    {
        // Fetches the collider from the sprite on first use and caches it for later calls.
        if ((feadBox == null))
        {
            feadBox = feadSprite.GetComponent<BoxCollider>();
        }

        feadBox.enabled = flag;
    }

    /// <summary>
    /// 現在のフェードシーンを取得
    /// </summary>
    public FadeManager.FadeScene getFadeScene()
    {
        return this.FadeNowScene;
    }
}
