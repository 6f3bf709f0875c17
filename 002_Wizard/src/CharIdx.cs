using UnityEngine;

/// <summary>
/// Marks a card object of a card list with the id of the card it shows.
/// </summary>
public class CharIdx : MonoBehaviour
{
	[SerializeField]
	private int _cardId;

	public int GetCardId()
	{
		return _cardId;
	}

	public void SetCardId(int cardId)
	{
		_cardId = cardId;
	}
}
