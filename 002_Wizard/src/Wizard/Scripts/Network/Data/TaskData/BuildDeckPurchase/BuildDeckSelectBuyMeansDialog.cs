/*
 * Fills the body of the dialog that chooses how to pay for a build deck. Start writes the fixed
 * captions once. Init receives the product's sale info, the owning dialog and one callback per
 * currency, and uses isFree and the two optional prices to decide which buy buttons appear and
 * where they sit. A helper wires each shown button: it writes the held and cost amounts and binds
 * a click that plays the decide sound, runs the caller's callback and closes the dialog stored in
 * m_dialog.
 */
using System;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// Body of the dialog choosing how a build deck is paid: a crystal and a rupy button for the
	/// prices the product has, or only a note when it is free (the dialog's own button buys it).
	/// </summary>
	public class BuildDeckSelectBuyMeansDialog : MonoBehaviour
	{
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

		/// <summary>購入ボタンが一つの時の座標</summary>
		private static readonly Vector3 BUY_OBJECTS_CENTER_POS = new Vector3(0f, -230f);
		/// <summary>二つ表示される時の左座標</summary>
		private static readonly Vector3 BUY_OBJECTS_LEFT_POS = new Vector3(-140f, -230f);
		/// <summary>二つ表示される時の右座標</summary>
		private static readonly Vector3 BUY_OBJECTS_RIGHT_POS = new Vector3(140f, -230f);

		/// <summary>親のダイアログ</summary>
		private DialogBase m_dialog;

		private void Start()
		{
			// These captions come from the system text table and do not depend on the product, so
			// Init only fills the per-product labels.
			SystemText systemText = Wizard.Data.SystemText;
			m_labelCrystalHaveName.text = systemText.Get("Shop_0064");
			m_labelRupyHaveName.text = systemText.Get("Shop_0065");
			m_labelCrystalCostName.text = systemText.Get("Shop_0061");
			m_labelRupyCostName.text = systemText.Get("Shop_0062");
			m_labelCrystalBtnBuy.text = systemText.Get("Shop_0098");
			m_labelRupyBtnBuy.text = systemText.Get("Shop_0097");
		}

		/// <summary>
		/// Shows the product's prices. Each buy button runs its callback, then closes the dialog;
		/// for a free product both callbacks are null and both buttons stay hidden.
		/// </summary>
		public void Init(ShopCommonSaleInfo info, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack)
		{
			SystemText systemText = Wizard.Data.SystemText;
			// Both click handlers close this dialog, so it must be stored before any button can be
			// pressed.
			m_dialog = dialog;
			// Line breaks are removed from the product name before it goes into the Shop_0047
			// sentence, so the name runs on one line.
			_labelDescription.text = systemText.Get("Shop_0047", new string[] { info.name.Replace("\n", string.Empty) });

			// A free product hides both buttons and the underline and only appends the Shop_0103
			// note; neither callback is bound.
			if (info.isFree)
			{
				m_buttonCrystal.gameObject.SetActive(false);
				m_buttonRupy.gameObject.SetActive(false);
				_labelDescription.text += "\n" + systemText.Get("Shop_0103");
				_objectUnderLine.SetActive(false);
			}
			else if (info.costCrystal.HasValue && info.costRupy.HasValue)
			{
				// With both prices, the two buttons share one row at x ±140, crystal on the right
				// and rupy on the left, and the Shop_0107 note is appended.
				m_buttonCrystal.gameObject.SetActive(true);
				m_buttonCrystal.gameObject.transform.localPosition = BUY_OBJECTS_RIGHT_POS;
				_SetCrystalBuyObjects(info.costCrystal.Value, onPushBuyCrystalBtnCallBack);

				m_buttonRupy.gameObject.SetActive(true);
				m_buttonRupy.gameObject.transform.localPosition = BUY_OBJECTS_LEFT_POS;
				_SetRupyBuyObjects(info.costRupy.Value, onPushBuyRupyBtnCallBack);
				_labelDescription.text += "\n" + systemText.Get("Shop_0107");
			}
			else if (info.costCrystal.HasValue)
			{
				// With only a crystal price, its button takes the centre position at x 0 and the
				// rupy button is hidden.
				m_buttonCrystal.gameObject.SetActive(true);
				m_buttonCrystal.gameObject.transform.localPosition = BUY_OBJECTS_CENTER_POS;
				_SetCrystalBuyObjects(info.costCrystal.Value, onPushBuyCrystalBtnCallBack);
				m_buttonRupy.gameObject.SetActive(false);
			}
			else
			{
				// Reached when the product is not free and has no crystal price, so the rupy price
				// is read directly and its button is centred.
				m_buttonRupy.gameObject.SetActive(true);
				m_buttonRupy.gameObject.transform.localPosition = BUY_OBJECTS_CENTER_POS;
				_SetRupyBuyObjects(info.costRupy.Value, onPushBuyRupyBtnCallBack);
				m_buttonCrystal.gameObject.SetActive(false);
			}
		}

		private void _SetCrystalBuyObjects(int costCrystal, Action onPushButtonCrystal)
		{
			m_labelCrystalHaveNum.text = PlayerStaticData.UserCrystalCount.ToString();
			m_labelCrystalCostNum.text = costCrystal.ToString();
			ShopCommonUtility.SetButtonLabelStyle(m_buttonCrystal, m_labelCrystalBtnBuy);
			// Clearing first leaves one handler when Init runs again on the same dialog; without
			// it, each Init would add another handler and one click would run the callback several
			// times.
			m_buttonCrystal.onClick.Clear();
			m_buttonCrystal.onClick.Add(new EventDelegate(() =>
			{
				// The order is fixed: the sound plays, then the caller's purchase callback runs,
				// then the dialog closes through CloseWithoutSelect.
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				onPushButtonCrystal();
				m_dialog.CloseWithoutSelect();
			}));
		}

		/// <summary>The rupy button works only while the rupies held cover the cost.</summary>
		private void _SetRupyBuyObjects(int costRupy, Action onPushButtonRupy)
		{
			m_labelRupyHaveNum.text = PlayerStaticData.UserRupyCount.ToString();
			m_labelRupyCostNum.text = costRupy.ToString();
			// Only the rupy button checks the balance. For example, 900 held against a cost of
			// 1000 disables it, while 1000 held enables it; the crystal button is never disabled
			// here.
			m_buttonRupy.isEnabled = PlayerStaticData.UserRupyCount >= costRupy;
			ShopCommonUtility.SetButtonLabelStyle(m_buttonRupy, m_labelRupyBtnBuy);
			m_buttonRupy.onClick.Clear();
			m_buttonRupy.onClick.Add(new EventDelegate(() =>
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				onPushButtonRupy();
				m_dialog.CloseWithoutSelect();
			}));
		}
	}
}
