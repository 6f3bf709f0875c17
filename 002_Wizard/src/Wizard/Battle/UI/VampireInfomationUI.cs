/*
 * Builds and updates the vampire class info panel. LoadResources queues the base resources and
 * then an instant step that creates the panel prefab, hooks press and release to the alert, caches
 * two labels and a chain sprite, and hides the panel. SetUpEvent subscribes UpdateRevengeCount to
 * the class's OnBerserkCheck, so the panel refreshes whenever that check fires. The panel shows
 * how far ekc.Class.Life is above 10, along with the chain, until life falls to 10 or force
 * berserk is on. ShowInfomation, HideInfomation and Recovery use _infomationUI without a null
 * check, so they need the load step to have run first.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
    public class VampireInfomationUI : ClassInfomationUIBase
    {
        private int _classLife;
        private Wizard.Battle.View.BattlePlayerViewBase _SelfBattlePlayerView;
        private UILabel _label1, _label2;
        private GameObject _chainSprite;

        public VampireInfomationUI(BattlePlayerBase player, Wizard.Battle.View.BattlePlayerViewBase battlePlayerView) : base(player)
        {
            _SelfBattlePlayerView = battlePlayerView;
        }

        public override void ShowInfomation()
        {
            base.ShowInfomation();
            _infomationUI.SetActive(true);
            // It passes false, so showing the panel refreshes the labels but never plays the
            // force-berserk effect.
            UpdateRevengeCount(false);
        }

        public override void HideInfomation()
        {
            base.HideInfomation();
            _infomationUI.SetActive(false);
        }

        protected override void ShowAlert()
        {
            // Pressing does nothing while the player's view is not touchable.
            if (!_SelfBattlePlayerView.IsTouchable())
            {
                return;
            }

            // With life 11 and ForceBerserkCount 0, the alert is Battle_0457; with life 10, or any
            // positive count, it is Battle_0458.
            if (ekc.Class.Life > 10 && ekc.Class.SkillApplyInformation.ForceBerserkCount <= 0)
            {
                AlertReset("Battle_0457");
            }
            else
            {
                AlertReset("Battle_0458");
            }
        }

        protected override void HideAlert()
        {
            // Release can arrive while _alertObject is still unset, hence the null check.
            if (_alertObject != null)
            {
                _alertObject.SetActive(false);
            }
        }

        //リソースを生成し、自身に紐づける
        public override VfxBase LoadResources(Transform parent, bool isPlayer)
        {
            // The sequential player runs the base loading before the panel step registered below.
            var vfxList = SequentialVfxPlayer.Create();
            vfxList.Register(base.LoadResources(parent, isPlayer));

            //個別UIのロードと表示
            vfxList.Register(InstantVfx.Create(() =>
            {
                // The prefab is loaded under the same path before Get fetches it.
                GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomation_6");
                _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomation_6"));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
                // Press shows the alert and release hides it, so the alert stays up only while the
                // panel is held down.
                _infomationUI.GetComponent<WizardUIButton>().onPress.Add(new EventDelegate(ShowAlert));
                _infomationUI.GetComponent<WizardUIButton>().onRelease.Add(new EventDelegate(HideAlert));

                var label1 = _infomationUI.transform.FindChild("Label_1").gameObject;
                _label1 = label1.GetComponent<UILabel>();
                _label1.text = Data.SystemText.Get("Battle_0440");

                var label2 = _infomationUI.transform.FindChild("Label_2").gameObject;
                _label2 = label2.GetComponent<UILabel>();

                _chainSprite = _infomationUI.transform.FindChild("ChainSprite").gameObject;

                var list = new System.Collections.Generic.List<GameObject>();
                list.Add(_infomationUI);
                // Attaches UI atlases to the new panel's hierarchy.
                UIManager.GetInstance().AttachAtlas(list);

                // The panel stays hidden until ShowInfomation turns it on.
                _infomationUI.SetActive(false);
            }));

            return vfxList;
        }

        public override void SetUpEvent(BattlePlayerBase player)
        {
            base.SetUpEvent(player);

            // This cast throws InvalidCastException if the player's Class is not a
            // ClassBattleCardBase.
            var vampirePlayer = (ClassBattleCardBase)player.Class;
            vampirePlayer.OnBerserkCheck += (isNowForceVerserk) =>
            {
                // The vfx returned here becomes the handler's result, so the caller can play the
                // force-berserk effect.
                return UpdateRevengeCount(isNowForceVerserk);
            };
        }

        public override void Recovery()
        {
            base.Recovery();
            _infomationUI.SetActive(false);
            _infomationUI.SetActive(true);
        }

        private VfxBase UpdateRevengeCount(bool isNowForceVerserk)
        {
            // A NullVfx is returned when there is nothing to play, including before the panel
            // exists.
            VfxBase Vfx = NullVfx.GetInstance();
            if (_infomationUI != null)
            {
                // The effect needs both the class to be in force berserk and the caller to report
                // it happening right now.
                if (ekc.Class.IsForceBerserk && isNowForceVerserk)
                {
                    Vfx = new LoadAndPlayEffectVfx("stt_act_forceberserk_1", "se_stt_act_forceberserk_1", _infomationUI.gameObject.transform, 0);
                }

                if (ekc.Class.Life > 10 && !ekc.Class.IsForceBerserk)
                {
                    _label1.text = Data.SystemText.Get("Battle_0440");
                    _label1.gameObject.SetActive(true);
                    // With life 15 the counter reads 5, meaning the remaining life above the
                    // threshold of 10.
                    _label2.text = (ekc.Class.Life - 10).ToString();
                    _label2.gameObject.SetActive(true);
                    _chainSprite.SetActive(true);
                }
                else if (ekc.Class.Life <= 10 || ekc.Class.IsForceBerserk)
                {
                    _label2.gameObject.SetActive(false);
                    _chainSprite.SetActive(false);
                }
            }

            return Vfx;
        }
    }
}
