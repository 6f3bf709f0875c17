/*
 * Lets the player pick the target of a card's skill by touching a highlighted card. The
 * constructor takes the first skill, plus any following necromance skills, off the shared skill
 * list. Start asks the last skill taken which cards can be chosen and plays the selection display.
 * Update waits for a click or release and records the touched target, or stops if nothing valid
 * was hit. End commits or cancels the choice. It then chains a new instance while skills remain,
 * or hands off to a play or evolution processor. The same skill list and selected-card list pass
 * down the chain, so each instance consumes skills and appends targets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Hand;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class SkillTargetSelectTouchProcessor : ITouchProcessor
	{
		protected BattleCardBase _selectedCard;
		protected readonly BattleCardBase _actCard;
		protected readonly InputMgr _inputMgr;
		protected readonly OperateMgr _operateMgr;
		protected readonly BattlePlayer _battlePlayer;
		/// <summary>
		/// This flag is raised only by the effect that Start returns.
		/// </summary>
		protected bool _isSelectNow;

		private readonly VfxMgr _predictionVfxMgr;
		private readonly BattleMgrBase _battleManager;

		private IEnumerable<BattleCardBase> _targetCards;
		private IEnumerable<GameObject> _targetCardObjects;
		private bool _stopSelectFlag;

		private SkillBase _selectSkill;
		private List<SkillBase> _selectSkills;
		/// <summary>
		/// Counts the skills taken off the list for this instance, and Update adds the chosen
		/// target once per skill taken. Example: with the list [A normal, B necromance, C normal],
		/// A and B are taken, so the count is 2. One touch then adds the same card twice, and [C]
		/// is left for the next instance.
		/// </summary>
		private int _extractionSelectSkillCount;

		private List<BattleCardBase> _selectedCards;

		private bool _selectCompleteFlag;

		private bool _isEvolve;

		private bool _isShowMassage;

		private int _selectCardCount;

		// イベント
		public event Func<BattleCardBase, BattleCardBase, VfxBase> OnFocusTarget;
		public event Func<VfxBase> OnUnfocusTarget;

		protected bool IsSelectNow
		{
			// While the battle manager is in recovery, Update treats selection as active even if
			// the Start effect has not run.
			get { return BattleMgrBase.GetIns().IsRecovery || _isSelectNow; }
		}

		public SkillTargetSelectTouchProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, InputMgr inputMgr,
			List<SkillBase> selectSkills, VfxMgr predictionVfxMgr, List<BattleCardBase> selectCards,bool isEvolve
		)
		{
			_battleManager = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_operateMgr = battleMgr.OperateMgr;
			_actCard = actCard;
			_inputMgr = inputMgr;
			_predictionVfxMgr = predictionVfxMgr;
			_isEvolve = isEvolve;
			// A null list marks the first instance in a chain, which clears both players'
			// LastTarget; later instances reuse the passed list so targets accumulate.
			if (selectCards == null)
			{
				_actCard.SelfBattlePlayer.LastTarget.Clear();
				_actCard.OpponentBattlePlayer.LastTarget.Clear();
				_selectedCards = new List<BattleCardBase>();
			}
			else
			{
				_selectedCards = selectCards;
			}
			_selectSkills = selectSkills;
			// This must run after _selectSkills is assigned, because it removes entries from that
			// list.
			ExtractionSelectSkill();
			_battlePlayer.PlayerBattleView.RegisterPlayCard(_actCard);
		}

		public VfxBase Start()
		{
			var isSelfTurn = _battlePlayer.IsSelfTurn;

			//開始時点で相手ターンの場合、処理を行わない
			if (!isSelfTurn)
			{
				_stopSelectFlag = true;
				_selectedCard = null;
				return NullVfx.GetInstance();
			}

			var battlePlayerPair = _battleManager.GetBattlePlayerPair(isSelfTurn);

			// _selectSkill is the last skill extracted, so selectable cards come from that skill.
			var selectableCards = _selectSkill.GetSelectableCards(battlePlayerPair, new SkillConditionCheckerOption());
			// When no card can be chosen, selection completes at once with nothing added to
			// _selectedCards. End then moves on to the next skill or to the hand-off.
			if (!selectableCards.Any())
			{
				selectableCards = null;
				_selectCompleteFlag = true;
				_battlePlayer.BattleView.ClearSelectCardList();
				return NullVfx.GetInstance();
			}

			// This count decides which alert type ShowSelectMessage uses.
			_selectCardCount = selectableCards.Count();
			var isEvolutionSkill = _battlePlayer.PlayerBattleView._isEvolutionSkillSelect;

			ShowSelectMessage();

			var seqVfxPlayer = SequentialVfxPlayer.Create();
			seqVfxPlayer.Register(InstantVfx.Create(() =>
			{
				_isSelectNow = true;
				_battlePlayer._classInfomationUI.SetIsSelect(true);
			})); // SelectNow のセットは、演出再生完了後
			seqVfxPlayer.Register(_battlePlayer.BattleView.StartShowSelect(true, _actCard, _selectSkill, selectableCards,isEvolutionSkill));
			return seqVfxPlayer;
		}

		public VfxBase Update(float dt, Camera camera)
		{
			var isSelfTurn = _battlePlayer.IsSelfTurn;
			// Leaving the turn, opening the menu or forcing the turn to end all stop selection and
			// drop any chosen target.
			var currentTurnBeenForceStopped = _battlePlayer.PlayerBattleView.IsMenuOpen || _battleManager.TouchControl.IsForceTurnEnd == true;

			if (!isSelfTurn || currentTurnBeenForceStopped)
			{
				_stopSelectFlag = true;
				_selectedCard = null;
				return NullVfx.GetInstance();
			}

			// Touches are ignored until the Start effect raises the flag.
			if (!IsSelectNow)
				return NullVfx.GetInstance();

			// Targets are re-read from the view every frame, so they track the current selection
			// list.
			GetTargetCards();

			// With mouse control a click counts; otherwise a touch release does.
			var touch = BattleMgrBase.UseMouseControl ? _inputMgr.IsClick() : _inputMgr.IsUp();

			if (touch)
			{
				_selectedCard = GetSelectedCard(camera);
				if (_selectedCard == null)
				{
					// A touch that misses every target stops selection, and End then cancels
					// instead of committing.
					_stopSelectFlag = true;
					_predictionVfxMgr.RegisterSequentialVfx(OnUnfocusTarget.GetAllFuncVfxResults());
				}
				else
				{
					_selectCompleteFlag = true;
					// The same card is added once per extracted skill, keeping the list aligned
					// with the skills consumed.
					for (int i = 0; i < _extractionSelectSkillCount; i++)
					{
						_selectedCards.Add(_selectedCard);
					}
					_predictionVfxMgr.RegisterSequentialVfx(OnFocusTarget.GetAllFuncVfxResults(_actCard, _selectedCard));
				}
			}

			return NullVfx.GetInstance();
		}

		public virtual VfxWith<ITouchProcessor> End()
		{
			SequentialVfxPlayer seqVfx = SequentialVfxPlayer.Create();
			// 「対象が選択されている状態」の場合、かつターン中断状態ではない場合
			var seqVfxFocus = SequentialVfxPlayer.Create();

			seqVfxFocus.Register(WaitVfx.Create(0.2f));//黒時間
			seqVfxFocus.Register(InstantVfx.Create(() => _battlePlayer._classInfomationUI.SetIsSelect(false))); // 選択状態の解除は、Select演出の終了後に行う
			// A target is committed only if one was touched and selection was not stopped.
			if (_selectedCard != null && !_stopSelectFlag)
			{
				var selectVfx = _operateMgr.BattleCardSelect(_actCard, _selectedCard);
				seqVfx.Register(selectVfx);
			}
			// プレイヤーカードをセットして、対象が選択されていない状態
			else if (_battlePlayer.PlayerBattleView.isSpellSelect())
			{
				_operateMgr.SelectCancel(_actCard, false);
			}
			// すでに演出（Message等）が行われている場合、ターン終了可能条件を満たしているかどうか
			// 他のSetCardProcessorとはTurnEnd時間差がある為、再度ボタンを表示する必要がある
			if (_stopSelectFlag)
				EnableTurnEndButton(); // ボタンを押せるように

			// The focus sequence is appended after the select effect, so the 0.2-second wait and
			// the UI reset follow it.
			seqVfx.Register(seqVfxFocus);

			_predictionVfxMgr.RegisterSequentialVfx(OnUnfocusTarget.GetAllFuncVfxResults());

			ITouchProcessor afterSelectProcessor = null;
			// When selection stopped without completing, no next processor is made and the chain
			// ends.
			if (_selectCompleteFlag)
			{
				if (_selectSkills != null && _selectSkills.Any())
				{
					// Skills remain, so a new instance continues with the same lists and evolve
					// flag.
					afterSelectProcessor = new SkillTargetSelectTouchProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, _predictionVfxMgr, _selectedCards, _isEvolve);
				}
				else
				{
					afterSelectProcessor = CreateAfterSelectTouchProcessor();
					EnableTurnEndButton(); // ボタンを押せるように
				}
			}

			HideSlectMessage();

			if (_battleManager.TouchControl.IsForceTurnEnd)
				seqVfx.Register(InstantVfx.Create(() => _battleManager.BattlePlayer.PlayerBattleView.ForceStopShowSelect()));

			// The view is made touchable again at every End, whatever the outcome.
			_battlePlayer.PlayerBattleView.SetTouchable(true);

			return new VfxWith<ITouchProcessor>(seqVfx, afterSelectProcessor);
		}
		/// <summary>
		/// Chooses the hand-off after the last target: an evolution processor when evolving,
		/// otherwise a play processor, both given the collected targets.
		/// </summary>
		protected ITouchProcessor CreateAfterSelectTouchProcessor()
		{
			if (_isEvolve)
			{
				return new EvolutionCardProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, _selectedCards);
			}
			else
			{
				return new PlayCardProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, _predictionVfxMgr, _selectedCards);
			}
		}
		private BattleCardBase GetSelectedCard(Camera camera)
		{
			// The hit object is a card's "Collider" child, so its parent transform is matched
			// against each card view's transform.
			GameObject selectedObject = OldTouchControl.FindTouchPositionObject(_targetCardObjects, camera);
			if (selectedObject == null)
				return null;
			// SingleOrDefault expects at most one match; more than one matching card would throw.
			return _targetCards.SingleOrDefault(c => c.BattleCardView.Transform == selectedObject.transform.parent);
		}

		public virtual bool CheckIsEnd()
		{
			// Selection ends once a target is chosen, no selectable card exists, or a stop
			// condition was met.
			return _selectCompleteFlag || _stopSelectFlag;
		}

		public void GetTargetCards()
		{
			var selectableCards = _battlePlayer.PlayerBattleView.GetSelectCardList();

			// A null list leaves the previous targets in place.
			if (selectableCards == null)
				return;

			// Both queries are deferred LINQ, so the selectable condition and the collider lookup
			// are evaluated when enumerated at touch time.
			_targetCards = selectableCards.Where(c => c.AreCanBeSelectedConditionsFulfilled);
			_targetCardObjects = _targetCards.Select(c =>
			{
				var cardTransform = c.BattleCardView.Transform;
				// Each target card view is expected to have a child named "Collider".
				var colliderTransform = cardTransform.Find("Collider");
				var gameObject = colliderTransform.gameObject;
				return gameObject;
			});
		}
		/// <summary>
		/// The first skill is always taken, then further skills only while they carry a necromance
		/// preprocess. Each step recurses on the shrinking list.
		/// </summary>
		private void ExtractionSelectSkill()
		{
			if (_selectSkills.Count > 0)
			{
				SkillBase currentSelectSkill = _selectSkills.First();
				if (_selectSkill == null)
				{
					SetSelectSkill(currentSelectSkill);
					ExtractionSelectSkill();
				}
				else if (IsNecromanceSkill(currentSelectSkill))
				{
					SetSelectSkill(currentSelectSkill);
					ExtractionSelectSkill();
				}
			}
		}
		private void SetSelectSkill(SkillBase skill)
		{
			_selectSkill = skill;
			_selectSkills.Remove(_selectSkill);
			_extractionSelectSkillCount++;
		}
		/// <summary>
		/// A skill counts as necromance if any of its preprocesses is SkillPreprocessNecromance.
		/// </summary>
		private bool IsNecromanceSkill(SkillBase skill)
		{
			var necromanceSkillList = skill.PreprocessList.Where(p => p is SkillPreprocessNecromance);
			return necromanceSkillList.Any();
		}
		/// <summary>
		/// クランフィルターテロップ制御
		/// </summary>
		private void ShowSelectMessage()
		{
			var text = string.Empty;

			var isAllFilter = _selectSkill.ApplyCardFilterList.Any(p=> p is SkillAllCardFilter);
			var isClanFilter = _selectSkill.ApplyCardFilterList.Any(p => p is SkillClanFilter);

			if(isAllFilter && isClanFilter)
			{
				var option = string.Empty;
				foreach(var applyCardFilter in _selectSkill.ApplyCardFilterList)
				{
					if(applyCardFilter is SkillClanFilter)
					{
						var clanFilter = applyCardFilter as SkillClanFilter;
						var clanType = clanFilter._clan;
						if(clanType == CardBasePrm.ClanType.CLAN_NOTHING)
						{
							option = clanFilter.GetParameterOptionText();
						}
					}
				}
				if(option == "=")
				{
					var systemText = Data.SystemText;
					text = systemText.Get("Battle_0475");
				}
				else if(option == "!=")
				{
					var systemText = Data.SystemText;
					text = systemText.Get("Battle_0476");
				}
				if(text != string.Empty)
				{
					var battleAlertType = _selectCardCount > 4 ? PanelMgr.BattleAlertType.CardSelectNotClanAlert : PanelMgr.BattleAlertType.CardSelectAlert;
					_battlePlayer.PlayerBattleView.ShowAlert(battleAlertType, false, text);
					_isShowMassage = true;
				}
			}
		}
		private void HideSlectMessage()
		{
			// The alert is hidden only if this instance showed it.
			if(_isShowMassage)
			{
				_battlePlayer.PlayerBattleView.HideAlertDialogue();
			}
		}
		protected void EnableTurnEndButton()
		{
			var playerBattleView = _battlePlayer.PlayerBattleView;
			// The turn end button is shown according to whether the player can end the turn
			// immediately.
			playerBattleView.TurnEndButtonUI.ShowBtn(playerBattleView.CanPlayerEndTurnImmediately);
		}
	}
}
