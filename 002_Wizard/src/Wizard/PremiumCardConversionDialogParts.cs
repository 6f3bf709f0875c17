/*
 * Fills the labels of the premium card exchange dialog. The second text line embeds the card name,
 * and the orb labels show the current holding and the holding after the exchange.
 */
namespace Wizard
{
    using UnityEngine;

    /// <summary>
    /// プレミアムカード交換用ダイアログのパーツ
    /// </summary>
    public class PremiumCardConversionDialogParts : MonoBehaviour
    {
        [SerializeField]
        /// <summary> 2行目テキストラベル </summary>
        private UILabel _text2;
        
        [SerializeField]
        /// <summary> 実行前の所持数ラベル </summary>
        private UILabel _beforeOrbNum;

        [SerializeField]
        /// <summary> 実行後の所持数ラベル </summary>
        private UILabel _afterOrbNum;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="cardName">プレミアムカード名</param>
        public void Initialize(string cardName)
        {
            var systemText = Data.SystemText;
            _text2.text = systemText.Get("Card_0162_3", cardName);

            _beforeOrbNum.text = PlayerStaticData.UserOrbNum.ToString();
            // The after-count subtracts exactly one orb from the current holding: with 5 orbs
            // held, the labels show 5 before and 4 after.
            _afterOrbNum.text  = systemText.Get("Card_0162_6", (PlayerStaticData.UserOrbNum - 1).ToString());
        }
    }
}
