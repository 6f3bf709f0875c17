/*
 * Enemy-side settings for the leader card: tagged "Enemy", back panel flipped, mask and effect
 * turned 180 degrees about z, spine mirrored on x, sorting order -1 and stencil 2. Character and
 * skin ids come from the data manager's enemy values.
 */
using UnityEngine;

namespace Wizard.Battle.Player.ClassCharacter {
	public class EnemyClassCharacter : ClassCharacterBase {
		public EnemyClassCharacter() : base() {}

		protected override Vector3 MessagePosition { get {
			// The message goes 0.3 units below the card's initial world position, for example (0,
			// 4, 0) becomes (0, 3.7, 0).
			return _initPosition + new Vector3(0f, -0.3f, 0f);
		} }

		protected override string GetTagName() {
			return "Enemy";
		}

		protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation) {
			// Ignores the incoming rotation and always returns the fixed flip.
			return Quaternion.Euler(0, -180f, 180f);
		}

		protected override Vector3 GetPosition() {
			return Global.CLASS_BATTLE_POSITION_ENEMY;
		}

		protected override Vector3 GetSpinePosition() {
			return new Vector3(0, -0.4f, 0);
		}

		protected override Vector3 GetMaskImagePosition() {
			return new Vector3(0, 0.04f, 0);
		}

		protected override Vector3 GetShieldPosition() {
			return new Vector3(1.86f, 0.48f, 0);
		}

		protected override Vector3 GetLifeIconPosition() {
			return new Vector3(0, 0, 0.1f);
		}

		protected override string GetTextureName() {
			return "mt_Encampment_Chara_1_Rev";
		}

		protected override Quaternion GetMaskImageRotation() {
			return Quaternion.Euler(new Vector3(0,0,180));
		}

		protected override Vector3 ConvertSpineScale(Vector3 originalScale) {
			// Negates x and multiplies it by the animation transform's x scale, for example x 1
			// with anim x 1 gives -1, so the spine is mirrored.
			return new Vector3(-originalScale.x * _animationTransform.localScale.x, originalScale.y, originalScale.z);
		}

		protected override int GetSpineSortingOrder() {
			return -1;
		}

		protected override int GetMaskSortingOrder() {
			return -1;
		}

		protected override int GetCharaId() {
			return GameMgr.GetIns().GetDataMgrIns().GetEnemyCharaId();
		}

		protected override int GetSkinId() {
			return GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId();
		}

		protected override int GetStencil() {
			return 2;
		}
	}
}
