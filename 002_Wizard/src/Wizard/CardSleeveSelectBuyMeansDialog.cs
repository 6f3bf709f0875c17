/*
 * Shows a card sleeve product's rewards in a dialog and lets the player choose to buy it with
 * crystals, with rupies, or neither when it is free. Start fills in the fixed captions, and Init
 * must then be given the product, the hosting dialog and a purchase callback. Init lays out the
 * reward grid and picks which buy buttons appear and where, based on which costs the sale carries.
 * A press on either button passes the stored product and its SalesType to the callback, then
 * closes the dialog.
 */
using System;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using UnityEngine;

namespace Wizard
{
    public class CardSleeveSelectBuyMeansDialog : CardSleeveRewardBase
    {
        [SerializeField]
        private UIGrid _textureGrid;
        [SerializeField]
        private UILabel _labelDescription;
        [SerializeField]
        private UIButton m_buttonRupy;
        [SerializeField]
        private UIButton m_buttonCrystal;

        [SerializeField]
        private GameObject _objectUnderLine;
        [SerializeField]
        private UILabel m_labelRupyHaveNum;
        [SerializeField]
        private UILabel m_labelCrystalHaveNum;
        [SerializeField]
        private UILabel m_labelRupyCostNum;
        [SerializeField]
        private UILabel m_labelCrystalCostNum;
        [SerializeField]
        private UILabel m_labelRupyHaveName;
        [SerializeField]
        private UILabel m_labelCrystalHaveName;
        [SerializeField]
        private UILabel m_labelRupyCostName;
        [SerializeField]
        private UILabel m_labelCrystalCostName;
        [SerializeField]
        private UILabel m_labelRupyBtnBuy;
        [SerializeField]
        private UILabel m_labelCrystalBtnBuy;

        private SleeveProductInfo m_productInfo;
        private DialogBase m_dialog;
        /// <summary>
        /// Null until Init runs, so Init must come before either button handler can be pressed.
        /// </summary>
        private Action<SleeveProductInfo, ShopCommonUtility.SalesType> m_OnPushBuyBtnCallBack;


        /// <summary>
        /// Every layout uses the same y of -230: one button sits at x 0, and two buttons sit at x
        /// -140 (rupy) and x 140 (crystal).
        /// </summary>
        private static readonly Vector3 BUY_OBJECTS_CENTER_POS = new Vector3(0f, -230f);
        private static readonly Vector3 BUY_OBJECTS_LEFT_POS = new Vector3(-140f, -230f);
        private static readonly Vector3 BUY_OBJECTS_RIGHT_POS = new Vector3(140f, -230f);

        /// <summary>
        /// Sets only the captions that do not depend on the product, so this does not need Init to
        /// have run first.
        /// </summary>
        void Start()
        {
            var ST = Data.SystemText;
            m_labelCrystalHaveName.text = ST.Get("Shop_0064");
            m_labelRupyHaveName.text = ST.Get("Shop_0065");
            m_labelCrystalCostName.text = ST.Get("Shop_0061");
            m_labelRupyCostName.text = ST.Get("Shop_0062");
            m_labelCrystalBtnBuy.text = ST.Get("Shop_0098");
            m_labelRupyBtnBuy.text = ST.Get("Shop_0097");
        }


        public void Init(SleeveProductInfo productInfo,DialogBase dialog,Action<SleeveProductInfo,ShopCommonUtility.SalesType> onPushBuyBtnCallBack)
        {
            var ST = Data.SystemText;

            m_OnPushBuyBtnCallBack = onPushBuyBtnCallBack;
            m_productInfo = productInfo;
            m_dialog = dialog;

            // Line breaks are stripped from the product name so it fits inside the description
            // text; for example, "A\nB" becomes "AB".
            _labelDescription.text = ST.Get("Shop_0047", productInfo.saleInfo.name.Replace("\n", string.Empty));


            // The grid is repositioned after the reward items are added, so the new children get
            // laid out.
            SetRewardItems(productInfo.rewardInfoList,_textureGrid.gameObject);
            _textureGrid.Reposition();



            //----------------------------------------------------------------
            // 購入ボタン表示前処理
            //----------------------------------------------------------------
            // 無料
            if(productInfo.saleInfo.isFree)
            {
                // ボタン非表示
                m_buttonCrystal.gameObject.SetActive(false);
                // A free product shows no buy buttons and no underline, only an extra line of
                // text.
                m_buttonRupy.gameObject.SetActive(false);
                // テキストラベル追加
                _labelDescription.text += "\n" + ST.Get("Shop_0103");
                // 区切り線非表示
                _objectUnderLine.SetActive(false);
            }
            // 有料
            else
            {
                // 魔力
                if(productInfo.saleInfo.costCrystal != null)
                {
                    // ルビーと魔力の2つで販売
                    if(productInfo.saleInfo.costRupy != null)
                    {
                        // When both prices exist, both buttons are shown side by side and a
                        // further note is added to the description.
                        m_buttonCrystal.gameObject.SetActive(true);
                        m_buttonCrystal.gameObject.transform.localPosition = BUY_OBJECTS_RIGHT_POS;
                        _SetCrystalBuyObjects(productInfo);

                        m_buttonRupy.gameObject.SetActive(true);
                        m_buttonRupy.gameObject.transform.localPosition = BUY_OBJECTS_LEFT_POS;
                        _SetRupyBuyObjects(productInfo);

                        _labelDescription.text += "\n" + ST.Get("Shop_0107");
                    }
                    // 魔力のみで販売
                    else
                    {
                        // Crystal is the only price here, so its button is centred and the rupy
                        // button is hidden.
                        m_buttonCrystal.gameObject.SetActive(true);
                        m_buttonCrystal.gameObject.transform.localPosition = BUY_OBJECTS_CENTER_POS;
                        _SetCrystalBuyObjects(productInfo);

                        m_buttonRupy.gameObject.SetActive(false);
                    }
                }
                // ルビーのみで販売
                else
                {
                    // Reached whenever costCrystal is null, without checking costRupy, so
                    // _SetRupyBuyObjects must cope with a null rupy cost.
                    m_buttonRupy.gameObject.SetActive(true);
                    m_buttonRupy.gameObject.transform.localPosition = BUY_OBJECTS_CENTER_POS;
                    _SetRupyBuyObjects(productInfo);

                    m_buttonCrystal.gameObject.SetActive(false);
                }
            }
        }

        public void OnPushButtonCrystal()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // The callback runs before the dialog closes.
            m_OnPushBuyBtnCallBack(m_productInfo,ShopCommonUtility.SalesType.crystal);
            m_dialog.CloseWithoutSelect();
        }

        public void OnPushButtonRupy()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            m_OnPushBuyBtnCallBack(m_productInfo, ShopCommonUtility.SalesType.rupy);
            m_dialog.CloseWithoutSelect();
        }


        /// <summary>
        /// 魔力描画セット
        /// </summary>
        private void _SetCrystalBuyObjects(SleeveProductInfo productInfo)
        {
            // Unlike the rupy path, this does not change the button's isEnabled, so the crystal
            // button keeps whatever state it already had.
            m_labelCrystalHaveNum.text = PlayerStaticData.UserCrystalCount.ToString();
            m_labelCrystalCostNum.text = productInfo.saleInfo.costCrystal.ToString();
            ShopCommonUtility.SetButtonLabelStyle(m_buttonCrystal, m_labelCrystalBtnBuy);
        }
        /// <summary>
        /// ルビー描画セット
        /// </summary>
        private void _SetRupyBuyObjects(SleeveProductInfo productInfo)
        {
            m_labelRupyHaveNum.text = PlayerStaticData.UserRupyCount.ToString();
            // If costRupy is a null nullable value, ToString gives an empty string, so the cost
            // label is left blank.
            m_labelRupyCostNum.text = productInfo.saleInfo.costRupy.ToString();

            // The button is enabled only when a rupy cost exists and the balance covers it. For
            // example, a balance of 100 and a cost of 100 enables it, a balance of 99 disables it,
            // and a null cost disables it.
            if (productInfo.saleInfo.costRupy != null && PlayerStaticData.UserRupyCount >= productInfo.saleInfo.costRupy.Value)
            {
                // 購入可能なのでボタン有効化
                m_buttonRupy.isEnabled = true;
            }
            else
            {
                // ルビー不足で無効化
                m_buttonRupy.isEnabled = false;
            }

            // Called after isEnabled is set, so the styling sees the button's final enabled state.
            ShopCommonUtility.SetButtonLabelStyle(m_buttonRupy, m_labelRupyBtnBuy);
        }

    }
}
