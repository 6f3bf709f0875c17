/*
 * Shows a press-and-hold bishop button; while it is held, small panels appear on chant-field cards
 * describing the normal tokens each card can summon. LoadResources queues the base class load,
 * then builds the button and wires its press to ShowInfo and ShowAlert and its release to HideInfo
 * and HideAlert. SetUpEvent must run before any press, because it supplies the player whose hand
 * and in-play cards those handlers read. Panels are created once per card and token index, then
 * later only shown, placed and hidden.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.Battle.UI
{
  // /// <summary>
  // /// ビショップの召喚，詠唱の情報を取得するUIを表示するクラス
  // /// </summary>
  public class BishopInfomationUI : ClassInfomationUIBase
  {
    #region Fields
    /// <summary>
    /// Set only by SetUpEvent; the press and release handlers dereference it.
    /// </summary>
    BattlePlayerBase _player;
    BattlePlayerViewBase _SelfBattlePlayerView;
    UILabel _summonName;//カード名
    UILabel _cost;//コスト
    UILabel _attack;//攻撃力
    UILabel _life;//体力
    UITexture _summonTexture;//カードイラスト
    /// <summary>
    /// Base local y for summon panels on a hand card; in-play cards use INPLAYCARD_YPOSITION, and
    /// each further token adds 17.
    /// </summary>
    readonly float HANDCARD_YPOSITION = 40f;
    readonly float INPLAYCARD_YPOSITION = 15f;
    #endregion

    #region public methods
    // /// <summary>
    // /// BishopInfomationUIクラスのインスタンスを生成
    // /// </summary>
    // /// <param name="battlePlayerBase">BishopInfomationUIクラスを生成するクラスが所属しているプレイヤー</param>
    public BishopInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase) {
      _SelfBattlePlayerView = battlePlayerView;
    }
    // /// <summary>
    // /// ビショップの召喚，詠唱の情報を取得するボタンUIを表示
    // /// </summary>
    public override void ShowInfomation()
    {
      base.ShowInfomation();
      _infomationUI.SetActive(true);
    }
    // /// <summary>
    // /// ビショップの召喚，詠唱の情報を取得するボタンUIを非表示
    // /// </summary>
    public override void HideInfomation()
    {
      base.HideInfomation();
      _infomationUI.SetActive(false);
    }

    protected override void ShowAlert()
    {
      // Gathers the same cards ShowInfo would use; when the view accepts touches but no card
      // qualifies, the alert is reset with a system text key instead.
      var handSummonObject = this.SelectSummonChantField(_player.HandCardList);
      var inPlayPlayerObject = this.SelectSummonChantField(_player.InPlayCards);
      var chantMinions = inPlayPlayerObject.ToList();

      // Hand cards are added only when _player.IsPlayer is true; in-play cards are always
      // considered.
      if (_player.IsPlayer)
        chantMinions.AddRange(handSummonObject.ToList());

      if (_SelfBattlePlayerView.IsTouchable() && chantMinions.Count <= 0)
      {
        AlertReset("Battle_0460");
      }
    }

    protected override void HideAlert()
    {
      // The null check lets a release pass quietly when no alert object is present.
      if (_alertObject != null)
      {
        _alertObject.SetActive(false);
      }
    }
    // /// <summary>
    // /// ビショップのUIを読み込む
    // /// </summary>
    // /// <param name="parent">ビショップのUIを読み込む親オブジェクト</param>
    // /// <param name="isPlayer">ビショップのUIを読み込むクラスのオブジェクトがプレイヤーのものであるか</param>
    // /// <returns></returns>
    public override VfxBase LoadResources(Transform parent, bool isPlayer)
    {
      // Steps run in order, so the base class resources are loaded before the bishop button is
      // built.
      var _vfx = SequentialVfxPlayer.Create();

      // ビショップのUIの読み込み
      _vfx.Register(base.LoadResources(parent, isPlayer));

      _vfx.Register(Wizard.Battle.View.Vfx.InstantVfx.Create((() =>
      {
        GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomation_7");
        _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomation_7"));
        _infomationUI.transform.parent = parent;
        _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
        _infomationUI.transform.FindChild("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0441");
        // Handlers run in the order added: a press runs ShowInfo then ShowAlert, and a release
        // runs HideInfo then HideAlert.
        _infomationUI.GetComponent<WizardUIButton>().onPress.Add(new EventDelegate(ShowInfo));
        _infomationUI.GetComponent<WizardUIButton>().onPress.Add(new EventDelegate(ShowAlert));
        _infomationUI.GetComponent<WizardUIButton>().onRelease.Add(new EventDelegate(HideInfo));
        _infomationUI.GetComponent<WizardUIButton>().onRelease.Add(new EventDelegate(HideAlert));

        // Loaded here so ShowInfo can Get the panel prefab later without loading it.
        GameMgr.PrefabMgrIns().Load("UI/Battle/BishopSummonInfomation");
        BoxCollider collider = _infomationUI.GetComponent<BoxCollider>();
        UISprite buttonSprite = _infomationUI.GetComponent<UISprite>();
        // Sizes the touch collider to the sprite's current x and y, 500 deep, centred on the
        // button.
        collider.size = new Vector3(buttonSprite.localSize.x, buttonSprite.localSize.y, 500);
        collider.center = new Vector3(0, 0, 0);
        
        List<GameObject> animObjectList = new List<GameObject>();
        animObjectList.Add(_infomationUI);
        UIManager.GetInstance().AttachAtlas(animObjectList);
        
        _infomationUI.SetActive(false);
      })));

      return _vfx;
    }
    // /// <summary>
    // /// ビショップのUIが表示/非表示時に召喚と詠唱の情報を表示するためのイベントを登録
    // /// </summary>
    // /// <param name="player">ビショップのUIを読み込むクラスのオブジェクトが所属しているプレイヤー</param>
    public override void SetUpEvent(BattlePlayerBase player)
    {
      base.SetUpEvent(player);
      _player = player;
    }
    // /// <summary>
    // /// クラス情報UIを非表示後表示状態にする
    // /// </summary>
    public override void Recovery()
    {
      base.Recovery();
      // Turning the object off and on makes Unity run the disable and enable callbacks of the
      // button and its children again.
      _infomationUI.SetActive(false);
      _infomationUI.SetActive(true);
    }
    #endregion

    #region private methods
    void ShowInfo()
    {
      // Does nothing unless the player's view is touchable, so a press while input is locked shows
      // no panels.
      if(_SelfBattlePlayerView.IsTouchable())
      {
        var handSummonObject = this.SelectSummonChantField(_player.HandCardList);
        var inPlayPlayerObject = this.SelectSummonChantField(_player.InPlayCards);
        var chantMinions = inPlayPlayerObject.ToList();
        
        if (_player.IsPlayer)
          chantMinions.AddRange(handSummonObject.ToList());

        var animObjectList = new List<GameObject>();
        for (int i = 0; i < chantMinions.Count; i++)
        {
          // j indexes the card's NORMAL summon tokens, and the child name carries j, so each token
          // slot keeps a single panel.
          for (int j = 0; j < GetSummonCard(chantMinions[i]).Count(); j++)
          {
            if (!chantMinions[i].BattleCardView.HasChild("BishopSummonInfomation_" + j))
            {
              var animator = UnityEngine.Object.Instantiate(GameMgr.PrefabMgrIns().Get("UI/Battle/BishopSummonInfomation"));
              animObjectList.Add(animator);
              chantMinions[i].BattleCardView.AttachChild("BishopSummonInfomation_" + j, animator, false);
              var summonId = GetSummonCard(chantMinions[i])[j].ToString();
              animator.transform.FindChild("Infomation/Cost").FindChild("Label").gameObject.GetComponent<UILabel>().text = CardMaster.GetInstance().GetCardParameterFromId(int.Parse(summonId)).Cost.ToString();
              animator.transform.FindChild("Infomation/Attack").FindChild("Label").gameObject.GetComponent<UILabel>().text = CardMaster.GetInstance().GetCardParameterFromId(int.Parse(summonId)).Atk.ToString();
              animator.transform.FindChild("Infomation/Life").FindChild("Label").gameObject.GetComponent<UILabel>().text = CardMaster.GetInstance().GetCardParameterFromId(int.Parse(summonId)).Life.ToString();
              animator.transform.FindChild("Infomation/CardName").gameObject.GetComponent<UILabel>().text = CardMaster.GetInstance().GetCardParameterFromId(int.Parse(summonId)).CardName;
              // Sorting order follows the card's list position when the panel is created and is
              // not updated on later presses.
              animator.GetComponent<UIPanel>().sortingOrder = i + 1;
            }
            chantMinions[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).SetActive(true);
            chantMinions[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).transform.localEulerAngles = Vector3.zero;
            // Example: for an in-hand card's second token (j = 1), x = -4 and y = 17 + 40 = 57; in
            // play the same token gets x = 5 and y = 32.
            chantMinions[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).transform.localPosition = new Vector3(chantMinions[i].IsInHand ? -4f : 5f, 17 * j + (chantMinions[i].IsInHand ? HANDCARD_YPOSITION : INPLAYCARD_YPOSITION), -0.1f);
            chantMinions[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
          }
        }
        UIManager.GetInstance().AttachAtlas(animObjectList);
      }
    }

    /// <summary>
    /// Unlike ShowInfo, this always includes hand cards and ignores touchability, so panels are
    /// hidden even if the state changed while the button was held.
    /// </summary>
    void HideInfo()
    {
      var handSummonObject = this.SelectSummonChantField(_player.HandCardList);
      var inPlayPlayerObject = this.SelectSummonChantField(_player.InPlayCards);
      var chantMinions = inPlayPlayerObject.ToList();
      chantMinions.AddRange(handSummonObject.ToList());

      for (int i = 0; i < chantMinions.Count; i++)
      {
        for(int j = 0; j < GetSummonCard(chantMinions[i]).Count(); j++)
        {
          var obj = chantMinions[i].BattleCardView.GetChild("BishopSummonInfomation_" + j);
          // A card may have no panel yet, for example when the press happened while the view was
          // not touchable.
          if (obj != null)
          {
            obj.SetActive(false);
          }
        }
      }
    }

    IEnumerable<BattleCardBase> SelectSummonChantField(IEnumerable<BattleCardBase> cardList)
    {
      // GetSummonCard returns an array, so a chant-field card whose tokens are all non-NORMAL
      // still passes here and gets no panels, because the loops run zero times.
      return cardList.Where(s => s.IsChantField && GetSummonCard(s) != null);
    }

    int[] GetSummonCard(BattleCardBase ownerCard)
    {
      // Keeps token ids whose master parameters have CharType NORMAL, in SummonTokenId order; a
      // token's position in this array is the panel index j.
      return ownerCard.BaseParameter.SummonTokenId.Where(s => CardMaster.GetInstance().GetCardParameterFromId(s).CharType == CardBasePrm.CharaType.NORMAL).ToArray();
    }
    #endregion
  }
}
