/// <summary>
/// The turn time limit of a network battle: the player's turn counts down and ends by itself when
/// the time is up; the last seconds show on the turn-end button.
/// </summary>
public class TurnEndTimeController
{
	/// <summary>Seconds of a turn, and the seconds left when the button starts showing them.</summary>
	public const float TURN_SECONDS = 90f;
	private const float SHOW_SECONDS = 20f;

	private readonly NetworkBattleManagerBase _battleMgr;
	private float _remaining;

	public TurnEndTimeController(NetworkBattleManagerBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	/// <summary>The time is counting down.</summary>
	public bool IsRunning { get; set; }

	/// <summary>The player's turn began: a full turn's time.</summary>
	public void StartTurn()
	{
		_remaining = TURN_SECONDS;
		IsRunning = true;
	}

	public void Stop()
	{
		IsRunning = false;
	}

	public void AddTime(float seconds)
	{
		_remaining = UnityEngine.Mathf.Clamp(_remaining + seconds, 0f, TURN_SECONDS);
	}

	public void Update(float dt)
	{
		if (!IsRunning || !_battleMgr.BattlePlayer.IsSelfTurn || _battleMgr.IsBattleEnd)
		{
			return;
		}
		_remaining -= dt;
		var view = _battleMgr.BattlePlayer.PlayerBattleView;
		if (_remaining <= SHOW_SECONDS && view != null && view.TurnEndButtonUI != null)
		{
			view.TurnEndButtonUI.SettingTimer(UnityEngine.Mathf.Max(_remaining, 0f), SHOW_SECONDS, true);
		}
		if (_remaining <= 0f)
		{
			IsRunning = false;
			_battleMgr.VfxMgr.RegisterSequentialVfx(_battleMgr.OperateMgr.PlayerTurnEnd(true));
		}
	}
}
