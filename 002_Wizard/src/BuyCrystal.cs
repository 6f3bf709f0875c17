using UnityEngine;

/// <summary>
/// Buy crystal.
/// </summary>
public class BuyCrystal : MonoBehaviour {

	// クレジットを買うボタン.
	public void OnClickCredit() {
		// shop.
		UIManager.GetInstance().creatBuyCrysytal(true);
	}
}
