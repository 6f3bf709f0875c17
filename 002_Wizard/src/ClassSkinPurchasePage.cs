using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

/// <summary>
/// The class skin shop page: the leader skins on sale, one plate per skin of each series the
/// server lists, with its name and prices. Its top bar goes back to my page's shop supply card.
/// </summary>
public class ClassSkinPurchasePage : UIBase
{
	[SerializeField]
	private UILabel _labelSeriesName;

	[SerializeField]
	private UIGrid _gridProduct;

	[SerializeField]
	private GameObject _productPlateOriginal;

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
		SkinPurchaseInfoTask task = new SkinPurchaseInfoTask();
		task.SetParameter();
		StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
		{
			ShowProducts(task.Info);
			UIManager.GetInstance().OnReadyViewScene();
		}));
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
				string cost = product.is_purchased ? systemText.Get("Shop_0099") : string.Empty;
				if (!product.is_purchased && product.saleInfo.costCrystal.HasValue)
				{
					cost = systemText.Get("Shop_0061") + " " + product.saleInfo.costCrystal.Value;
				}
				if (!product.is_purchased && product.saleInfo.costRupy.HasValue)
				{
					cost += "  " + systemText.Get("Shop_0062") + " " + product.saleInfo.costRupy.Value;
				}
				plate.GetComponent<UILabel>().text = product.saleInfo.name + "  " + cost;
				_plates.Add(plate);
				ProductList.Add(product);
			}
		}
		_gridProduct.Reposition();
		Debug.Log("[ClassSkinShop] " + string.Join(", ", ProductList.ConvertAll(p => p.saleInfo.name).ToArray()));
	}
}
