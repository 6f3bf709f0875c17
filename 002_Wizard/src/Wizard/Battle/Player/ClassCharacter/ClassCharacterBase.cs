/*
 * Builds and drives a leader card in the 3D battle scene. CreateLoadResouceVfx returns a deferred
 * vfx; when it runs, it loads the card prefab, frame, shield, life icon, stencil mask sprites,
 * Spine character and two message labels, and leaves the card inactive. Subclasses supply
 * side-specific positions, tags, sorting orders and stencil values through the abstract getters.
 * The motion, face, frame and message methods then work on the fields that this build step filled
 * in. Motion, face and frame-out calls return early until SetAnimationEnable(true) sets
 * _isAnimation, and their timed steps run as coroutines on BattleCoroutine's instance.
 */
using System.Collections;
using UnityEngine;
using Cute;
using Wizard.Battle.Sound;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View.Common;

namespace Wizard.Battle.Player.ClassCharacter {
	public abstract class ClassCharacterBase : IClassCharacter {
		/// <summary>
		/// Instantiated Spine character, parented under the card wrapper; stays null when no spine
		/// asset loads for the skin id, and again after ClearSpineObject.
		/// </summary>
		protected GameObject _spineObject;
		/// <summary>
		/// Child named by ANIMATION_TRANSFORM_NAME; its local position is the base of the OutFrame
		/// move, and the enemy side reads its x scale to mirror the spine.
		/// </summary>
		protected Transform _animationTransform;
		/// <summary>
		/// World position of the card root, captured right after GetPosition placed it; the enemy
		/// message position is derived from it.
		/// </summary>
		protected Vector3 _initPosition;
		protected Spine.Unity.SkeletonAnimator _skeletonAnimator = null;
		protected Animator _animator = null;
		protected SpriteRenderer _maskSprite = null;
		protected SpriteRenderer _maskOutSprite = null;
		/// <summary>
		/// Per-instance copies of the spine and mask materials, so that writing _Stencil does not
		/// touch the shared asset; one mask material is shared by both mask sprites.
		/// </summary>
		protected Material _spineMaterial = null;
		protected Material _maskMaterial = null;
		private LeaderVoiceManager _leaderVoiceManager;
		/// <summary>
		/// Gates PlayMotion, ChangeFace and OutFrame; only SetAnimationEnable writes it.
		/// </summary>
		private bool _isAnimation;
		private GameObject _emotionLabel;
		private GameObject _enviromentLabel;
		protected abstract Vector3 MessagePosition { get; }

		protected abstract string GetTagName();
		protected abstract Quaternion ConvertBackPanelRotation(Quaternion originalRotation);
		protected abstract Vector3 GetPosition();
		protected abstract Vector3 GetSpinePosition();
		protected abstract Vector3 GetMaskImagePosition();
		protected abstract Vector3 GetShieldPosition();
		protected abstract Vector3 GetLifeIconPosition();
		protected abstract string GetTextureName();
		protected abstract Quaternion GetMaskImageRotation();
		protected abstract Vector3 ConvertSpineScale(Vector3 originalScale);
		protected abstract int GetSpineSortingOrder();
		protected abstract int GetMaskSortingOrder();
		protected abstract int GetCharaId();
		protected abstract int GetSkinId();
		protected abstract int GetStencil();

		/// <summary>
		/// Rest scale of the spine and scale of the frame effect; OutFrame grows the spine to 1.3
		/// times this, about (8.32, 8.32, 26.62).
		/// </summary>
		private readonly Vector3 SPINE_DEFAULT_SCALE = new Vector3(6.4f, 6.4f, 20.48f);
		private readonly string ANIMATION_TRANSFORM_NAME = "AnimationTransform";

		protected ClassCharacterBase() {
 			_leaderVoiceManager = new LeaderVoiceManager();
 		}

		public GameObject GameObject { get; protected set; }

		/// <summary>
		/// Nothing is loaded at call time, and GameObject stays null until the returned vfx runs
		/// the lambda.
		/// </summary>
		public virtual VfxBase CreateLoadResouceVfx() {
			return InstantVfx.Create(() => {
					var charaPrm = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByCharaId(GetCharaId());
					var cardCreator = new ClassCardCreator(ResourcesManager.LoadObject<GameObject>(ResourcesManager.GetAssetTypePath(charaPrm.path, ResourcesManager.AssetLoadPathType.ClassCharaMesh), true, false));
					var originalCard = cardCreator.LoadRootObject();
					var card = GameMgr.GetIns().GetPrefabMgrIns().CloneObjectToParent(originalCard, BattleMgrBase.GetIns().m_Battle3DContainer);
					var cardWrapObj = card.transform.FindChild("ClassObj").gameObject;
					var cardCollider = card.transform.FindChild("Collider").gameObject;
					GameObject = card;
					// The same side tag goes on the root, the wrapper and the collider, so a hit
					// on any of them identifies the side.
					GameObject.tag = GetTagName();
					GameObject.transform.localPosition = GetPosition();
					// Read after localPosition is set, so this is the resulting world position.
					_initPosition = GameObject.transform.position;
					// This scale is replaced later by the card-scale step, which sets (80, 80,
					// 25).
					cardWrapObj.transform.localScale = Global.CLASS_BATTLE_SCALE;
					cardWrapObj.tag = GetTagName();
					cardCollider.tag = GetTagName();

					// クラスフレーム
					var classMesh = cardWrapObj.transform.FindChild("Class").GetComponent<MeshFilter>();
					classMesh.sharedMesh = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_Encampment_Frame", ResourcesManager.AssetLoadPathType.ClassCharaMesh), true, false);

					var cardTemp = card.AddComponent<CardTemplate>();
					cardTemp.CardWrapObjTemp = cardWrapObj;
					cardTemp.Collider = cardCollider.GetComponent<BoxCollider>();

					// 裏面反転
					var classObj = cardWrapObj.transform.FindChild("Class").transform;
					// The enemy side replaces the rotation with a fixed flip, while the player
					// side keeps it as it is.
					classObj.localRotation = ConvertBackPanelRotation(classObj.localRotation);

					// 盾メッシュ
					var shieldObj = cardWrapObj.transform.FindChild("Shield").gameObject;
					shieldObj.GetComponent<MeshFilter>().sharedMesh = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_Encampment_Shield", ResourcesManager.AssetLoadPathType.ClassCharaMesh), true, false);
					shieldObj.GetComponent<MeshRenderer>().sharedMaterial = ResourcesManager.LoadObject<Material>(ResourcesManager.GetAssetTypePath("mt_Encampment_Shield", ResourcesManager.AssetLoadPathType.ClassCharaMaterial), true, false);
					shieldObj.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath("tx_Encampment_Shield", ResourcesManager.AssetLoadPathType.ClassCharaTexture), true, false);
					shieldObj.transform.localPosition = GetShieldPosition();
					shieldObj.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
					GameMgr.GetIns().GetEffectMgrIns().SetParticleShader(shieldObj);

					// 勢力別カードフレーム
					var classFrame = cardWrapObj.transform.FindChild("Class").GetComponent<MeshRenderer>();
					var frameMaterial = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath("mt_Encampment_Frame", ResourcesManager.AssetLoadPathType.ClassCharaMaterial), true, false) as Material;
					// The "as" cast can give null; the texture is only set when the material
					// loaded, but the possibly null material is still passed on below.
					if(null != frameMaterial) {
						frameMaterial.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath("tx_Encampment_Frame", ResourcesManager.AssetLoadPathType.ClassCharaFrameTexture), true, false);
					}
					var classMaterial = ResourcesManager.LoadObject<Material>(ResourcesManager.GetAssetTypePath(GetTextureName(), ResourcesManager.AssetLoadPathType.ClassCharaMaterial), true, false);
					// The encampment texture name is the color as two digits, for example 3 gives
					// "03" and 12 gives "12".
					classMaterial.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(charaPrm.encamp_color.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaEncampment), true, false);
					CardCreatorBase.SetupClassMaterialToCenterCharacterMesh(classFrame, classMaterial, frameMaterial);
					shieldObj.SetActive(true);

					// クラスフレームエフェクト
					var slBattleLoad = BattleMgrBase.GetIns().m_SBattleLoad;
					// The frame effect is created inactive and stored on
					// CardTemplate.FrameEffectNormal, so whatever reads the template can switch it
					// on.
					var effect = GameMgr.GetIns().GetPrefabMgrIns().CloneObjectToParent(ResourcesManager.LoadObject<GameObject>(ResourcesManager.GetAssetTypePath("cmn_frame_class_1", ResourcesManager.AssetLoadPathType.Effect2D), true, false), BattleMgrBase.GetIns().m_Battle3DContainer);
					GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(effect);
					effect.transform.parent = cardWrapObj.transform;
					effect.transform.localPosition = new Vector3(0, 0.1f, 0.15f);
					effect.transform.localRotation = GetMaskImageRotation();
					effect.transform.localScale = SPINE_DEFAULT_SCALE;
					effect.SetActive(false);
					cardTemp.FrameEffectNormal = effect;

					// ライフアイコン
					var lifeIcon = GameMgr.GetIns().GetPrefabMgrIns().CloneObjectToParent(slBattleLoad.LifePoolIcon, BattleMgrBase.GetIns().m_Battle3DContainer);
					lifeIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					lifeIcon.transform.parent = shieldObj.transform;
					lifeIcon.transform.localPosition = GetLifeIconPosition();

					// カードスケール倍率
					cardWrapObj.transform.localScale = new Vector3(80f, 80f, 25f);
					cardCollider.transform.localScale = new Vector3(80f, 80f, 25f);
					CardMaster.CardParameter classParameter = CardMaster.GetInstance().GetCardParameterFromId(0);
					var lifeLabel = lifeIcon.transform.FindChild("LifeLabel").GetComponent<UILabel>();
					cardTemp.LifeLabelTemp = lifeLabel;
					// The starting life shown comes from card parameter id 0, not from charaPrm.
					lifeLabel.text = classParameter.Life.ToString();

					// カードマスク
					_maskSprite = new GameObject().AddComponent<SpriteRenderer>();
					_maskSprite.sprite = ResourcesManager.LoadObject<Sprite>(ResourcesManager.GetAssetTypePath("tx_encampment_mask", ResourcesManager.AssetLoadPathType.ClassCharaTexture), true, false);
					_maskMaterial = GameObject.Instantiate(ResourcesManager.LoadObject<Material>(ResourcesManager.GetAssetTypePath("mt_encampment_mask", ResourcesManager.AssetLoadPathType.ClassCharaMaterial), true, false));
					_maskMaterial.SetInt("_Stencil", GetStencil());
					_maskSprite.material = _maskMaterial;
					_maskSprite.transform.parent = cardWrapObj.transform;
					_maskSprite.transform.localPosition = GetMaskImagePosition();
					_maskSprite.transform.localScale = Vector3.one * 0.46f;
					_maskSprite.gameObject.layer = 10;
					_maskSprite.sortingOrder = GetMaskSortingOrder();
					_maskSprite.name = "SpineMask";
					_maskSprite.transform.localRotation = GetMaskImageRotation();
					// カードマスクアウト
					_maskOutSprite = new GameObject().AddComponent<SpriteRenderer>();
					_maskOutSprite.sprite = ResourcesManager.LoadObject<Sprite>(ResourcesManager.GetAssetTypePath("tx_encampment_mask_out", ResourcesManager.AssetLoadPathType.ClassCharaTexture), true, false);
					_maskOutSprite.material = _maskMaterial;
					_maskOutSprite.transform.parent = cardWrapObj.transform;
					_maskOutSprite.transform.localPosition = GetMaskImagePosition();
					_maskOutSprite.transform.localScale = new Vector3(30f, 30f, 1);
					_maskOutSprite.gameObject.layer = 10;
					_maskOutSprite.sortingOrder = GetMaskSortingOrder();
					_maskOutSprite.name = "SpineMaskOut";
					_maskOutSprite.gameObject.SetActive(false);

					_spineObject = null;
					// The skin id is the asset name; if nothing loads, the spine fields stay null
					// and the motion and face methods return early.
					var spine = ResourcesManager.LoadObject<GameObject>(ResourcesManager.GetAssetTypePath(GetSkinId().ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSpine), true, false);
					if(null != spine) {
						_spineObject = GameObject.Instantiate(spine);
						_animationTransform = _spineObject.transform.FindChild(ANIMATION_TRANSFORM_NAME);
						Transform transform = _spineObject.transform;
						transform.parent = cardWrapObj.transform;
						transform.localPosition = GetSpinePosition();
						// Runs after _animationTransform is set, because the enemy
						// ConvertSpineScale reads that transform.
						transform.localScale = ConvertSpineScale(transform.localScale);

						_skeletonAnimator = transform.GetComponentInChildren<Spine.Unity.SkeletonAnimator>();
						_skeletonAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = GetSpineSortingOrder();

						_animator = transform.GetComponentInChildren<Animator>();
						_animator.speed = 1f;
						// The renderer's material is copied before _Stencil is set, then put back
						// on the renderer.
						_spineMaterial = GameObject.Instantiate(_skeletonAnimator.GetComponent<MeshRenderer>().material);
						_spineMaterial.SetInt("_Stencil", GetStencil());
						_skeletonAnimator.GetComponent<MeshRenderer>().material = _spineMaterial;
					}

					// Each message prefab is loaded, added as an NGUI child of the battle UI
					// container, and hidden until a Show method runs.
					GameMgr.PrefabMgrIns().Load("UI/Battle/EmotionMessage");
					_emotionLabel = NGUITools.AddChild(BattleMgrBase.GetIns().m_BtlUIContainer, GameMgr.PrefabMgrIns().Get("UI/Battle/EmotionMessage"));
					_emotionLabel.SetActive(false);
					GameMgr.PrefabMgrIns().Load("UI/Battle/EnvironmentMessage");
					_enviromentLabel = NGUITools.AddChild(BattleMgrBase.GetIns().m_BtlUIContainer, GameMgr.PrefabMgrIns().Get("UI/Battle/EnvironmentMessage"));
					_enviromentLabel.SetActive(false);

					GameObject.SetActive(false);
				});
		}

		/// <summary>
		/// Destroys the spine and drops the references, so later motion and face calls return
		/// early; the mask sprites keep the material they were given.
		/// </summary>
		public void ClearSpineObject() {
			if(null != _spineObject) {
				GameObject.Destroy(_spineObject);
			}
			_spineObject = null;
			_skeletonAnimator = null;
			_animator = null;
			_spineMaterial = null;
			_maskMaterial = null;
		}

		public void PlayMotion(ClassCharaPrm.MotionType motionType) {
			// Skipped entirely while the battle is in recovery.
			if(BattleMgrBase.GetIns().IsRecovery) return;

			if(!_isAnimation || null == _animator) return;
			// The trigger name is the enum name; WaitMotionEnd then puts the face back to skin_01.
			_animator.SetTrigger(motionType.ToString());
			BattleCoroutine.GetInstance().StartCoroutine(WaitMotionEnd());
		}

		/// <summary>
		/// Waits one frame so the animator reports the triggered state, then waits for that state's
		/// length, minus the current frame time. For example, a 2 s clip with deltaTime 0.016 waits
		/// 1.984 s, and a 2 s idle state waits 0.984 s.
		/// </summary>
		IEnumerator WaitMotionEnd() {
			// 待たないとモーションがキャンセルされる
			yield return null;

			float waitTime = 0;
			if(GetCurrentClipIsName(ClassCharaPrm.MotionType.idle)) {
				// 現在のモーションがidleだった場合、idleを途中で抜けるため秒数的にはidleの半分で抜ける
				waitTime = _animator.GetCurrentAnimatorStateInfo(0).length * 0.5f;
			} else {
				waitTime = _animator.GetCurrentAnimatorStateInfo(0).length;
			}
			// Updateが終わった後にアニメーションは完了とするためTimeを差し引く
			waitTime -= Time.deltaTime;
			yield return new WaitForSeconds(waitTime);

			// モーションの終了時にスキン01に戻す
			ChangeFace(ClassCharaPrm.FaceType.skin_01);
		}

		public void ChangeFace(ClassCharaPrm.FaceType faceType) {
			// リカバリ中は処理をスキップ
			if(BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().IsRecovery) return;
			if(!_isAnimation || null == _skeletonAnimator) return;
			BattleCoroutine.GetInstance().StartCoroutine(WaitChangeFace(faceType));
		}

		IEnumerator WaitChangeFace(ClassCharaPrm.FaceType faceType) {
			// 待たないと MissingReferenceExceptio が出る
			yield return null;
			// The Spine skin name equals the enum name, for example skin_01.
			_skeletonAnimator.skeleton.SetSkin(faceType.ToString());
		}

		/// <summary>
		/// The flag is stored even without an animator, and turning the object off and on restarts
		/// the Animator before it is enabled or disabled.
		/// </summary>
		public void SetAnimationEnable(bool enable) {
			_isAnimation = enable;

			if(null == _animator) return;
			_animator.gameObject.SetActive(false);
			_animator.gameObject.SetActive(true);
			if(_isAnimation) {
				_animator.enabled = true;
			} else {
				// Disabling assumes _skeletonAnimator is set whenever _animator is, since both
				// come from the same spine object.
				_animator.enabled = false;
				// スキンを戻しておく
				_skeletonAnimator.skeleton.SetSkin(ClassCharaPrm.FaceType.skin_01.ToString());
			}
		}

		/// <summary>
		/// Voice loading and playback are passed straight to the LeaderVoiceManager created in the
		/// constructor.
		/// </summary>
		public VfxBase CreateLoadVoiceResource(string voiceId) {
 			return _leaderVoiceManager.CreateLoadResouceVfx(voiceId);
 		}
 
 		public VfxBase PlayVoice(string voiceId, bool forcePlay = false) {
 			return _leaderVoiceManager.CreatePlayVfx(voiceId, forcePlay);
 		}
 
 		/// <summary>
 		/// MessagePosition is read when the vfx runs, so the player position follows the current
 		/// screen size.
 		/// </summary>
 		public VfxBase ShowVoiceMessage(string text) {
 			return InstantVfx.Create(() => {
					//テクスチャ前面に出す
					_emotionLabel.layer = LayerMask.NameToLayer("FrontUI");
					_emotionLabel.SetActive(true);
					_emotionLabel.transform.FindChild("Scale/MessageLabel").GetComponent<UILabel>().text = text;
					_emotionLabel.transform.position = MessagePosition;
 				});
 		}
 
 		public VfxBase HideVoiceMessage() {
 			return InstantVfx.Create(() => {
					_emotionLabel.SetActive(false);
 				});
 		}

		public VfxBase ShowEnviromentMessage(string text) {
			return InstantVfx.Create(() => {
				//テクスチャ前面に出す
				_enviromentLabel.layer = LayerMask.NameToLayer("FrontUI");
				_enviromentLabel.SetActive(true);
				_enviromentLabel.transform.FindChild("Scale/MessageLabel").GetComponent<UILabel>().text = text;
				_enviromentLabel.transform.position = MessagePosition;
			});
		}

		public VfxBase HideEnviromentMessage() {
			return InstantVfx.Create(() => {
				// Only this hide checks for null; the Show methods and HideVoiceMessage expect the
				// labels built by CreateLoadResouceVfx.
				if(null != _enviromentLabel) {
					_enviromentLabel.SetActive(false);
				}
			});
		}

		/// <summary>
		/// Lifts the character out of its frame: shows the mask-out sprite and raises the spine
		/// sorting order to 1000. Over 0.3 s it also moves the spine to (3, 2, -5) plus the
		/// animation transform offset and scales it to 1.3x. For example, an offset of (0, 0, 0)
		/// moves it to (3, 2, -5).
		/// </summary>
		public void OutFrame() {
			if(!_isAnimation) return;
			_maskOutSprite.gameObject.SetActive(true);
			if(null != _skeletonAnimator) {
				_skeletonAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = 1000;
			}

			if(null != _spineObject) {
				// モーションを中断させるためアニメーションパスの左右移動を使っている 0と-0は違うためプラスマイナス
				iTween.MoveTo(_spineObject, iTween.Hash("position", new Vector3(3, 2, -5) + _animationTransform.localPosition, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
				iTween.ScaleTo(_spineObject, iTween.Hash("scale", SPINE_DEFAULT_SCALE * 1.3f, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
			}
		}

		/// <summary>
		/// Not gated by _isAnimation, so it also runs after an OutFrame that returned early.
		/// </summary>
		public void IntoFrame() {
			BattleCoroutine.GetInstance().StartCoroutine(WaitReturnFrame());
		}

		IEnumerator WaitReturnFrame() {
			if(null != _spineObject) {
				// MoveToを使用した時点でポジションオーバーライドが行われてアニメーションが効かなくなる
				// ポジションを行う場合はMoveで職権をなげる必要がある
				iTween.MoveTo(_spineObject, iTween.Hash("position", GetSpinePosition(), "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
				iTween.ScaleTo(_spineObject, iTween.Hash("scale", SPINE_DEFAULT_SCALE, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));
			}
			// Waits the same 0.3 s as the tweens before restoring the subclass sorting order and
			// hiding the mask-out.
			yield return new WaitForSeconds(0.3f);
			if(null != _skeletonAnimator) {
				_skeletonAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = GetSpineSortingOrder();
			}
			_maskOutSprite.gameObject.SetActive(false);
		}


		/// <summary>
		/// Length in seconds of the current state on animator layer 0, or 0 when there is no
		/// animator.
		/// </summary>
		public float GetCurrentClipTime() {
			if(null == _animator) {
				return 0;
			}
			return _animator.GetCurrentAnimatorStateInfo(0).length;
		}

		/// <summary>
		/// Compares the layer 0 state with the enum name, and gives false when there is no
		/// animator.
		/// </summary>
		public bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType) {
			if(null == _animator) {
				return false;
			}

			return _animator.GetCurrentAnimatorStateInfo(0).IsName(motionType.ToString());
		}
	}
}
