using System.Collections.Generic;
using System.Linq;
using LitJson;
using Wizard.AutoTest;

namespace Wizard.Battle.Operation
{
	/// <summary>
	/// An operation of a card that may name the targets of its skills and the tokens they make:
	/// {"card": {"name", "is_player", "index"}, "targets": ["name", ...], "summon": "id,id"}.
	/// </summary>
	public abstract class SkillOperationCommandBase : IOperationCommand
	{
		protected readonly JsonData _actionJsonData;
		protected AutoTestBattleMgr.CardInfo m_cardInfo;
		protected List<SkillTargetInfo> m_skillTargetInfoList = new List<SkillTargetInfo>();
		protected SkillSummonInfo m_skillSummonInfo;

		protected SkillOperationCommandBase(JsonData actionJsonData)
		{
			_actionJsonData = actionJsonData;
			var card = actionJsonData["card"];
			m_cardInfo = new AutoTestBattleMgr.CardInfo(
				card["name"].ToString(),
				card.ContainsKey("is_player") ? (int)card["is_player"] : 1,
				card.ContainsKey("index") ? (int)card["index"] : -1,
				0, 0, 0);
			if (actionJsonData.ContainsKey("targets"))
			{
				var targets = actionJsonData["targets"];
				for (int i = 0; i < targets.Count; i++)
				{
					m_skillTargetInfoList.Add(new SkillTargetInfo(m_cardInfo, targets[i].ToString()));
				}
			}
		}

		public virtual bool IsEnd { get { return true; } }

		public abstract void Operation(BattleMgrBase battleMgr);

		public virtual void Update(float dt)
		{
		}

		/// <summary>
		/// Reads the tokens the operation's skills make, when the action names them.
		/// </summary>
		protected void SetupSkillSummon()
		{
			if (_actionJsonData.ContainsKey("summon"))
			{
				m_skillSummonInfo = new SkillSummonInfo(m_cardInfo, _actionJsonData["summon"].ToString());
			}
		}
	}
}
