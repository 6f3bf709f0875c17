using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The banner that opens a battle ("battle start"): shown, held until it can be skipped, hidden.
/// </summary>
public class BattleStartControl : MonoBehaviour
{
	[SerializeField]
	private GameObject _banner;

	/// <summary>
	/// Shows the banner for skipTime seconds.
	/// </summary>
	public VfxBase CreateStartVfx(float skipTime)
	{
		return SequentialVfxPlayer.Create(
			InstantVfx.Create(() => SetVisible(true)),
			WaitVfx.Create(skipTime),
			InstantVfx.Create(() => SetVisible(false)));
	}

	private void SetVisible(bool isVisible)
	{
		var target = _banner != null ? _banner : gameObject;
		target.SetActive(isVisible);
	}
}
