using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays cards out in a grid of COLUMN_NUM columns and moves them there: each frame every card
/// goes Speed of the way (0 to 1) to its place, shifted by Offset. Immediate puts them there at
/// once.
/// </summary>
public class CardSelectListUI_Positioning : MonoBehaviour
{
	[SerializeField]
	private int _columnNum = 8;

	[SerializeField]
	private Vector2 _cellSize = new Vector2(150f, 200f);

	private readonly List<GameObject> _cards = new List<GameObject>();

	/// <summary>Share of the distance a card moves each frame.</summary>
	public float Speed = 0.3f;

	/// <summary>Added to every card's place, to slide the whole grid in and out.</summary>
	public Vector3 Offset = Vector3.zero;

	/// <summary>Makes cards the grid's cards, in order.</summary>
	public void Change(GameObject[] cards)
	{
		_cards.Clear();
		_cards.AddRange(cards);
	}

	public void Immediate()
	{
		for (int i = 0; i < _cards.Count; i++)
		{
			if (_cards[i] != null)
			{
				_cards[i].transform.localPosition = GetPosition(i);
			}
		}
	}

	private Vector3 GetPosition(int index)
	{
		int num = Mathf.Max(1, _columnNum);
		return Offset + new Vector3((index % num) * _cellSize.x, -(index / num) * _cellSize.y, 0f);
	}

	private void Update()
	{
		for (int i = 0; i < _cards.Count; i++)
		{
			if (_cards[i] != null)
			{
				_cards[i].transform.localPosition = Vector3.Lerp(_cards[i].transform.localPosition, GetPosition(i), Speed);
			}
		}
	}
}
