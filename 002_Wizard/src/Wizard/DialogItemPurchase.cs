/*
 * Instantiates the item purchase list. Only after its Init callback fires, once the item data has
 * been fetched and the view built, does it wrap the list in a medium dialog with a close button
 * and the shop title.
 */
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data;

namespace Wizard
{
	public class DialogItemPurchase : MonoBehaviour
	{
		#region 定数
		#endregion

		#region Serialize
		[SerializeField] private ItemPurchase itemPurchaseOriginal;
		#endregion

		#region 外部設定パラメータ

		#endregion

		#region 各種変数

		#endregion

		#region メソッド

		public void CreateItemPurcahseDialog()
		{
			var instantiateOriginal = Instantiate(itemPurchaseOriginal);

			instantiateOriginal.Init(() => 
				{
					DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
					
					dialog.SetSize(DialogBase.Size.M);
					dialog.SetObj(instantiateOriginal.gameObject);
					dialog.SetTitleLabel(Data.SystemText.Get("Shop_0128"));
					dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
				});
		}

		#endregion
	}
}
