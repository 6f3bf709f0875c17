using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;

/// <summary>
/// Builds the card objects that the screens outside battle show: the cards of a deck (my page's
/// card ring), a chosen set of cards (details, rewards) and the cards of an opened pack. Each card
/// object carries the parts the screens look up by name (CardBase, Cost(Clone)/CostLabel,
/// Atk(Clone)/AtkLabel, Life(Clone)/LifeLabel, Name(Clone)/NameLabel, SkillDisc(Clone)/Label) and
/// a CardObjData with its texts. Also selects card ids by a filter and sorts id lists.
/// </summary>
public class UIBase_CardManager : MonoBehaviour
{
	/// <summary>One created card: its id, object and the texts shown on it.</summary>
	public class CardObjData
	{
		public int ids;

		public GameObject CardObj;

		public int cardNum;

		public bool isPremiere;

		public CardBasePrm.ClanType clan;

		public CardBasePrm.CharaType cardType;

		public string Cost;

		public string Atks;

		public string lifes;

		public string Names;

		public string Skills;

		public bool EvolOk;

		public string Evo_Costs;

		public string Evo_Atks;

		public string Evo_lifes;

		public string Evo_Names;

		public string Evo_Skills;
	}

	/// <summary>
	/// Conditions of the card list and destruct screens. A condition left at its default does not
	/// narrow the list. Two parameters compare equal when all conditions are equal.
	/// </summary>
	public class FilterParameter
	{
		[Flags]
		public enum FavoriteBit
		{
			NONE = 0,
			FAVORITE = 1,
			NOT_FAVORITE = 2,
			ALL = 3
		}

		/// <summary>1: owned cards only; 0: all cards.</summary>
		public int Own;

		/// <summary>1: cards that can be crafted and destructed only; 0: all cards.</summary>
		public int Craftable;

		/// <summary>Part of the card name or text; empty for any.</summary>
		public string Word = string.Empty;

		/// <summary>Classes shown; empty for all.</summary>
		public List<CardBasePrm.ClanType> Clans = new List<CardBasePrm.ClanType>();

		/// <summary>Costs shown; 8 stands for 8 and more; empty for all.</summary>
		public List<int> Costs = new List<int>();

		/// <summary>Rarities shown; empty for all.</summary>
		public List<int> Rarities = new List<int>();

		/// <summary>Card types shown; empty for all.</summary>
		public List<CardBasePrm.CharaType> CharaTypes = new List<CardBasePrm.CharaType>();

		/// <summary>Card sets shown; empty for all.</summary>
		public List<string> CardSets = new List<string>();

		public FavoriteBit Favorite = FavoriteBit.ALL;

		public bool IsFavoriteState(FavoriteBit bit)
		{
			return Favorite == bit;
		}

		public FilterParameter Clone()
		{
			FilterParameter filterParameter = (FilterParameter)MemberwiseClone();
			filterParameter.Clans = new List<CardBasePrm.ClanType>(Clans);
			filterParameter.Costs = new List<int>(Costs);
			filterParameter.Rarities = new List<int>(Rarities);
			filterParameter.CharaTypes = new List<CardBasePrm.CharaType>(CharaTypes);
			filterParameter.CardSets = new List<string>(CardSets);
			return filterParameter;
		}

		public override bool Equals(object obj)
		{
			FilterParameter filterParameter = obj as FilterParameter;
			if ((object)filterParameter == null)
			{
				return false;
			}
			return Own == filterParameter.Own && Craftable == filterParameter.Craftable && (Word ?? string.Empty) == (filterParameter.Word ?? string.Empty) && Favorite == filterParameter.Favorite && Clans.SequenceEqual(filterParameter.Clans) && Costs.SequenceEqual(filterParameter.Costs) && Rarities.SequenceEqual(filterParameter.Rarities) && CharaTypes.SequenceEqual(filterParameter.CharaTypes) && CardSets.SequenceEqual(filterParameter.CardSets);
		}

		public override int GetHashCode()
		{
			return Own ^ (Craftable << 1) ^ (Word ?? string.Empty).GetHashCode();
		}

		public static bool operator ==(FilterParameter a, FilterParameter b)
		{
			if ((object)a == null)
			{
				return (object)b == null;
			}
			return a.Equals(b);
		}

		public static bool operator !=(FilterParameter a, FilterParameter b)
		{
			return !(a == b);
		}
	}

	private const int COST_MAX_GROUP = 8;

	/// <summary>Gold of the texts on foil (premium) cards.</summary>
	private static readonly Color PREMIERE_COLOR = new Color(1f, 0.84f, 0.3f, 1f);

	[SerializeField]
	private Material _sleeveMaterial;

	private bool _isLoadEnd;

	private bool _isCreateEnd = true;

	private List<CardObjData> _cardListObjs = new List<CardObjData>();

	private List<CardObjData> _selectCardListObjs;

	private List<CardObjData> _cardList2DObjs = new List<CardObjData>();

	/// <summary>True once the assets of the cards last created are ready.</summary>
	public bool isAssetAllReady { get; private set; }

	/// <summary>Marks what every card needs (the sleeve material of the prefab) ready, once, at boot.</summary>
	public IEnumerator LoadResident()
	{
		yield return null;
		_isLoadEnd = true;
		isAssetAllReady = true;
	}

	public bool getLoadEnd()
	{
		return _isLoadEnd;
	}

	public bool getCreateEndFlag()
	{
		return _isCreateEnd;
	}

	public List<CardObjData> getCardListObjs()
	{
		return _cardListObjs;
	}

	public List<CardObjData> getSelectCardListObjs()
	{
		return _selectCardListObjs;
	}

	public List<CardObjData> getCardList2DObjs()
	{
		return _cardList2DObjs;
	}

	public Material GetUIBaseSleeveTexture()
	{
		return _sleeveMaterial;
	}

	/// <summary>
	/// Creates one object per kind of card of the player's deck deckNum under returnObj. Returns
	/// false when the player has no such deck.
	/// </summary>
	public bool CreateDeckCard(GameObject returnObj, int deckNum, int layer, bool is2D, bool isOverlap, Action onFinish)
	{
		DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
		if (!dataMgrIns.HasCustomDeckById(deckNum))
		{
			return false;
		}
		DeckData customDeck_UsingDeckId = dataMgrIns.GetCustomDeck_UsingDeckId(deckNum, false);
		CreateDeck(returnObj, customDeck_UsingDeckId.GetCardIdList(), layer, is2D, isOverlap, onFinish);
		return true;
	}

	/// <summary>Like CreateDeckCard, for the default (starter) deck deckNum.</summary>
	public bool CreateDefaultDeckCard(GameObject returnObj, int deckNum, int layer, bool is2D, bool isOverlap, Action onFinish)
	{
		DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
		if (!dataMgrIns.GetDefaultDeckList().ContainsKey(deckNum))
		{
			return false;
		}
		CreateDeck(returnObj, dataMgrIns.GetDefaultDeckList()[deckNum], layer, is2D, isOverlap, onFinish);
		return true;
	}

	private void CreateDeck(GameObject returnObj, IList<int> cardIdList, int layer, bool is2D, bool isOverlap, Action onFinish)
	{
		_isCreateEnd = false;
		List<CardObjData> list = new List<CardObjData>();
		foreach (IGrouping<int, int> item in from id in cardIdList
			group id by id)
		{
			if (!isOverlap)
			{
				CardObjData cardObjData = CreateCard(returnObj, item.Key, layer, is2D, false);
				cardObjData.cardNum = item.Count();
				list.Add(cardObjData);
				continue;
			}
			for (int i = 0; i < item.Count(); i++)
			{
				CardObjData cardObjData = CreateCard(returnObj, item.Key, layer, is2D, false);
				cardObjData.cardNum = 1;
				list.Add(cardObjData);
			}
		}
		_cardListObjs = SortCardObjList(list);
		_isCreateEnd = true;
		onFinish?.Invoke();
	}

	/// <summary>Creates the given cards; they are listed by getSelectCardListObjs (2D: getCardList2DObjs).</summary>
	public void CrateSelectCard(GameObject returnObj, IList<int> CardNums, int layer, bool is2D, Action onFinish, bool isDefaultSleeve)
	{
		_isCreateEnd = false;
		List<CardObjData> list = new List<CardObjData>();
		for (int i = 0; i < CardNums.Count; i++)
		{
			CardObjData cardObjData = CreateCard(returnObj, CardNums[i], layer, is2D, isDefaultSleeve);
			cardObjData.cardNum = 1;
			list.Add(cardObjData);
		}
		if (is2D)
		{
			_cardList2DObjs = list;
		}
		else
		{
			_selectCardListObjs = list;
		}
		_isCreateEnd = true;
		onFinish?.Invoke();
	}

	/// <summary>Creates the cards of an opened pack, one frame at a time, listed by getCardList2DObjs.</summary>
	public IEnumerator CreateGachaCardPack(GameObject returnObj, IList<int> CardNums, int layer, bool is2D, int sleeveId)
	{
		_isCreateEnd = false;
		isAssetAllReady = false;
		_cardList2DObjs = new List<CardObjData>();
		for (int i = 0; i < CardNums.Count; i++)
		{
			CardObjData cardObjData = CreateCard(returnObj, CardNums[i], layer, is2D, false);
			cardObjData.cardNum = 1;
			_cardList2DObjs.Add(cardObjData);
			yield return null;
		}
		_isCreateEnd = true;
		isAssetAllReady = true;
	}

	private CardObjData CreateCard(GameObject returnObj, int cardId, int layer, bool is2D, bool isDefaultSleeve)
	{
		CardObjData cardObjData = new CardObjData();
		SetCardData(cardObjData, cardId);
		GameObject gameObject = new GameObject(cardId.ToString());
		gameObject.layer = layer;
		gameObject.AddComponent<CharIdx>().SetCardId(cardId);
		gameObject.AddComponent<LODGroup>();
		if (returnObj != null)
		{
			gameObject.transform.parent = returnObj.transform;
		}
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		GameObject cardBase = AddPart(gameObject, "CardBase", layer);
		cardBase.AddComponent<MeshRenderer>().material = _sleeveMaterial;
		AddPart(cardBase, "CardBase_Specular", layer).AddComponent<MeshRenderer>();
		AddPart(gameObject, "SpecularUnit", layer).AddComponent<MeshRenderer>();
		AddPart(gameObject, "SpecularSpell", layer).AddComponent<MeshRenderer>();
		AddPart(gameObject, "SpecularField", layer).AddComponent<MeshRenderer>();
		AddLabel(gameObject, "Cost(Clone)", "CostLabel", cardObjData.Cost, layer);
		AddLabel(gameObject, "Atk(Clone)", "AtkLabel", cardObjData.Atks, layer);
		AddLabel(gameObject, "Life(Clone)", "LifeLabel", cardObjData.lifes, layer);
		AddLabel(gameObject, "Name(Clone)", "NameLabel", cardObjData.Names, layer);
		AddLabel(gameObject, "SkillDisc(Clone)", "Label", cardObjData.Skills, layer);
		if (is2D)
		{
			CardListTemplate cardListTemplate = gameObject.AddComponent<CardListTemplate>();
			cardListTemplate.Setup(cardId, layer);
		}
		cardObjData.CardObj = gameObject;
		return cardObjData;
	}

	/// <summary>Fills a card's texts and kind from the card master (nothing for an unknown id).</summary>
	public static void SetCardData(CardObjData cardObjData, int cardId)
	{
		CardMaster.CardParameter cardParameterFromId = CardMaster.GetInstance().GetCardParameterFromId(cardId);
		cardObjData.ids = cardId;
		if (cardParameterFromId != null)
		{
			cardObjData.isPremiere = cardParameterFromId.IsFoil;
			cardObjData.clan = cardParameterFromId.Clan;
			cardObjData.cardType = cardParameterFromId.CharType;
			cardObjData.Cost = cardParameterFromId.Cost.ToString();
			cardObjData.Atks = cardParameterFromId.Atk.ToString();
			cardObjData.lifes = cardParameterFromId.Life.ToString();
			cardObjData.Names = cardParameterFromId.CardName;
			cardObjData.Skills = cardParameterFromId.SkillDisc;
			cardObjData.EvolOk = CardBasePrm.IsFollowerCard(cardParameterFromId.CharType);
			cardObjData.Evo_Costs = cardObjData.Cost;
			cardObjData.Evo_Atks = cardParameterFromId.EvoAtk.ToString();
			cardObjData.Evo_lifes = cardParameterFromId.EvoLife.ToString();
			cardObjData.Evo_Names = cardParameterFromId.CardName;
			cardObjData.Evo_Skills = cardParameterFromId.EvoSkillDisc;
		}
	}

	private static GameObject AddPart(GameObject parent, string name, int layer)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.layer = layer;
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		return gameObject;
	}

	private static void AddLabel(GameObject parent, string partName, string labelName, string text, int layer)
	{
		GameObject parent2 = AddPart(parent, partName, layer);
		GameObject gameObject = AddPart(parent2, labelName, layer);
		gameObject.AddComponent<UILabel>().text = text ?? string.Empty;
	}

	/// <summary>Deck order: by cost, then by card id.</summary>
	private static List<CardObjData> SortCardObjList(List<CardObjData> list)
	{
		return (from d in list
			orderby GetCost(d.ids), d.ids
			select d).ToList();
	}

	private static int GetCost(int cardId)
	{
		CardMaster.CardParameter cardParameterFromId = CardMaster.GetInstance().GetCardParameterFromId(cardId);
		return (cardParameterFromId != null) ? cardParameterFromId.Cost : 0;
	}

	/// <summary>Card ids in deck order: by cost, then by card id.</summary>
	public List<int> SortIDList(List<int> idList)
	{
		return (from id in idList
			orderby GetCost(id), id
			select id).ToList();
	}

	/// <summary>
	/// Ids of all cards of the card master that meet the filter, in deck order. The player's own
	/// count decides Own; cards without red ether values are not Craftable.
	/// </summary>
	public IEnumerable<int> SelectAllCardIDInConditionMask(FilterParameter filter)
	{
		DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
		List<CardMaster.CardParameter> list = new List<CardMaster.CardParameter>();
		foreach (CardMaster.CardParameter allCardParameter in CardMaster.GetInstance().GetAllCardParameters())
		{
			if (IsMatch(allCardParameter, filter, dataMgrIns))
			{
				list.Add(allCardParameter);
			}
		}
		return from p in list
			orderby p.Cost, p.CardId
			select p.CardId;
	}

	private static bool IsMatch(CardMaster.CardParameter p, FilterParameter filter, DataMgr dataMgr)
	{
		if (filter.Own == 1 && dataMgr.GetPossessionCardNum(p.CardId) <= 0)
		{
			return false;
		}
		if (filter.Craftable == 1 && (p.UseRedEther <= 0 || p.IsPrizeCard))
		{
			return false;
		}
		if (filter.Clans.Count > 0 && !filter.Clans.Contains(p.Clan))
		{
			return false;
		}
		if (filter.Costs.Count > 0 && !filter.Costs.Contains(Mathf.Min(p.Cost, COST_MAX_GROUP)))
		{
			return false;
		}
		if (filter.Rarities.Count > 0 && !filter.Rarities.Contains(p.Rarity))
		{
			return false;
		}
		if (filter.CharaTypes.Count > 0 && !filter.CharaTypes.Contains(p.CharType))
		{
			return false;
		}
		if (filter.CardSets.Count > 0 && !filter.CardSets.Contains(p.CardSetId))
		{
			return false;
		}
		if (filter.Favorite != FilterParameter.FavoriteBit.ALL)
		{
			bool flag = dataMgr.FavoriteCardList.Contains(p.CardId);
			if ((filter.Favorite == FilterParameter.FavoriteBit.FAVORITE) != flag)
			{
				return false;
			}
		}
		if (!string.IsNullOrEmpty(filter.Word))
		{
			string word = filter.Word;
			if ((p.CardName == null || !p.CardName.Contains(word)) && (p.SkillDisc == null || !p.SkillDisc.Contains(word)) && (p.EvoSkillDisc == null || !p.EvoSkillDisc.Contains(word)) && (p.TribeName == null || !p.TribeName.Contains(word)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>Foil (premium) cards show their numbers in the gold style.</summary>
	public void SetNumberLabelStyle(UILabel label, bool isPremiere)
	{
		if (label != null)
		{
			label.effectColor = (isPremiere ? PREMIERE_COLOR : Color.black);
		}
	}

	public void SetNameLabelStyle(UILabel label, bool isPremiere)
	{
		if (label != null)
		{
			label.color = (isPremiere ? PREMIERE_COLOR : Color.white);
		}
	}
}
