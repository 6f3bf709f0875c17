using UnityEngine;

/// <summary>
/// Chooses and shows the buttons that lead away from a battle result (retry, back to the area,
/// my page...), one implementation per kind of battle.
/// </summary>
public interface INextSceneSelector
{
	void Setup(bool isWin, GameObject parentObject);

	void Show();
}
