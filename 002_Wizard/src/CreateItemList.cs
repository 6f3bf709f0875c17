using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The crystal product list inside the crystal purchase dialog (UIManager.openItemList): one
/// button per product of the PC payment's product list (Product_(product id)) and the crystals
/// held. Choosing a product selects it; the dialog's first button buys the selected product. The
/// birth date entry of the age check is sent with UpdateBirthTask, whose answer time is kept in
/// BirthDayUpdateServerTime and BirthDayUpdateRealTime.
/// </summary>
public class CreateItemList : MonoBehaviour
{
	/// <summary>Server time of the last birth date update.</summary>
	public static int BirthDayUpdateServerTime;

	/// <summary>realtimeSinceStartup when the birth date update was answered.</summary>
	public static float BirthDayUpdateRealTime;

	private static CreateItemList _instance;

	[SerializeField]
	private GameObject _productRoot;

	[SerializeField]
	private UILabel _crystalLabel;

	[SerializeField]
	private UIInput _birthInput;

	private readonly List<GameObject> _productObjs = new List<GameObject>();

	/// <summary>The dialog the list is shown in.</summary>
	public DialogBase ParentDialogBase { get; set; }

	public static CreateItemList GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	private void Start()
	{
		UpdateCrystalCount();
		PaymentPC instance = PaymentPC.GetInstance();
		instance.selectedStoreProductId = null;
		foreach (string productId in instance.ProductIdList)
		{
			GameObject gameObject = new GameObject("Product_" + productId);
			gameObject.transform.parent = ((_productRoot != null) ? _productRoot.transform : base.transform);
			gameObject.transform.localScale = Vector3.one;
			string value;
			instance.ProductNameList.TryGetValue(productId, out value);
			string value2;
			instance.FormatProductPriceList.TryGetValue(productId, out value2);
			gameObject.AddComponent<UILabel>().text = value + "  " + value2;
			string id = productId;
			EventDelegate.Set(gameObject.AddComponent<UIButton>().onClick, delegate
			{
				SelectProduct(id);
			});
			_productObjs.Add(gameObject);
		}
		Debug.Log("[CrystalShop] " + string.Join(", ", instance.ProductIdList.ToArray()));
	}

	private void SelectProduct(string productId)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		PaymentPC.GetInstance().selectedStoreProductId = productId;
		foreach (GameObject productObj in _productObjs)
		{
			productObj.GetComponent<UILabel>().color = (productObj.name == "Product_" + productId) ? Color.yellow : Color.white;
		}
	}

	public void UpdateCrystalCount()
	{
		if (_crystalLabel != null)
		{
			_crystalLabel.text = PlayerStaticData.UserCrystalCount.ToString();
		}
	}

	/// <summary>
	/// The dialog's buy button: sends the birth date when one is entered, then starts the purchase
	/// of the selected product. The dialog stays open until the purchase ends.
	/// </summary>
	public void BirthUpdateButtonClickCallBack()
	{
		string selectedStoreProductId = PaymentPC.GetInstance().selectedStoreProductId;
		if (string.IsNullOrEmpty(selectedStoreProductId))
		{
			return;
		}
		if (_birthInput != null && !string.IsNullOrEmpty(_birthInput.value))
		{
			UpdateBirthTask updateBirthTask = new UpdateBirthTask();
			updateBirthTask.SetParameter(_birthInput.value);
			StartCoroutine(Toolbox.NetworkManager.Connect(updateBirthTask, delegate
			{
				PaymentPC.GetInstance().purchaceStart(selectedStoreProductId);
			}));
			return;
		}
		PaymentPC.GetInstance().purchaceStart(selectedStoreProductId);
	}

	/// <summary>The dialog's cancel button: closes the list.</summary>
	public void BirthCancelButtonClickCallBack()
	{
		if (ParentDialogBase != null)
		{
			ParentDialogBase.Close();
		}
	}
}
