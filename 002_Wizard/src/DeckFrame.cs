using UnityEngine;

/// <summary>
/// ブロック情報
/// </summary>
public class DeckFrame
{
	/// <summary>デッキID</summary>
	public int DeckId { get; set; }
	/// <summary>Transform</summary>
	public Transform Transform { get; set; }
	/// <summary>Tween移動先座標</summary>
	public Vector3 TweenTargetPosition { get; set; }
}
