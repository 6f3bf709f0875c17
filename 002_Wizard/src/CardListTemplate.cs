using UnityEngine;

/// <summary>
/// A card shown as a flat list tile (card list, rewards, pack opening): card and frame textures,
/// the owned-count badge, and grey shading for cards the player lacks.
/// </summary>
public class CardListTemplate : MonoBehaviour
{
	[SerializeField]
	public UITexture _cardTexture;

	[SerializeField]
	public UITexture _frameTexture;

	[SerializeField]
	private UILabel _numLabel;

	[SerializeField]
	private GameObject _numBadge;

	/// <summary>The card's name, as its face shows it.</summary>
	private UILabel _nameLabel;

	private int _cardId;

	private int _num;

	private bool _isShowNum = true;

	private bool _isGray;

	/// <summary>Makes the tile's parts when the card is built in code.</summary>
	public void Setup(int cardId, int layer)
	{
		_cardId = cardId;
		if (_frameTexture == null)
		{
			_frameTexture = AddTexture("Frame", layer);
		}
		if (_cardTexture == null)
		{
			_cardTexture = AddTexture("Card", layer);
			_cardTexture.depth = _frameTexture.depth - 1;
		}
		if (_nameLabel == null)
		{
			GameObject nameObj = new GameObject("NameLabel");
			nameObj.layer = layer;
			nameObj.transform.parent = base.transform;
			_nameLabel = nameObj.AddComponent<UILabel>();
		}
		Wizard.CardMaster master = Wizard.CardMaster.GetInstance();
		Wizard.CardMaster.CardParameter card = (master != null) ? master.GetCardParameterFromId(cardId) : null;
		_nameLabel.text = (card != null) ? card.CardName : string.Empty;
		if (_numBadge == null)
		{
			_numBadge = new GameObject("NumBadge");
			_numBadge.layer = layer;
			_numBadge.transform.parent = base.transform;
			_numLabel = _numBadge.AddComponent<UILabel>();
		}
	}

	private UITexture AddTexture(string name, int layer)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.layer = layer;
		gameObject.transform.parent = base.transform;
		return gameObject.AddComponent<UITexture>();
	}

	public void SetNum(int num)
	{
		_num = num;
		if (_numLabel != null)
		{
			_numLabel.text = "×" + num;
		}
	}

	public int GetNum()
	{
		return _num;
	}

	public bool IsShowNum()
	{
		return _isShowNum;
	}

	public void ShowNum()
	{
		_isShowNum = true;
		if (_numBadge != null)
		{
			_numBadge.SetActive(true);
		}
	}

	public void HideNum()
	{
		_isShowNum = false;
		if (_numBadge != null)
		{
			_numBadge.SetActive(false);
		}
	}

	/// <summary>Normal colours.</summary>
	public void AttachShaders()
	{
		_isGray = false;
		SetColor(Color.white);
	}

	/// <summary>Grey, for cards the player does not own.</summary>
	public void AttachGrayShader()
	{
		_isGray = true;
		SetColor(Color.gray);
	}

	private void SetColor(Color color)
	{
		if (_cardTexture != null)
		{
			_cardTexture.color = color;
		}
		if (_frameTexture != null)
		{
			_frameTexture.color = color;
		}
	}
}
