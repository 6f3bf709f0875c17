using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The card objects of a card list: made once per card id under one parent and kept while the
/// list lives. Load and CreateCards queue the cards to make; UpdateCardCreator, called once a
/// frame, makes CREATE_NUM_PER_FRAME of them and runs a request's callbacks once its cards exist.
/// The shown cards are the ones CreateCards asked for, in its order, or the kept cards that meet
/// the filter of ApplyFilter. A card's cardNum is its count in the bundle (Insert and Decrease).
/// </summary>
public class CachingCardBundle
{
	/// <summary>Cards made per UpdateCardCreator call.</summary>
	public const int CREATE_NUM_PER_FRAME = 8;

	private class Request
	{
		public List<int> Ids;

		public List<CardObject> Created = new List<CardObject>();

		public Action<Request> OnDone;
	}

	private readonly CardCreatorBase _creator;

	private readonly Transform _parent;

	private readonly UITexture _sleeveOriginal;

	private readonly float _scale;

	private readonly Dictionary<int, CardObject> _cards = new Dictionary<int, CardObject>();

	/// <summary>Ids of the kept cards in the order they were made.</summary>
	private readonly List<int> _order = new List<int>();

	private readonly Queue<Request> _requests = new Queue<Request>();

	private List<CardObject> _shown = new List<CardObject>();

	/// <summary>Ids that meet the last ApplyFilter; null shows every kept card.</summary>
	private HashSet<int> _filterIds;

	/// <summary>Runs for each card object as it is made.</summary>
	public event Action<CardObject> OnCreateCard;

	public CachingCardBundle(CardCreatorBase creator, Transform parent, UITexture sleeveOriginal, float scale)
	{
		_creator = creator;
		_parent = parent;
		_sleeveOriginal = sleeveOriginal;
		_scale = scale;
	}

	/// <summary>Kinds of cards shown.</summary>
	public int CountKind
	{
		get { return _shown.Count; }
	}

	/// <summary>Kinds of cards kept, shown or not.</summary>
	public int CountKindNoFilter
	{
		get { return _order.Count; }
	}

	/// <summary>Copies of all kept cards.</summary>
	public int CountSum
	{
		get { return _order.Sum(id => _cards[id].cardNum); }
	}

	/// <summary>Card id to count of every kept card.</summary>
	public Dictionary<int, int> DictCardIdNum
	{
		get { return _order.ToDictionary(id => id, id => _cards[id].cardNum); }
	}

	/// <summary>The objects of the shown cards, in order.</summary>
	public List<GameObject> ObjectList
	{
		get { return _shown.Select(c => c.CardObj).ToList(); }
	}

	public CardObject FindWithIndex(int index)
	{
		return (index >= 0 && index < _shown.Count) ? _shown[index] : null;
	}

	public CardObject FindWithID(int id)
	{
		CardObject card;
		return _cards.TryGetValue(id, out card) ? card : null;
	}

	public int IndexOf(CardObject card)
	{
		return _shown.IndexOf(card);
	}

	/// <summary>
	/// Queues the cards of ids that are not made yet; with isShow they join the shown cards.
	/// onCreated gets the cards this call made.
	/// </summary>
	public void Load(List<int> ids, bool isShow, Action<List<CardObject>> onCreated)
	{
		Enqueue(ids, request =>
		{
			if (isShow)
			{
				_shown.AddRange(request.Created);
			}
			if (onCreated != null)
			{
				onCreated(request.Created);
			}
		});
	}

	/// <summary>
	/// Shows exactly the cards of ids in that order, making the missing ones. isActivate turns
	/// them on, isHideOthers turns the other kept cards off. Once they exist their faces get the
	/// sleeve, then onCreateSleeve and onFinish run.
	/// </summary>
	public void CreateCards(List<int> ids, bool isActivate, bool isHideOthers, Action onCreateSleeve, Action onFinish)
	{
		List<int> list = new List<int>(ids);
		Enqueue(list, request =>
		{
			_shown = list.Select(FindWithID).Where(c => c != null).ToList();
			foreach (int id in _order)
			{
				CardObject card = _cards[id];
				if (_shown.Contains(card))
				{
					if (isActivate)
					{
						card.CardObj.SetActive(true);
					}
				}
				else if (isHideOthers)
				{
					card.CardObj.SetActive(false);
				}
			}
			UpdateCardCreator();
			if (onCreateSleeve != null)
			{
				onCreateSleeve();
			}
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}

	private void Enqueue(List<int> ids, Action<Request> onDone)
	{
		_requests.Enqueue(new Request { Ids = ids.Distinct().ToList(), OnDone = onDone });
	}

	/// <summary>
	/// Makes up to CREATE_NUM_PER_FRAME queued cards, runs the callbacks of the requests whose
	/// cards all exist, and gives shown cards that have no face texture yet the sleeve.
	/// </summary>
	public void UpdateCardCreator()
	{
		int made = 0;
		while (_requests.Count > 0)
		{
			Request request = _requests.Peek();
			while (request.Ids.Count > 0 && made < CREATE_NUM_PER_FRAME)
			{
				int id = request.Ids[0];
				request.Ids.RemoveAt(0);
				if (!_cards.ContainsKey(id))
				{
					request.Created.Add(Make(id));
					made++;
				}
			}
			if (request.Ids.Count > 0)
			{
				break;
			}
			_requests.Dequeue();
			request.OnDone(request);
		}
		foreach (CardObject card in _shown)
		{
			UITexture face = card.GetComponent<UITexture>();
			if (face != null && face.mainTexture == null && _sleeveOriginal != null)
			{
				face.mainTexture = _sleeveOriginal.mainTexture;
			}
		}
	}

	private CardObject Make(int id)
	{
		GameObject obj = _creator.CreateCardObject(id, _parent);
		obj.layer = (_parent != null) ? _parent.gameObject.layer : obj.layer;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one * _scale;
		if (obj.GetComponent<UITexture>() == null)
		{
			obj.AddComponent<UITexture>();
		}
		CardListTemplate template = obj.GetComponent<CardListTemplate>();
		if (template == null)
		{
			template = obj.AddComponent<CardListTemplate>();
		}
		template.Setup(id, obj.layer);
		CardObject card = new CardObject();
		UIBase_CardManager.SetCardData(card, id);
		card.CardObj = obj;
		card.SleeveOriginal = _sleeveOriginal;
		card.ResetMaterial();
		_cards.Add(id, card);
		_order.Add(id);
		if (OnCreateCard != null)
		{
			OnCreateCard(card);
		}
		return card;
	}

	/// <summary>
	/// Adds one copy of a card: a kept card counts one more, a new one is made at once with count
	/// 1 and shown if it meets the filter. Returns the card.
	/// </summary>
	public CardObject Insert(int id)
	{
		CardObject card = FindWithID(id);
		if (card == null)
		{
			card = Make(id);
			card.cardNum = 0;
			if (_filterIds == null || _filterIds.Contains(id))
			{
				_shown.Add(card);
			}
		}
		card.cardNum++;
		card.CardObj.SetActive(_shown.Contains(card));
		return card;
	}

	/// <summary>Takes one copy of a card away; at 0 its object is destroyed.</summary>
	public void Decrease(CardObject card)
	{
		card.cardNum--;
		if (card.cardNum <= 0)
		{
			Remove(card);
		}
	}

	private void Remove(CardObject card)
	{
		_cards.Remove(card.ids);
		_order.Remove(card.ids);
		_shown.Remove(card);
		if (card.CardObj != null)
		{
			UnityEngine.Object.Destroy(card.CardObj);
		}
	}

	/// <summary>Shows the kept cards that meet filter, in the order they were made.</summary>
	public void ApplyFilter(UIBase_CardManager.FilterParameter filter)
	{
		_filterIds = new HashSet<int>(UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(filter));
		_shown = _order.Where(id => _filterIds.Contains(id)).Select(id => _cards[id]).ToList();
		foreach (int id in _order)
		{
			_cards[id].CardObj.SetActive(_filterIds.Contains(id));
		}
	}

	/// <summary>Destroys every kept card and forgets queued ones.</summary>
	public void DestroyAll()
	{
		foreach (int id in _order.ToList())
		{
			Remove(_cards[id]);
		}
		_requests.Clear();
	}

	/// <summary>Runs action on every kept card.</summary>
	public void ForEach(Action<CardObject> action)
	{
		foreach (int id in _order.ToList())
		{
			action(_cards[id]);
		}
	}
}
