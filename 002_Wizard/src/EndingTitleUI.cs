/*
 * Plays a timed ending title sequence on an NGUI panel. PlayEnding resets the panel and sprites,
 * then starts RunEnding, which steps through effect-manager effects, alpha and scale tweens and
 * fixed waits. At the end it hides the panel and invokes m_onAllEnd. UpdateTitleAmount is driven
 * by an iTween value tween to wipe in the front title.
 */
using System;
using System.Collections;
using UnityEngine;
using Wizard;

public class EndingTitleUI : MonoBehaviour
{
    [SerializeField]
    UIPanel MainPanel;
    [SerializeField]
    UISprite TitleBack;
    [SerializeField]
    UISprite TitleFront;
    [SerializeField]
    UILabel TobeLabel;
    [SerializeField]
    TypewriterEffect TobeTypewriter;

    #region 演出終了時に処理を挟む口の提供
    public Action m_onAllEnd;
    #endregion

    /// <summary>
    /// Keeps the panel invisible until PlayEnding raises its alpha.
    /// </summary>
    void Start()
    {
        MainPanel.alpha = 0f;
    }

    public void PlayEnding()
    {
        MainPanel.alpha = 1f;
        TitleBack.alpha = 0f;
        TitleFront.alpha = 1f;
        // The front title starts fully opaque but with zero fill, so it appears only as
        // UpdateTitleAmount raises fillAmount from 0 to 1.
        TitleFront.fillAmount = 0f;
        TobeLabel.alpha = 0f;

        StartCoroutine(RunEnding());
    }

    IEnumerator RunEnding()
    {
        //開始演出再生
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_ENDING_IN_1, Vector3.zero);

        //3秒待機
        yield return new WaitForSeconds(3);

        //タイトル表示
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_ENDING_LOGO_1, Vector3.zero);

        //0.5秒待機
        yield return new WaitForSeconds(0.5f);

        //タイトル出す
        TweenAlpha.Begin(TitleBack.gameObject, 0.5f, 1.0f);
        // Starts the back title at double size so the ScaleTo below shrinks it to normal over 0.5
        // s while its alpha fades up to 1.
        TitleBack.transform.localScale = Vector3.one * 2f;
        iTween.ScaleTo(TitleBack.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));

        //0.5秒待機
        yield return new WaitForSeconds(0.5f);


        // iTween calls UpdateTitleAmount on this GameObject by name on each update, with values
        // from 0 to 1 over 0.7 s, so renaming that method stops the wipe.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.7f, "onupdate", "UpdateTitleAmount", "easetype", iTween.EaseType.easeInQuad));  // 加工後の数値で補間

        //1秒待機
        yield return new WaitForSeconds(1f);

        //テキスト表示
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_ENDING_TEXT_1, TobeTypewriter.transform.position);
        TobeLabel.alpha = 1f;
        TobeTypewriter.ResetToBeginning();

        //2秒待機
        yield return new WaitForSeconds(2f);

        //最終演出（タイトルエフェクト引く）
        TweenAlpha.Begin(TitleFront.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(TobeTypewriter.gameObject, 0.5f, 0.0f);

        //0.3秒待機
        yield return new WaitForSeconds(0.3f);

        //暗転演出再生
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_ENDING_LOGO_2, Vector3.zero);
        TitleBack.alpha = 0f;

        //2秒待機
        yield return new WaitForSeconds(2f);

        // From the start of RunEnding, the panel is hidden after about 3 + 0.5 + 0.5 + 1 + 2 + 0.3
        // + 2 = 9.3 seconds of waits.
        MainPanel.alpha = 0f;

        //全演出終了後
        if (m_onAllEnd != null)
        {
            // Runs once per RunEnding pass, after the panel is hidden, and only if a handler has
            // been assigned.
            m_onAllEnd();
        }
    }

    void UpdateTitleAmount(float value)
    {
        TitleFront.fillAmount = value;
    }
}
