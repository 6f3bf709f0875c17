/*
 * Replays an evolve action described by JSON. It finds the named card on its owner's field,
 * resolves any recorded skill targets and queues the evolution effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Cute;
using Wizard;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Operation;
using Wizard.Battle;
using Wizard.Battle.Skill;
namespace Wizard.Battle.Operation
{
	/// <summary>
	/// 進化を行うコマンド
	/// </summary>
	public class EvolveOperationCommand : SkillOperationCommandBase
	{
		public EvolveOperationCommand (JsonData actionJsonData)
			: base(actionJsonData)
		{
		}
		
		public override void Operation (BattleMgrBase battleMgr)
		{
			BattlePlayerBase myPlayer = battleMgr.GetBattlePlayer(m_cardInfo.IsPlayer);
			// SingleOrDefault throws if two field cards share the index; if none matches, the
			// result is null and the check below raises an exception.
			BattleCardBase card = myPlayer.InPlayCards.SingleOrDefault(c => c.Index == m_cardInfo.Index);
			if (card == null) {
				throw new Exception("場に " + m_cardInfo.Name + " が見つかりませんでした" );
			}
			
			// Summon info is set up before the evolution runs.
			SetupSkillSummon();
			
			// 対象選択のスキルがあるか
			bool isUserSelect = card.EvolutionSkills.Any(s => s.IsUserSelectType); 
			
			List<BattleCardBase> selectTargetList = null;
			// Targets are resolved only when an evolution skill asks the user to choose and
			// targets were recorded; otherwise null is passed.
			if (isUserSelect && m_skillTargetInfoList.Any()) {
				//対象も設定されているはず。
				selectTargetList = new List<BattleCardBase>();
				
				foreach (SkillTargetInfo info in m_skillTargetInfoList) {
					var targetCardInfo = info.TargetCard;
					BattlePlayerBase selectTargetPlayer = battleMgr.GetBattlePlayer(targetCardInfo.IsPlayer);
					// Single throws unless exactly one class or field card of that side has the
					// recorded index.
					BattleCardBase targetCard = selectTargetPlayer.ClassAndInPlayCardList.Single(c => c.Index == targetCardInfo.Index);
					selectTargetList.Add(targetCard);
				}
			}
			VfxBase vfx = battleMgr.OperateMgr.EvolutionCard(card, m_cardInfo.IsPlayer, selectTargetList);
			
			battleMgr.VfxMgr.RegisterSequentialVfx(vfx);
		}
		
		public override string ToString ()
		{
			return "Operation evolve " + m_cardInfo.Name;
		}
	}
}
