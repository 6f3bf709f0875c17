using UnityEngine;
using Wizard;

/// <summary>
/// The dialog contents that ask how many packs to buy: one pack, or as many as the player can
/// pay for (at most GachaUI.MaxCardPackNum). Choosing closes the dialog and starts the purchase.
/// </summary>
public class GachaSelectBuyNumPopup : MonoBehaviour
{
	[SerializeField]
	private UIButton BuyOneButton;

	[SerializeField]
	private UIButton BuyMaxButton;

	[SerializeField]
	private UILabel _buyOneLabel;

	[SerializeField]
	private UILabel _buyMaxLabel;

	[SerializeField]
	private UILabel _costLabel;

	private DialogBase _dialog;

	private GachaUI _gachaUI;

	private PackChildGachaInfo _info;

	public void Init(DialogBase dialog, GachaUI gachaUI, PackConfig packConfig, PackChildGachaInfo info)
	{
		_dialog = dialog;
		_gachaUI = gachaUI;
		_info = info;
		int num = Mathf.Max(1, GachaUI.GetAblePackNumByGachaInfo(info));
		if (_costLabel != null)
		{
			_costLabel.text = packConfig.gacha_title + " " + info.cost;
		}
		_buyOneLabel.text = Wizard.Data.SystemText.Get("Shop_0043", packConfig.gacha_title, "1");
		_buyMaxLabel.text = Wizard.Data.SystemText.Get("Shop_0043", packConfig.gacha_title, num.ToString());
		EventDelegate.Set(BuyOneButton.onClick, delegate
		{
			Decide(1);
		});
		EventDelegate.Set(BuyMaxButton.onClick, delegate
		{
			Decide(num);
		});
		BuyMaxButton.gameObject.SetActive(num > 1);
	}

	private void Decide(int packNum)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		_dialog.Close();
		_gachaUI.PurchaseCardPack(_info, packNum);
	}
}
