/*
 * Fills the gacha screen's fixed labels once, in Start, reading each string by key from the shared
 * system text table. Every serialized label must be assigned, because none of them is
 * null-checked.
 */
using UnityEngine;

namespace Wizard
{
	public class GachaUIStaticTexts : MonoBehaviour {

		//--------------------------------------------------------

		[SerializeField] private UILabel		m_LabelTicketBuy;				/* ラブレ：チケット購入数テキスト				*/
		[SerializeField] private UILabel		m_LabelRupyBuy;					/* ラブレ：ルピー購入数テキスト					*/
		[SerializeField] private UILabel		m_LabelCrystalBuy;				/* ラブレ：クリスタル購入数テキスト				*/
		
		[SerializeField] private UILabel		m_LabelGachaRateBtn;			/* ラブレ：排出率一覧ボタンテキスト				*/
		[SerializeField] private UILabel		m_LabelDailyBtn;				/* ラブレ：毎日補充所ボタンテキスト				*/
		[SerializeField] private UILabel		m_LabelDailyBtnCost;			/* ラブレ：毎日補充所ボタン下テキスト			*/
		[SerializeField] private UILabel		m_LabelAutoBtn;					/* ラブレ：自動再生ボタンテキスト				*/
		[SerializeField] private UILabel		m_LabelOkBtn;					/* ラブレ：同じガチャをもう一度ボタンテキスト	*/
		[SerializeField] private UILabel		m_LabelSkipBtn;					/* ラブレ：スキップボタンテキスト					*/
		
		[SerializeField] private UILabel		m_LabelHeadTitleTicket;			/* ヘッド：所持チケットタイトルをテキスト		*/
		[SerializeField] private UILabel		m_LabelHeadTitleRupy;			/* ヘッド：所持ルピータイトルテキスト			*/
		[SerializeField] private UILabel		m_LabelHeadTitleCrystal;		/* ヘッド：所持クリスタルタイトルテキスト		*/
		[SerializeField] private UILabel		m_LabelHeadHaveTicket;			/* ヘッド：所持チケット数テキスト				*/
		[SerializeField] private UILabel		m_LabelHeadHaveRupy;			/* ヘッド：所持ルピー数テキスト					*/
		[SerializeField] private UILabel		m_LabelHeadHaveCrystal;			/* ヘッド：所持クリスタル数テキスト				*/

		//--------------------------------------------------------

		void Start()
		{
			// Data.SystemText must already be loaded when Start runs, since it is used without a
			// check.
			SystemText systemText = Data.SystemText;

			// The OK button uses a common key and the skip button a scenario key; the other
			// captions come from shop keys.
			m_LabelGachaRateBtn.text= systemText.Get("Shop_0004");
			m_LabelDailyBtn.text	= systemText.Get("Shop_0049");
			m_LabelDailyBtnCost.text= systemText.Get("Shop_0061");
			m_LabelAutoBtn.text		= systemText.Get("Shop_0024");
			m_LabelOkBtn.text		= systemText.Get("Common_0004");
			m_LabelSkipBtn.text		= systemText.Get("Scenario_0003");
			
			// One lookup is shared by the ticket, rupy and crystal buy-count labels, so all three
			// always show the same text.
			string stuck			= systemText.Get("Shop_0095");
			m_LabelTicketBuy.text	= stuck;
			m_LabelRupyBuy.text		= stuck;
			m_LabelCrystalBuy.text	= stuck;
			
			// The header title labels and the held-count labels below take separate keys, so each
			// pair can be worded differently.
			m_LabelHeadTitleTicket.text	 = systemText.Get("Shop_0096");
			m_LabelHeadTitleRupy.text	 = systemText.Get("Shop_0097");
			m_LabelHeadTitleCrystal.text = systemText.Get("Shop_0098");

			m_LabelHeadHaveTicket.text = systemText.Get("Shop_0063");
			m_LabelHeadHaveCrystal.text = systemText.Get("Shop_0064");
			m_LabelHeadHaveRupy.text = systemText.Get("Shop_0065");
		}
	
	}
}
