using System;
using UnityEngine;

/// <summary>
/// Dialog contents that offer the two ways to destruct cards: choosing cards on the destruct
/// screen, or destructing every surplus copy at once (disabled when there are none).
/// </summary>
public class SelectDestructModeView : MonoBehaviour
{
	[SerializeField]
	private UIButton SelectDestructButton;

	[SerializeField]
	private UIButton DestructAllButton;

	public void Init(bool isDestructAllActive, Action onSelectDestruct, Action onDestructAll)
	{
		EventDelegate.Set(SelectDestructButton.onClick, delegate
		{
			onSelectDestruct();
		});
		EventDelegate.Set(DestructAllButton.onClick, delegate
		{
			onDestructAll();
		});
		DestructAllButton.isEnabled = isDestructAllActive;
	}
}
