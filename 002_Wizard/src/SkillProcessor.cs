using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Queues the skills that events set off and runs them in order. A skill that sets off more
/// skills (a destroy that sets off last words) queues them here; they run after it, until the
/// queue is empty.
/// </summary>
public class SkillProcessor
{
	private readonly LinkedList<SkillTriggerInfo> _queue = new LinkedList<SkillTriggerInfo>();

	public SkillProcessor()
	{
	}

	public bool IsEmpty { get { return _queue.Count == 0; } }

	/// <summary>
	/// Queues an info; an interrupting one runs before those already waiting.
	/// </summary>
	public void Register(SkillTriggerInfo info, bool isInterrupt)
	{
		if (info == null || info.IsEmpty)
		{
			return;
		}
		if (isInterrupt)
		{
			_queue.AddFirst(info);
		}
		else
		{
			_queue.AddLast(info);
		}
	}

	/// <summary>
	/// Runs every queued skill, and what they set off, and returns their presentation in order.
	/// </summary>
	public VfxBase Process()
	{
		var vfx = SequentialVfxPlayer.Create();
		int guard = 0;
		while (_queue.Count > 0 && guard++ < 10000)
		{
			var info = _queue.First.Value;
			_queue.RemoveFirst();
			foreach (var skill in info.Skills)
			{
				vfx.Register(Run(skill, info));
				var player = skill.SkillPrm.selfBattlePlayer;
				if (player != null && player._battleMgr.IsBattleEndDecided)
				{
					_queue.Clear();
					return vfx;
				}
			}
		}
		return vfx;
	}

	private VfxBase Run(SkillBase skill, SkillTriggerInfo info)
	{
		var owner = skill.SkillPrm.ownerCard;
		var self = skill.SkillPrm.selfBattlePlayer;
		var opponent = skill.SkillPrm.opponentBattlePlayer;
		if (self == null || opponent == null)
		{
			return NullVfx.GetInstance();
		}
		// A card that left play loses what its skills would still do, last words aside.
		if (owner.IsSkillLosed && skill.OnWhenDestroyStart == null)
		{
			return NullVfx.GetInstance();
		}
		var pair = new BattlePlayerReadOnlyInfoPair(self, opponent);
		SkillCollectionBase.SetupOptionValue(skill.OptionValue, pair, info.Option, owner);
		if (!skill.CheckCondition(pair, owner, info.Option))
		{
			return NullVfx.GetInstance();
		}
		if (skill.PreprocessList.Any(p => !p.CanExecute(skill)))
		{
			return NullVfx.GetInstance();
		}
		var targets = skill.DecideTargets(pair, info.Option, info.SelectedCards, self.Random);
		if (targets.Count == 0 && !skill.IsAllowDestroyTarget && NeedsTargets(skill))
		{
			return NullVfx.GetInstance();
		}
		foreach (var preprocess in skill.PreprocessList)
		{
			preprocess.Execute(skill, this);
		}
		self.LastTargets = targets;
		var parameter = new CallParameter(targets, this, info.Option);
		var vfx = skill.Execute(parameter);
		self.NotifySkillActivated(skill, targets);
		return vfx;
	}

	/// <summary>
	/// Skills acting on a side rather than on cards (draw, summon...) run without targets; the
	/// others do nothing without one.
	/// </summary>
	private static readonly HashSet<string> SideSkillNames = new HashSet<string>
	{
		"draw", "summon_token", "summon_card", "change_deck", "cant_play", "special_win", "change_cemetery", "select",
	};

	private static bool NeedsTargets(SkillBase skill)
	{
		return !SideSkillNames.Contains(skill.SkillName);
	}
}
