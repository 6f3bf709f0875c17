using System;
using Wizard;
using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A side's leader. Its card master entry is the leader card of its class (char_type CLASS); its
/// life is the leader's life, 20 unless the battle sets another maximum.
/// </summary>
public class ClassBattleCardBase : BattleCardBase
{
	public const int DEFAULT_MAX_LIFE = 20;

	private readonly int _maxLife;

	/// <summary>
	/// Raised when the leader's life crosses half (the flag: it is now at half or less).
	/// </summary>
	public event Func<bool, VfxBase> OnBerserkCheck;

	public ClassBattleCardBase(BuildInfo buildInfo, int charaId, int maxLife)
		: base(buildInfo)
	{
		CharaId = charaId;
		_maxLife = maxLife > 0 ? maxLife : DEFAULT_MAX_LIFE;
		CurrentPlace = Place.InPlay;
	}

	/// <summary>
	/// A class's leader card has the class id as its card id (card 0 stands for any class the
	/// card master has no leader card of).
	/// </summary>
	public static int GetClassCardId(int classId)
	{
		return CardMaster.GetInstance().GetCardParameterFromId(classId) != null ? classId : 0;
	}

	public int CharaId { get; private set; }

	public override bool IsUnit { get { return false; } }
	public override bool IsSpell { get { return false; } }
	public override bool IsField { get { return false; } }
	public override bool IsChantField { get { return false; } }
	public override bool IsClass { get { return true; } }
	public override bool IsDead { get { return Life <= 0; } }

	public override int BaseAtk { get { return 0; } }
	public override int BaseMaxLife { get { return _maxLife; } }

	public override bool IsForceBerserk
	{
		get { return SkillApplyInformation.ForceBerserkCount > 0; }
	}

	public IClassBattleCardView ClassBattleCardView
	{
		get { return BattleCardView as IClassBattleCardView; }
	}

	protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
	{
		if (isNullView)
		{
			return new NullClassBattleCardView(buildInfo);
		}
		return IsPlayer ? (BattleCardView)new PlayerClassBattleCardView(buildInfo) : new EnemyClassBattleCardView(buildInfo);
	}

	protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
	{
		var classView = battleCardView as ClassBattleCardViewBase;
		var playerView = SelfBattlePlayer == null ? null : SelfBattlePlayer.BattleView as BattlePlayerViewBase;
		if (isNullView || classView == null || playerView == null)
		{
			return NullCardVfxCreator.GetInstance();
		}
		if (isPlayer)
		{
			return new PlayerClassCardVfxCreator(classView, playerView, _buildInfo.resourceMgr);
		}
		return new EnemyClassCardVfxCreator(classView, playerView, _buildInfo.resourceMgr);
	}

	/// <summary>
	/// Tells the listeners whether the leader is at half life or less now.
	/// </summary>
	public VfxBase CheckBerserk()
	{
		var vfx = ParallelVfxPlayer.Create();
		if (OnBerserkCheck != null)
		{
			bool isBerserk = IsForceBerserk || SkillConditionHalfLife.IsHalfLife(Life);
			foreach (Func<bool, VfxBase> handler in OnBerserkCheck.GetInvocationList())
			{
				vfx.Register(handler(isBerserk));
			}
		}
		return vfx;
	}

	/// <summary>
	/// The fallen leader leaves the field.
	/// </summary>
	public VfxBase RemoveFromInPlay()
	{
		if (BattleCardView == null || BattleCardView.IsNullView)
		{
			return NullVfx.GetInstance();
		}
		var cardView = BattleCardView;
		return InstantVfx.Create(() =>
		{
			if (cardView.GameObject != null)
			{
				cardView.GameObject.SetActive(false);
			}
		});
	}

	protected override BattleCardBase CreateClone(BuildInfo buildInfo)
	{
		return new ClassBattleCardBase(buildInfo, CharaId, _maxLife);
	}
}
