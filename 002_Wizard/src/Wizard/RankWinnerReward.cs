/*
 * Keeps the winner reward's grade and message, and writes both to PlayerPrefsWrapper. The box
 * sprite, menu icon offset and opening sound read the grade back from those preferences, not from
 * the field. SetInfomation fills the serialized label and box. The ResultWinnerReward coroutine
 * builds a separate result panel, loads an effect for the grade, animates the box and then swaps
 * it for the effect. HideRewardObject fades and hides that panel. RemoveObject releases the loaded
 * assets and sets the stored grade back to 0.
 */
using UnityEngine;
using System.Collections;
using Cute;
using Wizard;
using System.Collections.Generic;

namespace Wizard
{
/// <summary>
/// rank winner reward.
/// </summary>
public class RankWinnerReward : MonoBehaviour {

    /// <summary>
    /// The name of the item box file.
    /// </summary>
    const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";

    /// <summary>
    /// SetInfomation reads labels[0] as the message label and sprites[2] as the box sprite; the
    /// result panel built in ResultWinnerReward has its own NguiObjs.
    /// </summary>
    [SerializeField] NguiObjs _rewardObjs;

    /// <summary>
    /// The reward object.
    /// </summary>
    GameObject _rewardObject;

    /// <summary>
    /// The grade of the reward.
    /// </summary>
    int _rewardGrade;

    /// <summary>
    /// The reward message.
    /// </summary>
    string _rewardMessage = string.Empty;

    /// <summary>
    /// The asset path list.
    /// </summary>
    List<string> _assetPathList = new List<string>();

// --------------------------------------------------------
// プロパティ
// --------------------------------------------------------
    /// <summary>
    /// Gets the reward grade.
    /// </summary>
    /// <value>The reward grade.</value>
    public int RewardGrade
    {
        get
        {
            return _rewardGrade;
        }
    }

    /// <summary>
    /// Gets the reward string.
    /// </summary>
    /// <value>The reward string.</value>
    public string RewardString
    {
        get
        {
            // While the field is empty, each read falls back to the stored preference string.
            if (_rewardMessage == string.Empty)
            {
                _rewardMessage = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING);
            }
            return _rewardMessage;
        }
    }

    /// <summary>
    /// Gets the reward objects.
    /// </summary>
    /// <value>The reward objs.</value>
    public NguiObjs RewardObjs
    {
        get
        {
            return _rewardObjs;
        }
    }

// --------------------------------------------------------
// public 関数
// --------------------------------------------------------
    /// <summary>
    /// Sets the information.
    /// </summary>
    /// <param name="grade">Grade.</param>
    /// <param name="message">Message.</param>
    public void SetInfomation(int grade, string message)
    {
        // The message is stored before the label reads _rewardMessage, which SetRewardString has
        // just assigned.
        UILabel label = _rewardObjs.labels[0];
        UISprite box  = _rewardObjs.sprites[2];

        SetRewardString(message);
        label.text = _rewardMessage;
        // Must come before GetBoxSpriteName, which reads the grade from preferences and not from
        // _rewardGrade.
        SetRewardGrade(grade);
        box.spriteName = GetBoxSpriteName();
    }

    /// <summary>
    /// Sets the reward grade.
    /// </summary>
    /// <param name="grade">Grade.</param>
    public void SetRewardGrade(int grade)
    {
        _rewardGrade = grade;
        // The grade is kept in preferences so that GetBoxSpriteName, GetBattleMenuBoxPosition and
        // PlayOpeningSE can read it; RemoveObject writes 0 back here.
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE, grade);
    }

    /// <summary>
    /// Sets the reward string.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetRewardString(string text)
    {
        _rewardMessage = text;
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING, text);
    }

    /// <summary>
    /// Resultwinner Reward.
    /// </summary>
    public IEnumerator ResultWinnerReward()
    {
        // In the panel's NguiObjs, sprites[0] is the background, sprites[1] the window, sprites[2]
        // the box and labels[0] the message; _rewardObject keeps the panel for HideRewardObject
        // and RemoveObject.
        GameObject obj    = Instantiate(Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel")) as GameObject;
        obj.transform.parent = UIManager.GetInstance().UIManagerRoot.transform;
        obj.transform.localScale = Vector3.one;
        _rewardObject     = obj;
        NguiObjs rewardObjs = _rewardObject.GetComponent<NguiObjs>();
        UISprite bg         = rewardObjs.sprites[0];
        UISprite window     = rewardObjs.sprites[1];
        UISprite box        = rewardObjs.sprites[2];
        UIManager.GetInstance().AttachAtlas(box.gameObject);
        UILabel label   = rewardObjs.labels[0];
        // The message is read through the RankWinnerReward held by GameMgr, not through this
        // instance's field.
        label.text      = GameMgr.GetIns()._rankWinnerReward.RewardString;
        UIPanel panel   = _rewardObject.GetComponent<UIPanel>();

        // The panel stays invisible while the effect loads; it is set back to 1 only after the
        // children are zeroed, so the fades start from nothing.
        panel.alpha     = 0;
        box.spriteName  = GetBoxSpriteName();

        // Uses the field, not the stored grade: grade 3 gives "cmn_arena_treasure_3".
        string loadEffectName   = "cmn_arena_treasure_" + _rewardGrade.ToString();
        List<string> loadList   = new List<string>();

        loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D));
        // The load runs on the first MonoBehaviour found on this object's parent, so a parent with
        // such a component is required.
        MonoBehaviour mono      = this.transform.parent.gameObject.GetComponent<MonoBehaviour>();

        yield return mono.StartCoroutine(
            Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList)
        );

        // Recorded so RemoveObject can release the effect, together with the paths
        // SetUIParticleShader returns below.
        _assetPathList.AddRange(loadList);

        GameObject treasureEffectObject = Instantiate<GameObject>(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
        // The effect is placed under the panel now, but is positioned, scaled and activated only
        // when the box opens.
        treasureEffectObject.transform.parent = obj.transform;
        _assetPathList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(treasureEffectObject));

        bg.alpha    = 0;
        box.alpha   = 0;
        label.alpha = 0;
        panel.alpha = 1;
        TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);
        TweenAlpha.Begin(label.gameObject, 0.5f, 1);
        TweenAlpha.Begin(box.gameObject, 0.5f, 1);

        // Starting poses: the label slides from x=100 to 20, the window opens from 1% height to
        // full height, and the box starts at (180,0) and rises to y=20.
        label.transform.localPosition   = new Vector3(100, 0, 0);
        window.transform.localScale     = new Vector3(1, 0.01f, 1);
        box.transform.localPosition     = new Vector3(180, 0, 0);
        iTween.MoveTo(label.gameObject,     iTween.Hash("x", 20f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ScaleTo(window.gameObject,   iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.MoveTo(box.gameObject,       iTween.Hash("y", 20f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        // Gives the 0.5 s tweens time to finish, plus a short pause.
        yield return new WaitForSeconds(0.8f);

        TweenAlpha.Begin(label.gameObject, 0.5f, 0);
        // The label fades while the box slides to x=0 over 0.7 s with the opening sound; the 1.0 s
        // wait covers that move.
        iTween.MoveTo(box.gameObject, iTween.Hash("x", 0f, "time", 0.7f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);
        yield return new WaitForSeconds(1.0f);

        // The effect takes the box's final position and replaces it; its scale is 320 × 1.75 =
        // 560.
        treasureEffectObject.transform.localPosition    = box.transform.localPosition;
        treasureEffectObject.transform.localScale       = Vector3.one * 320 * 1.75f;
        treasureEffectObject.SetActive(true);
        box.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gets the name of the box sprite.
    /// </summary>
    /// <returns>The box sprite name.</returns>
    public string GetBoxSpriteName()
    {
        // The stored grade is shifted down by one and padded to two digits: grade 1 gives
        // "box_2pick_00_close", and grade 6 gives "box_2pick_05_close".
        int grade = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE) - 1;

        return string.Format(ITEM_BOX_FILE_NAME, grade.ToString("00"));
    }

    /// <summary>
    /// Hides the reward object.
    /// </summary>
    /// <returns>The reward object.</returns>
    public IEnumerator HideRewardObject()
    {
        // Needs ResultWinnerReward to have set _rewardObject. Only the background and window fade,
        // over 0.3 s, before the whole panel is hidden.
        NguiObjs rewardObjs = _rewardObject.GetComponent<NguiObjs>();
        UISprite bg         = rewardObjs.sprites[0];
        UISprite window     = rewardObjs.sprites[1];
        TweenAlpha.Begin(bg.gameObject, 0.3f, 0);
        TweenAlpha.Begin(window.gameObject, 0.3f, 0);
        yield return new WaitForSeconds(0.3f);

        _rewardObject.SetActive(false);
    }

    /// <summary>
    /// Removes the object.
    /// </summary>
    public void RemoveObject()
    {
        // Can be called before any panel exists; the panel is hidden, not destroyed.
        if (_rewardObject != null)
        {
            _rewardObject.SetActive(false);
        }

        // エフェクトとか読み込んでるやつ。
        if (_assetPathList.Count > 0)
        {
            // Cleared after release, so a second call does not release the same paths again.
            Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
            _assetPathList.Clear();
        }
        SetRewardGrade(0);
    }

    /// <summary>
    /// Gets the color of the grade.
    /// </summary>
    /// <returns>The grade color.</returns>
    public Color GetGradeColor()
    {
        // Uses the field; grade 6 and any value outside 1–6, including 0 after RemoveObject, give
        // white.
        switch (_rewardGrade)
        {
        case 1 : /* ブ */       return new Color(0.5f, 1.00f, 0.75f);
        case 2 : /* ロ */       return new Color(1.0f, 0.85f, 0.25f);
        case 3 : /* ン */       return new Color(1.0f, 0.50f, 0.20f);
        case 4 : /* ズ */       return new Color(1.0f, 0.25f, 0.25f);
        case 5 : /* シ */       return new Color(0.75f, 0.35f, 1.0f);
        case 6 : /* ゴ */       return Color.white;
        default:                return Color.white;
        }
    }

    /// <summary>
    /// バトルメニュー上のアイコンの、Y座標を返す
    /// </summary>
    /// <returns>The battle menu box position.</returns>
    public Vector3 GetBattleMenuBoxPosition()
    {
        // Uses the stored grade. Grades 3 and 4 share one offset, and every other value falls back
        // to the grade 6 height.
        int grade = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);

        switch(grade)
        {
        case 1 : /* ブ */       return Vector3.up *  4.30f;
        case 2 : /* ロ */       return Vector3.up *  6.80f;
        case 3 : /* ン */
        case 4 : /* ズ */       return Vector3.up * 10.90f;
        case 5 : /* シ */       return Vector3.up * 11.90f;
        case 6 : /* ゴ */       return Vector3.up * 27.14f;
        default:                return Vector3.up * 27.14f;
        }
    }

    /// <summary>
    /// Plaies the opening se.
    /// </summary>
    public void PlayOpeningSE()
    {
        // Only a stored grade of 6 plays the big-box sound; every other value, including 0, plays
        // the small one.
        int grade = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);
        if (grade == 6) // ゴ
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SE_SYS_WIN_REWARD_BOX_BIG);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SE_SYS_WIN_REWARD_BOX_SMALL);
        }
    }
}
}
