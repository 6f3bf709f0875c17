/*
 * Holds the inspector-assigned attack, life and cost icons and labels of a card's hand parameter
 * panel, and places the icons for one of two layouts.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
public class HandParameter : MonoBehaviour 
{
	public enum IconLayout
	{
		Simple,
		FixedUse,
	}

	private struct IconLayoutInfo
	{
		public Vector3 _attackPos;
		public Vector3 _lifePos;
		public Vector3 _costPos;
    }

    /// <summary>
    /// Indexed by the IconLayout ordinal: Simple (0) leaves attack and cost at the origin with life
    /// at y -45.73, while FixedUse (1) moves attack to -36, life to -83.1 and cost up to 6.3.
    /// </summary>
    private static readonly IconLayoutInfo[] ICON_LAYOUT = new IconLayoutInfo[2]
    {
        new IconLayoutInfo(){ _attackPos = new Vector3(0.0f, 0.0f, 0.0f), _lifePos = new Vector3(0.0f, -45.73f, 0.0f), _costPos = new Vector3(0.0f, 0.0f, 0.0f)},
        new IconLayoutInfo(){ _attackPos = new Vector3(0.0f, -36.0f, 0.0f), _lifePos = new Vector3(0.0f, -83.1f, 0.0f), _costPos = new Vector3(0.0f, 6.3f, 0.0f)},
    };

    [SerializeField]
	public GameObject	_attackIcon;
	[SerializeField]
	public UILabel _attackLabel;

	[SerializeField]
	public GameObject	_lifeIcon;
	[SerializeField]
	public UILabel _lifeLabel;
	
    [SerializeField]
	public GameObject	_costIcon;
	[SerializeField]
	public UILabel _costLabel;
	[SerializeField]
	public UISprite _costSprite;

	public void InitIconPos( IconLayout layout )
	{
        // These are local positions, so the offsets are relative to each icon's parent.
        _attackIcon.transform.localPosition = ICON_LAYOUT[(int)layout]._attackPos;
        _lifeIcon.transform.localPosition = ICON_LAYOUT[(int)layout]._lifePos;
        _costIcon.transform.localPosition = ICON_LAYOUT[(int)layout]._costPos;
    }
}
}
