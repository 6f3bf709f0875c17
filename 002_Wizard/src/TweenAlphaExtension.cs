/*
 * Adds PlayPingPong to TweenAlpha: it orders the from and to values so alpha moves the requested
 * way, then restarts the tween from its beginning.
 */
using UnityEngine;

/// <summary>
/// tween alpha拡張メソッド
/// </summary>
public static class TweenAlphaExtension
{
    /// <summary>
    /// 指定の補間方向で再生する
    /// </summary>
    /// <param name="tweenAlpha">TweenAlphaのインスタンス</param>
    /// <param name="isIncreaseAlpha">alphaを増加させるか</param>
    public static void PlayPingPong(this TweenAlpha tweenAlpha, bool isIncreaseAlpha)
    {
        float f = tweenAlpha.from, t = tweenAlpha.to;
        // Swaps the endpoints when they run the wrong way; for example, from 1 and to 0 with
        // isIncreaseAlpha true becomes from 0 and to 1.
        if ((isIncreaseAlpha && f > t) || (!isIncreaseAlpha && f < t)) {
            float work = f;
            f = t;
            t = work;
        }

        bool fwd = (tweenAlpha.direction == AnimationOrTween.Direction.Forward);
        // When the direction is not Forward, the ordered pair is written back swapped.
        tweenAlpha.from = fwd ? f : t;
        tweenAlpha.to = fwd ? t : f;

        // 初期化して再生
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }
}
