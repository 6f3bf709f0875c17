using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The cards one side has played that still wait for their turn to resolve. They line up along
/// the screen edge, from the top corner down, and leave the line when their play resolves.
/// </summary>
public abstract class PlayQueueViewBase
{
	/// <summary>Seconds a card takes to fly to its place in the line.</summary>
	protected const float QUEUE_MOVE_TIME = 0.3f;
	/// <summary>Scale of a card waiting in the line.</summary>
	protected static readonly Vector3 QUEUE_CARD_SCALE = new Vector3(0.5f, 0.5f, 0.5f);
	/// <summary>Places in the line between the two corners.</summary>
	protected const int QUEUE_SLOT_COUNT = 5;

	private const float NARROW_ASPECT_RATIO = 4f / 3f;
	private const float WIDE_ASPECT_RATIO = 16f / 9f;

	protected readonly BattleCamera _battleCamera;
	protected readonly List<BattleCardView> _queuedCardViewList = new List<BattleCardView>();

	protected PlayQueueViewBase(BattleCamera battleCamera)
	{
		_battleCamera = battleCamera;
	}

	protected PlayQueueViewBase() : this(null)
	{
	}

	protected abstract BattlePlayerBase BattlePlayerBase { get; }
	/// <summary>Degrees the card spins around its y axis on its way.</summary>
	protected abstract float RotationAmount { get; }
	/// <summary>Screen point (x, y) and camera distance (z) of the top of the line.</summary>
	protected abstract Vector3 ScreenTopCornerPosition { get; }
	/// <summary>Screen point (x, y) and camera distance (z) of the bottom of the line.</summary>
	protected abstract Vector3 ScreenBottomCornerPosition { get; }
	protected abstract Vector3 GetScreenTopCornerOffset(float aspectRatio);
	protected abstract Vector3 GetScreenBottomCornerOffset(float aspectRatio);

	/// <summary>Puts a just played card on its way to the board or into the line.</summary>
	public abstract VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue);

	/// <summary>
	/// A card goes straight to the board only when it is not forced into the line and nothing
	/// waits before it.
	/// </summary>
	protected virtual bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
	{
		return !forceCardIntoPlayQueue && _queuedCardViewList.Count == 0;
	}

	/// <summary>The card leaves the line (or its place before the board); the ones behind move up.</summary>
	public virtual void RemoveCardFromView(BattleCardView cardViewToRemove)
	{
		cardViewToRemove.isCardQueuedToBePlayed = false;
		if (_queuedCardViewList.Remove(cardViewToRemove))
		{
			RearrangeQueue();
		}
	}

	/// <summary>Takes the card out of the line at once, whether it has arrived or not.</summary>
	public void ForceRemoveCardFromView(BattleCardView cardViewToRemove)
	{
		StopWaiting(cardViewToRemove);
		RemoveCardFromView(cardViewToRemove);
	}

	/// <summary>Empties the line at once.</summary>
	public void ForceClearPlayQueue()
	{
		foreach (var cardView in _queuedCardViewList)
		{
			StopWaiting(cardView);
			cardView.isCardQueuedToBePlayed = false;
		}
		_queuedCardViewList.Clear();
	}

	/// <summary>
	/// Adds the card to the end of the line and sends it there; it counts as queued once it has
	/// arrived.
	/// </summary>
	protected void AddCardToQueue(BattleCardView cardView)
	{
		if (!_queuedCardViewList.Contains(cardView))
		{
			_queuedCardViewList.Add(cardView);
		}
		cardView.isCardQueuedToBePlayed = false;
		StopWaiting(cardView);
		cardView._waitUntilCardIsInQueueCorutine = BattleCoroutine.GetInstance().StartCoroutine(MoveCardToQueue(cardView));
	}

	/// <summary>Ends once the card has arrived in the line.</summary>
	protected VfxBase WaitUntilCardIsInQueueVfx(BattleCardView cardView)
	{
		return new WaitCardInQueueVfx(cardView);
	}

	/// <summary>0 on a 4:3 screen, 1 on a 16:9 screen or wider, in between on the way.</summary>
	protected float CalculateAspectRatioMultiplier(float aspectRatio)
	{
		return Mathf.Clamp01((aspectRatio - NARROW_ASPECT_RATIO) / (WIDE_ASPECT_RATIO - NARROW_ASPECT_RATIO));
	}

	/// <summary>1 on a 4:3 screen, 0 on a 16:9 screen or wider.</summary>
	protected float CalculateInverseAspectRatioMultiplier(float aspectRatio)
	{
		return 1f - CalculateAspectRatioMultiplier(aspectRatio);
	}

	/// <summary>World position of place index in the line.</summary>
	protected Vector3 GetQueuePosition(int index)
	{
		float aspectRatio = Screen.height > 0 ? Screen.width / (float)Screen.height : WIDE_ASPECT_RATIO;
		var top = ScreenTopCornerPosition + GetScreenTopCornerOffset(aspectRatio);
		var bottom = ScreenBottomCornerPosition + GetScreenBottomCornerOffset(aspectRatio);
		var screenPoint = Vector3.Lerp(top, bottom, Mathf.Clamp01(index / (float)(QUEUE_SLOT_COUNT - 1)));
		if (_battleCamera == null || _battleCamera.m_Camera == null)
		{
			return screenPoint;
		}
		return _battleCamera.m_Camera.ScreenToWorldPoint(screenPoint);
	}

	private void RearrangeQueue()
	{
		for (int i = 0; i < _queuedCardViewList.Count; i++)
		{
			var cardView = _queuedCardViewList[i];
			if (!cardView.isCardQueuedToBePlayed || cardView.GameObject == null)
			{
				continue;
			}
			iTween.MoveTo(cardView.GameObject, iTween.Hash("position", GetQueuePosition(i), "time", QUEUE_MOVE_TIME, "easetype", iTween.EaseType.easeOutQuad));
		}
	}

	private void StopWaiting(BattleCardView cardView)
	{
		if (cardView._waitUntilCardIsInQueueCorutine != null)
		{
			BattleCoroutine.GetInstance().StopCoroutine(cardView._waitUntilCardIsInQueueCorutine);
			cardView._waitUntilCardIsInQueueCorutine = null;
		}
	}

	private IEnumerator MoveCardToQueue(BattleCardView cardView)
	{
		var index = _queuedCardViewList.IndexOf(cardView);
		if (cardView.GameObject != null)
		{
			iTween.Stop(cardView.GameObject);
			iTween.MoveTo(cardView.GameObject, iTween.Hash("position", GetQueuePosition(index), "time", QUEUE_MOVE_TIME, "easetype", iTween.EaseType.easeOutQuad));
			iTween.RotateAdd(cardView.GameObject, iTween.Hash("y", RotationAmount, "time", QUEUE_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(cardView.GameObject, iTween.Hash("scale", QUEUE_CARD_SCALE, "time", QUEUE_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		}
		yield return new WaitForSeconds(QUEUE_MOVE_TIME);
		cardView._waitUntilCardIsInQueueCorutine = null;
		cardView.isCardQueuedToBePlayed = true;
	}

	/// <summary>
	/// Ends once the card has arrived in the line.
	/// </summary>
	private class WaitCardInQueueVfx : VfxBase
	{
		private readonly BattleCardView _cardView;

		public WaitCardInQueueVfx(BattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override bool IsEnd
		{
			get { return IsPlayed && _cardView.isCardQueuedToBePlayed; }
			protected set { }
		}
	}
}
