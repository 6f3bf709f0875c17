using System.Collections.Generic;
using Wizard.Battle.Operation;
using Wizard.BattleMgr;

namespace Wizard.AutoTest
{
	/// <summary>
	/// A battle on this device whose operations come from a list of commands (a recorded or
	/// written battle) instead of touch and AI: each frame the next command runs once the vfx
	/// of the one before have played.
	/// </summary>
	public class AutoTestBattleMgr : SingleBattleMgr
	{
		/// <summary>
		/// A card as a command names it. The text may give the side and index itself, as
		/// "P3" (the player's card 3) or "E0" (the enemy's leader), with an optional ":name";
		/// otherwise it is the name (or card id) and the numbers give side (1: the player),
		/// index, cost, attack and life.
		/// </summary>
		public class CardInfo
		{
			public CardInfo(string text, int isPlayer, int index, int cost, int atk, int life)
			{
				Name = text ?? string.Empty;
				IsPlayer = isPlayer != 0;
				Index = index;
				Cost = cost;
				Atk = atk;
				Life = life;
				var match = System.Text.RegularExpressions.Regex.Match(Name, @"^([PE])(\d+)(?::(.*))?$");
				if (match.Success)
				{
					IsPlayer = match.Groups[1].Value == "P";
					Index = int.Parse(match.Groups[2].Value);
					Name = match.Groups[3].Success ? match.Groups[3].Value : string.Empty;
				}
			}

			public string Name { get; private set; }
			public bool IsPlayer { get; private set; }
			public int Index { get; private set; }
			public int Cost { get; private set; }
			public int Atk { get; private set; }
			public int Life { get; private set; }
		}

		private readonly Queue<IOperationCommand> _commands = new Queue<IOperationCommand>();
		private IOperationCommand _current;

		public AutoTestBattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			if (_current != null)
			{
				_current.Update(dt);
				if (!_current.IsEnd)
				{
					return;
				}
				_current = null;
			}
			if (_commands.Count > 0 && VfxMgr.IsEnd && !IsBattleEnd)
			{
				_current = _commands.Dequeue();
				_current.Operation(this);
			}
		}
	}
}
