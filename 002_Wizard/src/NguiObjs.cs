/*
 * Gathers inspector-assigned NGUI widgets, colliders and tween components on one MonoBehaviour, so
 * other scripts can reach a whole group through one public reference. It holds no logic of its
 * own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// NGUI
/// </summary>
public class NguiObjs : MonoBehaviour
{

	[SerializeField]
	public List<GameObject> objs;
	[SerializeField]
	public UISprite[] sprites;
	[SerializeField]
	public UITexture[] textures;
	[SerializeField]
	public UILabel[] labels;
	[SerializeField]
	public UIButton[] buttons;
	[SerializeField]
	public BoxCollider[] Boxs;
	[SerializeField]
	public UIToggle[] toggles;
	[SerializeField]
	public UIPanel[] panels;
	[SerializeField]
	public UIProgressBar[] progressBars;
	[SerializeField]
	public TweenPosition tweenPosition;
	[SerializeField]
	public TweenScale tweenScale;
	[SerializeField]
	public TweenAlpha tweenAlpha;
	/// <summary>
	/// This field is not serialized, so it is never saved with a prefab and each instance starts as
	/// false.
	/// </summary>
	[NonSerialized]
	public bool flag;

}
