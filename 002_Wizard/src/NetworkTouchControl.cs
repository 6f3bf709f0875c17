/// <summary>
/// The player's touch in a network battle: plays, attacks and evolutions are taken only while the
/// connection is open and no received action is being shown.
/// </summary>
public class NetworkTouchControl : OldTouchControl
{
	private readonly BattleMgrBase _networkBattleMgr;

	public NetworkTouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround) : base(battleMgr, battleCamera, backGround)
	{
		_networkBattleMgr = battleMgr;
	}

	/// <summary>The connection lets the player act now.</summary>
	protected bool IsNetworkOperable()
	{
		var networkBattleMgr = _networkBattleMgr as NetworkBattleManagerBase;
		return networkBattleMgr == null || (networkBattleMgr.IsNetworkOpen && networkBattleMgr.VfxMgr.IsEnd);
	}

	protected override bool IsFeasibleAttack()
	{
		return IsNetworkOperable() && base.IsFeasibleAttack();
	}

	protected override bool IsFeasiblePlayCard()
	{
		return IsNetworkOperable() && base.IsFeasiblePlayCard();
	}

	protected override bool IsFeasibleEvol()
	{
		return IsNetworkOperable() && base.IsFeasibleEvol();
	}
}
