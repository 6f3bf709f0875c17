using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;

/// <summary>
/// Lays out one side's hand: the hand object's place, whether the hand is pulled in or zoomed
/// out, and the position, rotation and scale of each card slot from the layout calculator.
/// </summary>
public abstract class HandControl
{
	/// <summary>Pulled in at the screen edge, or zoomed out for choosing a card.</summary>
	public enum HandState
	{
		Hide,
		Zoom,
	}

	/// <summary>Fanned cards, or a flat row that leaves room for the cost widgets.</summary>
	public enum ArrangeType
	{
		Fan,
		Flat,
	}

	/// <summary>Layer of cards held in a hand.</summary>
	public const int HAND_LAYER = 10;

	protected readonly GameObject _gameObject;
	protected readonly BattleCamera _battleCamera;

	/// <summary>Slot values from the last RecalculateTRS, one per visible card, left to right.</summary>
	protected readonly List<Vector3> _cardPos = new List<Vector3>();
	protected readonly List<Vector3> _cardRot = new List<Vector3>();
	protected readonly List<Vector3> _cardScale = new List<Vector3>();

	private HandState _handState = HandState.Hide;
	private ArrangeType _arrangeType;
	private HandTRSCalculatorBase _calculator;

	protected HandControl(GameObject gameObject, BattleCamera battleCamera)
	{
		_gameObject = gameObject;
		_battleCamera = battleCamera;
		_arrangeType = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? ArrangeType.Flat : ArrangeType.Fan;
	}

	/// <summary>Local position of the hand object on the battle UI.</summary>
	public abstract Vector3 BaseHandPos { get; }

	public Transform Transform { get { return _gameObject == null ? null : _gameObject.transform; } }

	protected abstract HandTRSCalculatorBase CreateHandCardTRSCalculator(ArrangeType type);

	/// <summary>Moves the visible cards of the list to their slots over time seconds.</summary>
	public abstract void RearrangeHand(float time, List<BattleCardView> battleCardViewList);

	private HandTRSCalculatorBase Calculator
	{
		get
		{
			if (_calculator == null)
			{
				_calculator = CreateHandCardTRSCalculator(_arrangeType);
			}
			return _calculator;
		}
	}

	/// <summary>Recomputes the slots for a hand of handCount cards in the current state.</summary>
	protected void RecalculateTRS(int handCount)
	{
		_cardPos.Clear();
		_cardRot.Clear();
		_cardScale.Clear();
		for (int i = 0; i < handCount; i++)
		{
			var pos = Vector3.zero;
			var rot = Vector3.zero;
			var scale = Vector3.one;
			Calculator.CalcTRS(_handState, handCount, i, ref pos, ref rot, ref scale);
			_cardPos.Add(pos);
			_cardRot.Add(rot);
			_cardScale.Add(scale);
		}
	}

	public HandState GetHandState()
	{
		return _handState;
	}

	public void SetHandState(HandState state)
	{
		_handState = state;
	}

	public void ChangeArrangeType(ArrangeType type)
	{
		_arrangeType = type;
		_calculator = CreateHandCardTRSCalculator(type);
	}

	/// <summary>Puts the hand object at its place on the battle UI.</summary>
	public void SetHandPosition()
	{
		if (_gameObject == null)
		{
			return;
		}
		_gameObject.transform.localPosition = BaseHandPos;
	}

	/// <summary>Makes the card a child of the hand object, on the hand layer.</summary>
	public void AttachCardView(BattleCardView cardView)
	{
		if (_gameObject == null || cardView == null || cardView.GameObject == null)
		{
			return;
		}
		cardView.Transform.parent = _gameObject.transform;
		MotionUtils.SetLayerAll(cardView.GameObject, HAND_LAYER);
	}

	/// <summary>Local position of slot index of the last layout; zero when there is no such slot.</summary>
	public Vector3 GetHandCardPos(int index)
	{
		return index >= 0 && index < _cardPos.Count ? _cardPos[index] : Vector3.zero;
	}

	/// <summary>Local rotation (euler) of slot index of the last layout.</summary>
	public Vector3 GetHandCardRot(int index)
	{
		return index >= 0 && index < _cardRot.Count ? _cardRot[index] : Vector3.zero;
	}
}
