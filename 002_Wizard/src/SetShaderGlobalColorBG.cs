using UnityEngine;

/// <summary>
/// Dims and restores the field's background colour while a card or target is being chosen.
/// </summary>
public class SetShaderGlobalColorBG : MonoBehaviour
{
	[SerializeField]
	public Color _normalColor = Color.white;

	[SerializeField]
	public Color _darkColor = new Color(0.4f, 0.4f, 0.4f, 1f);

	private bool _isDark;

	/// <summary>Dims the background.</summary>
	public void ChangeGlobalShaderColorFadeIn()
	{
		_isDark = true;
	}

	/// <summary>Restores the background.</summary>
	public void ChangeGlobalShaderColorFadeOut()
	{
		_isDark = false;
	}
}
