using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Body of a purchase confirm dialog: what is bought, the currency paid, how much of it is used
	/// and held before and after. Exactly one Set* method is called per instance; it shows that
	/// currency's icons and hides the others.
	/// </summary>
	public class PurchaseConfirm : MonoBehaviour
	{
		[SerializeField]
		private UISprite m_SpriteConfirmClystal;		//!< クリスタルの確認スプライト
		[SerializeField]
		private UISprite m_SpriteHaveClystal;			//!< クリスタルの所持スプライト
		[SerializeField]
		private UISprite m_SpriteConfirmRupy;			//!< ルピーの確認スプライト
		[SerializeField]
		private UISprite m_SpriteHaveRupy;				//!< ルピーの所持スプライト
		[SerializeField]
		private UISprite m_SpriteConfirmRedEther;		//!< エーテルの確認スプライト
		[SerializeField]
		private UISprite m_SpriteHaveRedEther;			//!< エーテルの所持スプライト
		[SerializeField]
		private UITexture m_TextureConfirmTicket;		//!< チケットの確認テクスチャ
		[SerializeField]
		private UITexture m_TextureHaveTicket;			//!< チケットの所持テクスチャ

		[SerializeField]
		private UILabel m_LabelDescription;				//!< 購入内容の説明
		[SerializeField]
		private UILabel m_LabelItemName;				//!< 支払うアイテムの名前
		[SerializeField]
		private UILabel m_LabelUseItemCnt;				//!< 使用するアイテムの数
		[SerializeField]
		private UILabel m_LabelBeforeItemCnt;			//!< 購入前の所持アイテム数
		[SerializeField]
		private UILabel m_LabelAfterItemCnt;			//!< 購入後の所持アイテム数

		private enum Currency
		{
			Crystal,
			Rupy,
			RedEther,
			Ticket,
		}

		/// <summary>クリスタルで支払う確認</summary>
		public void SetClystalConfirmDialog(int useItemNum, string description, int haveItemCnt)
		{
			SystemText systemText = Data.SystemText;
			ShowCurrency(Currency.Crystal, null);
			SetLabelText(description, systemText.Get("Common_0201"), systemText.Get("Shop_0091", new string[] { useItemNum.ToString() }),
				haveItemCnt, systemText.Get("Shop_0055", new string[] { (haveItemCnt - useItemNum).ToString() }));
		}

		/// <summary>ルピーで支払う確認</summary>
		public void SetRupyConfirmDialog(int useItemNum, string description, int haveItemCnt)
		{
			SystemText systemText = Data.SystemText;
			ShowCurrency(Currency.Rupy, null);
			SetLabelText(description, systemText.Get("Common_0115"), systemText.Get("Shop_0090", new string[] { useItemNum.ToString() }),
				haveItemCnt, systemText.Get("Shop_0056", new string[] { (haveItemCnt - useItemNum).ToString() }));
		}

		/// <summary>チケットで支払う確認; the ticket's icon is shown when given.</summary>
		public void SetTicketConfirmDialog(int useItemNum, string description, int haveItemCnt, Texture ticketIcon)
		{
			SystemText systemText = Data.SystemText;
			ShowCurrency(Currency.Ticket, ticketIcon);
			SetLabelText(description, systemText.Get("Common_0114"), systemText.Get("Shop_0042", new string[] { useItemNum.ToString() }),
				haveItemCnt, systemText.Get("Shop_0054", new string[] { (haveItemCnt - useItemNum).ToString() }));
		}

		/// <summary>
		/// The exchange shop's confirm: the cost is paid in the item the exchange requires
		/// (crystals, rupies, red ether or a ticket).
		/// </summary>
		public void SetConfirmDialog(int requireNum, string description, int haveItemCnt, Item.Id requireType, Item.TicketType requireDetailType, Texture ticketIcon)
		{
			switch (requireType)
			{
			case Item.Id.CrystalFree:
				SetClystalConfirmDialog(requireNum, description, haveItemCnt);
				break;
			case Item.Id.Rupy:
				SetRupyConfirmDialog(requireNum, description, haveItemCnt);
				break;
			case Item.Id.RedEther:
				SetRedEtherConfirm(description, haveItemCnt, -requireNum);
				break;
			default:
				SetTicketConfirmDialog(requireNum, description, haveItemCnt, ticketIcon);
				break;
			}
		}

		/// <summary>Crafting a card: red ether is used.</summary>
		public void SetCardBuy(string itemName, int haveItemCnt, int useItemNum, string cardName)
		{
			SetRedEtherConfirm(cardName, haveItemCnt, -useItemNum);
			m_LabelItemName.text = itemName;
		}

		/// <summary>Liquefying a card: red ether is gained; a premium card's name says so.</summary>
		public void SetCardSell(string itemName, int haveItemCnt, int getItemNum, string cardName, bool isFoil)
		{
			if (isFoil)
			{
				cardName += " " + Data.SystemText.Get("Mail_0054");
			}
			SetRedEtherConfirm(cardName, haveItemCnt, getItemNum);
			m_LabelItemName.text = itemName;
		}

		/// <summary>change is what the red ether held changes by: negative when used, positive when gained.</summary>
		private void SetRedEtherConfirm(string description, int haveItemCnt, int change)
		{
			SystemText systemText = Data.SystemText;
			ShowCurrency(Currency.RedEther, null);
			SetLabelText(description, systemText.Get("Common_0205"), Mathf.Abs(change).ToString(),
				haveItemCnt, systemText.Get("Shop_0045", new string[] { (haveItemCnt + change).ToString() }));
		}

		private void ShowCurrency(Currency currency, Texture ticketIcon)
		{
			m_SpriteConfirmClystal.gameObject.SetActive(currency == Currency.Crystal);
			m_SpriteHaveClystal.gameObject.SetActive(currency == Currency.Crystal);
			m_SpriteConfirmRupy.gameObject.SetActive(currency == Currency.Rupy);
			m_SpriteHaveRupy.gameObject.SetActive(currency == Currency.Rupy);
			m_SpriteConfirmRedEther.gameObject.SetActive(currency == Currency.RedEther);
			m_SpriteHaveRedEther.gameObject.SetActive(currency == Currency.RedEther);
			bool isTicket = currency == Currency.Ticket && ticketIcon != null;
			m_TextureConfirmTicket.gameObject.SetActive(isTicket);
			m_TextureHaveTicket.gameObject.SetActive(isTicket);
			if (isTicket)
			{
				m_TextureConfirmTicket.mainTexture = ticketIcon;
				m_TextureHaveTicket.mainTexture = ticketIcon;
			}
		}

		/// <summary>The counts after the purchase arrive as formatted text; the count held before is the raw number.</summary>
		private void SetLabelText(string description, string itemName, string useItemNumText, int haveItemCnt, string afterItemNumText)
		{
			m_LabelDescription.text = description;
			m_LabelItemName.text = itemName;
			m_LabelUseItemCnt.text = useItemNumText;
			m_LabelBeforeItemCnt.text = haveItemCnt.ToString();
			m_LabelAfterItemCnt.text = afterItemNumText;
		}
	}
}
