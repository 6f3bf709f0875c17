/*
 * Fills the confirmation panel shown before paying for a two-pick entry in crystals, rupies or
 * tickets. Each public setter shows the confirm and held sprites for its own currency and hides
 * the other four. It then computes the amount left after paying, builds currency-specific texts
 * from system text templates and hands them to SetLabelText. Calling a different setter later
 * switches the sprites and overwrites every label.
 */
using UnityEngine;

namespace Wizard
{
    public class TwoPickBuyDialog : MonoBehaviour
    {
        /// <summary>
        /// The six sprites come in confirm and held pairs per currency; each setter activates
        /// exactly one pair.
        /// </summary>
        [SerializeField]
        private UISprite m_SpriteConfirmClystal;		//!< クリスタルの確認スプライト
        [SerializeField]
        private UISprite m_SpriteHaveClystal;			//!< クリスタルの所持スプライト
        [SerializeField]
        private UISprite m_SpriteConfirmRupy;			//!< ルピーの確認スプライト
        [SerializeField]
        private UISprite m_SpriteHaveRupy;				//!< ルピーの所持スプライト
        [SerializeField]
        private UISprite m_SpriteConfirmTicket;			//!< チケットの確認スプライト
        [SerializeField]
        private UISprite m_SpriteHaveTicket;			//!< チケットの所持スプライト

        /// <summary>
        /// These labels are shared by all three currencies and rewritten on every setter call.
        /// </summary>
        [SerializeField]
        private UILabel m_LabelUseItemCnt;				//!< 使用するアイテムの数
        [SerializeField]
        private UILabel m_LabelBuyPack;					//!< 何パック購入するか
        [SerializeField]
        private UILabel m_LabelItemName;				//!< 購入するアイテムの名前
        [SerializeField]
        private UILabel m_LabelBeforeItemCnt;			//!< 購入前の所持アイテム数
        [SerializeField]
        private UILabel m_LabelAfterItemCnt;			//!< 購入後の所持アイテム数

        /// <summary>
        /// クリスタルの確認ダイアログをセットする
        /// </summary>
        /// <param name="useItemNum"> 使用アイテム数</param>
        /// <param name="haveItemCnt"> 所持アイテム数</param>
        public void SetClystalConfirmDialog(int useItemNum, int haveItemCnt)
        {
            this.m_SpriteConfirmClystal.gameObject.SetActive(true);
            this.m_SpriteHaveClystal.gameObject.SetActive(true);
            this.m_SpriteConfirmRupy.gameObject.SetActive(false);
            this.m_SpriteHaveRupy.gameObject.SetActive(false);
            this.m_SpriteConfirmTicket.gameObject.SetActive(false);
            this.m_SpriteHaveTicket.gameObject.SetActive(false);

            // Remaining amount after paying, e.g. 1200 held and 150 used gives 1050; if the cost
            // exceeds the holding the value goes negative, and nothing here clamps it.
            int afterItemNum = haveItemCnt - useItemNum;

            // Each currency uses its own pair of templates for the used amount and the remaining
            // amount, with the number as the only argument.
            string useItemNumText = Data.SystemText.Get("Shop_0091", new string[] { useItemNum.ToString() });
            string afterItemNumText = Data.SystemText.Get("Shop_0055", new string[] { afterItemNum.ToString() });
            this.SetLabelText(Data.SystemText.Get("Common_0201"), useItemNumText, afterItemNumText, haveItemCnt);
        }

        /// <summary>
        /// チケットの確認ダイアログをセットする
        /// </summary>
        /// <param name="useItemNum"> 使用アイテム数</param>
        /// <param name="haveItemCnt"> 所持アイテム数</param>
        public void SetTicketConfirmDialog(int useItemNum, int haveItemCnt)
        {
            this.m_SpriteConfirmClystal.gameObject.SetActive(false);
            this.m_SpriteHaveClystal.gameObject.SetActive(false);
            this.m_SpriteConfirmRupy.gameObject.SetActive(false);
            this.m_SpriteHaveRupy.gameObject.SetActive(false);
            this.m_SpriteConfirmTicket.gameObject.SetActive(true);
            this.m_SpriteHaveTicket.gameObject.SetActive(true);

            int afterItemNum = haveItemCnt - useItemNum;

            // Ticket wording uses different templates, but the calculation matches the crystal
            // path.
            string useItemNumText = Data.SystemText.Get("Shop_0042", new string[] { useItemNum.ToString() });
            string afterItemNumText = Data.SystemText.Get("Shop_0054", new string[] { afterItemNum.ToString() });
            this.SetLabelText(Data.SystemText.Get("Common_0114"), useItemNumText, afterItemNumText, haveItemCnt);
        }

        /// <summary>
        /// ルピーの確認ダイアログをセットする
        /// </summary>
        /// <param name="useItemNum"> 使用アイテム数</param>
        /// <param name="haveItemCnt"> 所持アイテム数</param>
        public void SetRupyConfirmDialog(int useItemNum, int haveItemCnt)
        {
            this.m_SpriteConfirmClystal.gameObject.SetActive(false);
            this.m_SpriteHaveClystal.gameObject.SetActive(false);
            this.m_SpriteConfirmRupy.gameObject.SetActive(true);
            this.m_SpriteHaveRupy.gameObject.SetActive(true);
            this.m_SpriteConfirmTicket.gameObject.SetActive(false);
            this.m_SpriteHaveTicket.gameObject.SetActive(false);

            int afterItemNum = haveItemCnt - useItemNum;

            // Same computation again, with the rupy templates and the rupy item name.
            string useItemNumText = Data.SystemText.Get("Shop_0090", new string[] { useItemNum.ToString() });
            string afterItemNumText = Data.SystemText.Get("Shop_0056", new string[] { afterItemNum.ToString() });
            this.SetLabelText(Data.SystemText.Get("Common_0115"), useItemNumText, afterItemNumText, haveItemCnt);
        }

        /// <summary>
        /// 各Labelにテキストを挿入する
        /// </summary>
        /// <param name="itemName"> アイテム名</param>
        /// <param name="useItemNumText"> 使用アイテム数表示テキスト</param>
        /// <param name="afterItemNum"> 購入後のアイテム数</param>
        /// <param name="haveItemCnt"> 所持アイテム数</param>
        private void SetLabelText(string itemName, string useItemNumText, string afterItemNum, int haveItemCnt)
        {
            // The held amount is written as a bare number while the used and remaining amounts
            // arrive already formatted, and the pack label gets the same text for every currency.
            SystemText systemText = Wizard.Data.SystemText;
            this.m_LabelUseItemCnt.text = useItemNumText;
            this.m_LabelBuyPack.text = systemText.Get("Arena_0042");
            this.m_LabelItemName.text = itemName;
            this.m_LabelBeforeItemCnt.text = haveItemCnt.ToString();
            this.m_LabelAfterItemCnt.text = afterItemNum;
        }
    }
}
