/*
 * Plays the prologue scene: intro text is typed out, then an optional class character animates in
 * and the game moves to the next scene. onFirstStart moves the character widgets off their
 * recorded positions and loads the character asset. Once the load completes, it wires the
 * callbacks and starts the text after two seconds. StateNum steps through the flow: a tap at 0
 * finishes the text, the typewriter's finish sets 1, a tap at 1 starts RunPrologue and sets 2, and
 * a tap at 2 skips to the next scene. SetUseClassChar takes effect on loading only if called
 * before onFirstStart.
 */
using UnityEngine;
using Cute;

using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
	public class Prologue : UIBase
	{
		// static
		static readonly string CUESHEETNAME_PROLOGUE = "se_st_prologue";

		// Var
		[SerializeField]
		private SpriteRenderer Bg;
		[SerializeField]
		private UIButton BgArea;
		[SerializeField]
		private ParticleSystem BgEffect;
		[SerializeField]
		private UILabel								m_PrologueLabel;				///< テキストラベル
		[SerializeField]
		private TypewriterEffect					m_PrologueTypeWriter;			///< タイプライター
		[SerializeField]
		private ClassInfoParts _classInfo;
		
		[SerializeField]
		private UIPanel								ClassInfo;
		[SerializeField]
		private UITexture							ClassChar;
		[SerializeField]
		private UISprite TapIcon;

		/// <summary>
		/// Keyed positions saved at start. Every tween moves relative to these, so none of them
		/// depends on the offsets applied here.
		/// </summary>
		private IDictionary<string, Vector3> defPosList = new Dictionary<string, Vector3>();

		private int StateNum;
		/// <summary>
		/// Created once so that StartCoroutine and StopCoroutine act on the same enumerator.
		/// </summary>
		private IEnumerator _prologueCoroutine;

		private bool _isUseClassChar = true;
		private UIManager.ViewScene _nextScene = UIManager.ViewScene.Scenario;

		public override void onFirstStart()
		{
			_prologueCoroutine = RunPrologue();

			defPosList["ClassChar"] = ClassChar.transform.localPosition;
			defPosList["ClassInfo"] = ClassInfo.transform.localPosition;

			// Hide chara UI, (so that can we animate its appearance)
			ClassChar.transform.localPosition = defPosList["ClassChar"] + Vector3.right * 1500f;
			// The character starts 1500 units to the right and the info panel 250 units to the
			// left, and the panel is also fully transparent.
			ClassInfo.transform.localPosition = defPosList["ClassInfo"] + Vector3.left * 250f;

			ClassInfo.alpha = 0;

			// Hide bg
			Bg.color = new Color(0.5f, 0.5f, 0.5f);

			// Kept inactive until StartPrologue enables it, so the text does not begin before the
			// scene is shown.
			m_PrologueTypeWriter.gameObject.SetActive(false);

			TapIcon.alpha = 0f;
			TapIcon.gameObject.SetActive(false);

			var AssetPathList = new List<string>();
			// Without the class character, an empty group is loaded and the sound sheet is
			// skipped, but the callback still runs.
			if (_isUseClassChar)
			{
				AssetPathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(AreaSelectUI.SELECT_QUEST_CLASS_ID.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase));

				// Load SE
				GameMgr.GetIns().GetSoundMgrIns().LoadSe(CUESHEETNAME_PROLOGUE, null);
			}

			StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(AssetPathList, () =>
			{
				// These paths are added to the shared list that RunPrologue later passes to
				// PlayVoice.
				Cute.Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(AssetPathList);

				if (_isUseClassChar)
				{
					ClassChar.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(AreaSelectUI.SELECT_QUEST_CLASS_ID.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false) as Texture;

					_classInfo.InitByCharaId(AreaSelectUI.SELECT_QUEST_CLASS_ID);
				}

				m_PrologueLabel.text = Data.SystemText.Get("Story_0021");

				// Set replaces any existing handlers rather than adding to them.
				EventDelegate.Set(m_PrologueTypeWriter.onFinished, new EventDelegate.Callback(OnFinishPrologue));
				EventDelegate.Set(BgArea.onClick, new EventDelegate.Callback(OnClickBgArea));
				
				BgEffect.gameObject.SetActive(true);

				UIManager.GetInstance().OnReadyViewScene(true);

				// Start prologue text after 2 seconds
				StartCoroutine(StartPrologue());
			}, true));
		}
		
		protected override void onClose()
		{
			GameMgr.GetIns().GetSoundMgrIns().UnloadSe(CUESHEETNAME_PROLOGUE);
		}
		
		//-------------------------------------------------
		private IEnumerator StartPrologue()
		{
			yield return new WaitForSeconds(2f);
			m_PrologueTypeWriter.gameObject.SetActive(true);
		}

		private void OnFinishPrologue()
		{
			// From here, a tap advances the scene instead of finishing the text.
			StateNum = 1;

			TapIcon.gameObject.SetActive(true);
		}

		private IEnumerator RunPrologue()
		{
			// Dim down the "flash"
			TweenAlpha.Begin(m_PrologueLabel.gameObject, 1f, 0f);

			yield return new WaitForSeconds(1f);

			// Without the class character, the coroutine goes straight to the scene change after
			// the fade.
			if (_isUseClassChar)
			{
				// Show the background
				TweenColor.Begin(this.Bg.gameObject, 0.5f, Color.white);

				// After a while, then bring the character graphic onto the screen
				TweenAlpha.Begin(ClassInfo.gameObject, 0.5f, 1);

				// Entrance path: the character moves from +1500 to +50 in 0.3 s, drifts back to
				// its saved position over 3 s, then exits to -1000 in 0.5 s. The info panel
				// follows -250, -50, 0, +600 on the same timing.
				iTween.MoveTo(ClassChar.gameObject, iTween.Hash(
							"position", defPosList["ClassChar"] + Vector3.right * 50f,
							"time", 0.3f,
							"islocal", true,
							"easetype", iTween.EaseType.easeOutQuad
					));

				iTween.MoveTo(ClassInfo.gameObject, iTween.Hash(
							"position", defPosList["ClassInfo"] + Vector3.left * 50f,
							"time", 0.3f,
							"islocal", true,
							"easetype", iTween.EaseType.easeOutQuad
					));

				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_PROLOGUE_CHAR_APPEAR);

				yield return new WaitForSeconds(0.3f);

				var pathList = Cute.Toolbox.ResourcesManager.BattleListAssetPathList;

				// Play voice
				GameMgr.GetIns().GetSoundMgrIns().PlayVoice(ClassCharaPrm.EmotionType.SELECT, (int)AreaSelectUI.SELECT_QUEST_CLASS_ID, pathList);

				// Play charcter name particle
				GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_PROLOGUE_NAME_1, ClassInfo.transform.position);

				iTween.MoveTo(ClassChar.gameObject, iTween.Hash(
							"position", defPosList["ClassChar"],
							"time", 3f,
							"islocal", true,
							"easetype", iTween.EaseType.linear
					));

				iTween.MoveTo(ClassInfo.gameObject, iTween.Hash(
							"position", defPosList["ClassInfo"],
							"time", 3f,
							"islocal", true,
							"easetype", iTween.EaseType.linear
					));

				// Play appear effect SE
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_PROLOGUE_CHAR_APPEAR_EFFECT);

				yield return new WaitForSeconds(3f);

				// Move the character graphic off the screen before going to the next screen
				iTween.MoveTo(ClassChar.gameObject, iTween.Hash(
							"position", defPosList["ClassChar"] + (Vector3.left * 1000f),
							"time", 0.5f,
							"islocal", true,
							"easetype", iTween.EaseType.easeInExpo
					));
				
				iTween.MoveTo(ClassInfo.gameObject, iTween.Hash(
							"position", defPosList["ClassInfo"] + (Vector3.right * 600f),
							"time", 0.5f,
							"islocal", true,
							"easetype", iTween.EaseType.easeInExpo
					));

				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_PROLOGUE_CHAR_LEAVE);
			}

			GoToNextScene();

			// Returns the tap state to its starting value.
			StateNum = 0;
		}

		private void OnClickBgArea()
		{
			switch (StateNum)
			{
			// End of text feeding
			case 0:
				// A tap while text is still typing completes it at once. The typewriter's finish
				// event then moves StateNum to 1.
				m_PrologueTypeWriter.Finish();
				break;
			// Tap to Next
			case 1:
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_FEED_TEXT);

				TapIcon.alpha = 0f;
				TapIcon.gameObject.SetActive(false);

				if (!_isUseClassChar) 
				{
					// This report is sent only when the prologue runs without the class character.
					Wizard.Battle.Tutorial.TutorialBattleMgrBase.ReportSuccessfulActionToServer(0, 2);
				}

				// Setting StateNum to 2 means the next tap skips the rest of the animation.
				StartCoroutine(_prologueCoroutine);
				StateNum = 2;
				break;
			// Skip to next scene
			case 2:
				// Stops the shared enumerator mid-animation and changes scene straight away.
				StopCoroutine(_prologueCoroutine);
				GoToNextScene();
				StateNum = 0;
				break;
			}
		}

		private void GoToNextScene()
		{
			var changeViewSceneParam = new UIManager.ChangeViewSceneParam();
			changeViewSceneParam.IsDestroy_CurrentView = true;

			// Only Scenario and AreaSelect lead anywhere. Any other value of _nextScene leaves the
			// current view in place.
			if(_nextScene == UIManager.ViewScene.Scenario)
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, changeViewSceneParam);
			}
			else if (_nextScene == UIManager.ViewScene.AreaSelect)
			{
				// The area select screen is put in tutorial mode before it is opened.
				AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Tutorial;
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect, changeViewSceneParam);
			}
		}

		public void SetUseClassChar(bool isUse)
		{
			_isUseClassChar = isUse;
		}

		public bool GetUseClassChar()
		{
			return _isUseClassChar;
		}

		public void SetNextScene(UIManager.ViewScene nextScene)
		{
			_nextScene = nextScene; 
		}

		public UIManager.ViewScene GetNextScene()
		{
			return _nextScene;
		}
	}
}
