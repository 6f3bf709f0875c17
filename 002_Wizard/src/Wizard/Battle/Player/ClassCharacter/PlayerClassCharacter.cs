/*
 * Player-side settings for the leader card: tagged "Player", back panel and spine scale unchanged,
 * spine at the wrapper origin, sorting order -2 and stencil 3. Character and skin ids come from
 * the data manager's player values. The message label sits at a fixed fraction of the screen
 * instead of following the card.
 */
using UnityEngine;

namespace Wizard.Battle.Player.ClassCharacter {
	public class PlayerClassCharacter : ClassCharacterBase {
		private readonly float ScreenWidthFraction = 0.5f;
		private readonly float ScreenHeightFraction = 0.05f;

		public PlayerClassCharacter() : base() {}

		protected override Vector3 MessagePosition {
			get {
				// Half the screen width and 5% of its height, for example pixel (960, 54) on
				// 1920x1080, converted to world space through the UI camera with z 0.
				return UIManager.GetInstance().getCamera().ScreenToWorldPoint(new Vector3(Screen.width * ScreenWidthFraction, Screen.height * ScreenHeightFraction, 0));
			}
		}

		protected override string GetTagName() {
			return "Player";
		}

		protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation) {
			// Returned as is, since only the enemy flips its back panel.
			return originalRotation;
		}

		protected override Vector3 GetPosition() {
			return Global.CLASS_BATTLE_POSITION_PLAYER;
		}

		protected override Vector3 GetSpinePosition() {
			return Vector3.zero;
		}

		protected override Vector3 GetMaskImagePosition() {
			return new Vector3(0, 0.12f, 0);
		}

		protected override Vector3 GetShieldPosition() {
			return new Vector3(2, 1.7f, 0);
		}

		protected override Vector3 GetLifeIconPosition() {
			return new Vector3(0, 0, 0.1f);
		}

		protected override string GetTextureName() {
			return "mt_Encampment_Chara_1";
		}

		protected override Quaternion GetMaskImageRotation() {
			return Quaternion.identity;
		}

		protected override Vector3 ConvertSpineScale(Vector3 originalScale) {
			return originalScale;
		}

		protected override int GetSpineSortingOrder() {
			return -2;
		}

		protected override int GetMaskSortingOrder() {
			return -2;
		}

		protected override int GetCharaId() {
			return GameMgr.GetIns().GetDataMgrIns().GetPlayerCharaId();
		}

		protected override int GetSkinId() {
			return GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId();
		}

		protected override int GetStencil() {
			return 3;
		}
	}
}
