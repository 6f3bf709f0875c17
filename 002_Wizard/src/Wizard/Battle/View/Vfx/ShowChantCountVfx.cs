/*
 * Manages the chant count label on field cards. ShowChantCountVfx creates the label from a prefab
 * the first time it is needed, and after that only updates the text and shows the label.
 * ChangeChantCountVfx does the same, then plays a chant effect with its sound. RemoveChantCountVfx
 * hides the label without destroying it, so a later show can reuse it. Negative counts display as
 * 0, and non-field views get no label steps.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ShowChantCountVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Prefab loaded and fetched through the prefab manager to build the label.
        /// </summary>
        private static readonly string ICON_PREFAB_PATH = "UI/Battle/ChantCountLabel";

        public ShowChantCountVfx(BattleCardBase card, int count, IBattleResourceMgr resourceMgr)
        {
            // For example, a count of -1 is displayed as 0.
            if (count < 0)
            {
                count = 0;
            }

            /**
             * フィールドのカードビューでなければ何もしない
             */
            FieldBattleCardView fieldView = card.BattleCardView as FieldBattleCardView;
            if (fieldView == null)
            {
                return;
            }
            // This check runs at construction. The step below checks again at play time, because
            // another effect may have created the icon in between.
            if (fieldView.ChantCountIcon == null)
            {
                /** 念のためロードしておく */
                Register(InstantVfx.Create(() => GameMgr.PrefabMgrIns().Load(ICON_PREFAB_PATH)));

                /** 詠唱カウントアイコン生成 */
                Register(InstantVfx.Create(() =>
                {
                    if (fieldView.ChantCountIcon == null)
                    {
                        CardTemplate cardtempaltePrefab = card.BattleCardView.GameObject.GetComponent<CardTemplate>();
                        // The new instance is immediately re-parented below under the card
                        // template's wrap object, so it follows the card.
                        GameObject currentIcon = NGUITools.AddChild(fieldView.ChantCountIcon, GameMgr.PrefabMgrIns().Get(ICON_PREFAB_PATH));
                        currentIcon.SetActive(true);
                        currentIcon.transform.parent = cardtempaltePrefab.CardWrapObjTemp.transform;
                        // Fixed offset on the card's wrap object; the text is read from and
                        // written to the label on the icon's first child.
                        currentIcon.transform.localPosition = new Vector3(21.5f, -20f, -0.1f);
                        currentIcon.transform.localScale = new Vector3(1, 1, 1);
                        currentIcon.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        currentIcon.transform.GetChild(0).GetComponent<UILabel>().text = count.ToString();
                        // Once stored, later shows take the branches that only update the text.
                        fieldView.ChantCountIcon = currentIcon;
                    }
                    else
                    {
                        GameObject currentIcon = fieldView.ChantCountIcon;
                        currentIcon.transform.GetChild(0).GetComponent<UILabel>().text = count.ToString();
                        currentIcon.SetActive(true);
                    }
                }));
            }
            else
            {
                /** 数値を変更するだけ */
                Register(InstantVfx.Create(() =>
                {
                    GameObject currentIcon = fieldView.ChantCountIcon;
                    currentIcon.transform.GetChild(0).GetComponent<UILabel>().text = count.ToString();
                    currentIcon.SetActive(true);
                }));
            }
        }
    }

    public class ChangeChantCountVfx : ShowChantCountVfx
    {
        /// <summary>
        /// The base constructor registers the label steps first, so the effect plays after the
        /// count updates. For a non-field view the base adds nothing, but the effect is still
        /// registered and plays.
        /// </summary>
        public ChangeChantCountVfx(BattleCardBase card, int count, IBattleResourceMgr resourceMgr) : base(card, count, resourceMgr)
        {
            Register(new LoadAndPlayEffectVfx("stt_act_chant_1", "se_stt_act_chant_1", card.BattleCardView.Transform, 0f));
        }
    }

    public class RemoveChantCountVfx : VfxBase
    {
        /// <summary>
        /// Holds null when the given view is not a field view.
        /// </summary>
        public FieldBattleCardView m_fieldView;

        public RemoveChantCountVfx(BattleCardView cardView)
        {
            m_fieldView = cardView as FieldBattleCardView;
        }

        public override void Play()
        {
            // Nothing is hidden for a non-field view or an icon that was never created; either
            // way, the effect ends at once.
            if (m_fieldView==null)
            {
                IsEnd = true;
                return;
            }
            if (m_fieldView.ChantCountIcon == null)
            {
                IsEnd = true;
                return;
            }

            // The icon is hidden rather than destroyed, so a later ShowChantCountVfx reuses it.
            m_fieldView.ChantCountIcon.SetActive(false);

            IsEnd = true;
        }
    }
}
