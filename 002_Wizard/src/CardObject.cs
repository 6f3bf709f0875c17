using UnityEngine;

/// <summary>
/// One card of a card bundle (CachingCardBundle): its master texts, its object (a flat card tile
/// with a UITexture face and a CardListTemplate), and cardNum, its count in the bundle.
/// </summary>
public class CardObject : UIBase_CardManager.CardObjData
{
	/// <summary>Name of the child that shows a card's counts on the destruct screen.</summary>
	public const string CARD_INFO_NAME = "CardInfo";

	/// <summary>The texture the card's face shows until its art is drawn (the bundle's sleeve).</summary>
	public UITexture SleeveOriginal;

	/// <summary>Set by UpdateCardInfoDestruct: the card is under maintenance.</summary>
	public bool IsMaintenance { get; private set; }

	public T GetComponent<T>()
	{
		return (CardObj == null) ? default(T) : CardObj.GetComponent<T>();
	}

	/// <summary>Gives the card its sleeve face and normal (not greyed) colours again.</summary>
	public void ResetMaterial()
	{
		UITexture face = GetComponent<UITexture>();
		if (face != null && SleeveOriginal != null)
		{
			face.mainTexture = SleeveOriginal.mainTexture;
		}
		CardListTemplate template = GetComponent<CardListTemplate>();
		if (template != null)
		{
			template.AttachShaders();
		}
	}

	/// <summary>
	/// Shows on the card how many copies are left to break down: haveNum owned less selectionNum
	/// chosen, as "left/owned" on a copy of cardInfoOriginal. A card with none left or under
	/// maintenance is greyed.
	/// </summary>
	public void UpdateCardInfoDestruct(GameObject cardInfoOriginal, int haveNum, int selectionNum, bool isMaintenance)
	{
		if (CardObj == null)
		{
			return;
		}
		int rest = haveNum - selectionNum;
		Transform found = CardObj.transform.Find(CARD_INFO_NAME);
		GameObject info;
		if (found != null)
		{
			info = found.gameObject;
		}
		else
		{
			info = (cardInfoOriginal != null) ? NGUITools.AddChild(CardObj, cardInfoOriginal) : new GameObject();
			info.name = CARD_INFO_NAME;
			info.transform.parent = CardObj.transform;
			info.SetActive(true);
		}
		UILabel label = info.GetComponentInChildren<UILabel>();
		if (label == null)
		{
			label = info.AddComponent<UILabel>();
		}
		label.text = rest + "/" + haveNum;
		IsMaintenance = isMaintenance;
		CardListTemplate template = GetComponent<CardListTemplate>();
		if (template != null)
		{
			template.SetNum(rest);
			if (rest <= 0 || isMaintenance)
			{
				template.AttachGrayShader();
			}
			else
			{
				template.AttachShaders();
			}
		}
	}
}
