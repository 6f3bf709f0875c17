using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

/// <summary>
/// The class skin shop page: the leader skins on sale, one plate per skin of each series the
/// server lists, with its name and prices. A plate not yet bought opens the dialog of how to pay
/// (crystals or rupies), then the purchase confirmation. Its top bar goes back to my page's shop
/// supply card.
/// </summary>
public class ClassSkinPurchasePage : UIBase
{
	[SerializeField]
	private UILabel _labelSeriesName;

	[SerializeField]
	private UIGrid _gridProduct;

	[SerializeField]
	private GameObject _productPlateOriginal;

	[SerializeField]
	private GameObject _prefabDialogSelectBuyMeans;

	[SerializeField]
	private PurchaseConfirm _prefabDialogPurchaseConfirm;

	private readonly List<GameObject> _plates = new List<GameObject>();

	/// <summary>The skins listed now, in plate order.</summary>
	public List<SkinProductInfo> ProductList { get; private set; }

	public override void onFirstStart()
	{
		IsShowFooterMenu = true;
		base.onFirstStart();
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.MyPageMenuIndex = (int)MyPageUINew.ButtonAction.ACTION_SHOP;
		param.IsCutCardMotion = true;
		param.OnFinishChangeView = () =>
		{
			MyPageUINew.GetInstance().GoToShopSupply();
		};
		GameObject top = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("MyPage_0017"), UIManager.ViewScene.MyPage, true, param);
		top.layer = LayerMask.NameToLayer("MyPage");
	}

	protected override void onOpen()
	{
		base.onOpen();
		LoadProducts(() => UIManager.GetInstance().OnReadyViewScene());
	}

	/// <summary>Fetches the skins on sale and shows them.</summary>
	private void LoadProducts(System.Action onLoaded)
	{
		SkinPurchaseInfoTask task = new SkinPurchaseInfoTask();
		task.SetParameter();
		StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
		{
			ShowProducts(task.Info);
			onLoaded();
		}));
	}

	/// <summary>The dialog of how to pay for a skin: crystals or rupies, each then confirmed.</summary>
	private void CreateSelectBuyMeansDialog(SkinProductInfo product)
	{
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Data.SystemText.Get("Dia_BuyClassSkin_001_Title"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
		ClassSkinSelectBuyMeansDialog means = Instantiate(_prefabDialogSelectBuyMeans).GetComponent<ClassSkinSelectBuyMeansDialog>();
		dialog.SetObj(means.gameObject);
		means.Init(product, dialog, () => ConfirmPurchase(product, ShopCommonUtility.SalesType.crystal), () => ConfirmPurchase(product, ShopCommonUtility.SalesType.rupy));
	}

	/// <summary>The purchase confirmation; short of crystals, the offer to buy crystals instead.</summary>
	private void ConfirmPurchase(SkinProductInfo product, ShopCommonUtility.SalesType salesType)
	{
		if (ShopCommonUtility.IsHaveEnoughCost(product.saleInfo, salesType, () => ShopCommonUtility.CreateCrystalShortagePopup()))
		{
			ShopCommonUtility.CreatePurchaseConfirmPopup(product.saleInfo, salesType, _prefabDialogPurchaseConfirm, () => Buy(product, salesType))
				.SetTitleLabel(Data.SystemText.Get("Dia_BuyClassSkin_001_Title"));
		}
	}

	/// <summary>Buys the skin on the server; the page then shows it bought.</summary>
	private void Buy(SkinProductInfo product, ShopCommonUtility.SalesType salesType)
	{
		UIManager.GetInstance().createInSceneCenterLoading();
		SkinBuySingleTask task = new SkinBuySingleTask();
		task.SetParameter(product.leader_skin_id, salesType);
		StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
		{
			UIManager.GetInstance().UpDateCrystalNum();
			UIManager.GetInstance().UpDateRupyNum();
			LoadProducts(() =>
			{
				UIManager.GetInstance().closeInSceneCenterLoading();
				ShopCommonUtility.CreatePurchaseSuccess(product.saleInfo.name);
			});
		}, code => UIManager.GetInstance().closeInSceneCenterLoading(), code => UIManager.GetInstance().closeInSceneCenterLoading()));
	}

	/// <summary>One plate per skin: its name, then its prices (or that it is owned).</summary>
	private void ShowProducts(SkinPurchaseInfo info)
	{
		foreach (GameObject plate in _plates)
		{
			Destroy(plate);
		}
		_plates.Clear();
		ProductList = new List<SkinProductInfo>();
		SystemText systemText = Data.SystemText;
		foreach (SkinSeriesPurchaseInfo series in info.seriesList)
		{
			LeaderSkinSeries master;
			if (Data.Master.LeaderSkinSeriesIdDic.TryGetValue(series.series_id, out master))
			{
				_labelSeriesName.text = master.name;
			}
			foreach (SkinProductInfo product in series.productList)
			{
				GameObject plate = NGUITools.AddChild(_gridProduct.gameObject, _productPlateOriginal);
				plate.name = "SkinPlate_" + product.leader_skin_id;
				string cost = product.is_purchased ? systemText.Get("Shop_0100") : string.Empty;
				if (!product.is_purchased && product.saleInfo.costCrystal.HasValue)
				{
					cost = systemText.Get("Shop_0061") + " " + product.saleInfo.costCrystal.Value;
				}
				if (!product.is_purchased && product.saleInfo.costRupy.HasValue)
				{
					cost += "  " + systemText.Get("Shop_0062") + " " + product.saleInfo.costRupy.Value;
				}
				plate.GetComponent<UILabel>().text = product.saleInfo.name + "  " + cost;
				if (!product.is_purchased)
				{
					SkinProductInfo target = product;
					EventDelegate.Set(NGUITools.AddMissingComponent<UIButton>(plate).onClick, () => CreateSelectBuyMeansDialog(target));
				}
				_plates.Add(plate);
				ProductList.Add(product);
			}
		}
		_gridProduct.Reposition();
		Debug.Log("[ClassSkinShop] " + string.Join(", ", ProductList.ConvertAll(p => p.saleInfo.name).ToArray()));
	}
}
