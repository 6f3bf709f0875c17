using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// Lays out one side's cards in play: a centred row of slots on the field object.
/// </summary>
public class InPlayCardControl
{
	/// <summary>Distance between the centres of two neighbouring slots.</summary>
	public const float CARD_INTERVAL = 170f;

	private readonly GameObject _gameObject;

	public InPlayCardControl(GameObject gameObject)
	{
		_gameObject = gameObject;
	}

	public Transform Transform { get { return _gameObject == null ? null : _gameObject.transform; } }

	/// <summary>Local position of slot index in a row of count cards.</summary>
	public Vector3 GetSlotPosition(int index, int count)
	{
		float left = -CARD_INTERVAL * (count - 1) * 0.5f;
		return new Vector3(left + CARD_INTERVAL * index, 0f, 0f);
	}

	/// <summary>
	/// Moves every card to its slot over time seconds. A card still hidden for its summon is put
	/// straight in place; once shown it moves like the others.
	/// </summary>
	public void RearrangePlayerInplay(float time, List<BattleCardView> battleCardViewList)
	{
		int count = battleCardViewList.Count;
		for (int i = 0; i < count; i++)
		{
			var view = battleCardViewList[i];
			if (view.GameObject == null)
			{
				continue;
			}
			var pos = GetSlotPosition(i, count);
			if (view.isHiddenFromInPlayView && !view.GameObject.activeSelf)
			{
				view.Transform.localPosition = pos;
				continue;
			}
			view.isHiddenFromInPlayView = false;
			iTween.Stop(view.GameObject);
			if (time > 0f)
			{
				iTween.MoveTo(view.GameObject, iTween.Hash("position", pos, "time", time, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			}
			else
			{
				view.Transform.localPosition = pos;
			}
		}
	}
}
