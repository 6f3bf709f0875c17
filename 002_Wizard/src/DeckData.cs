/*
 * Holds one deck's settings: id, name, completion and availability flags, class id, sleeve, skin,
 * card id list and default flag, filled through Set methods and read back through Get methods.
 * Sleeve values pass through DataMgr.GetAbleSleeveId both when stored and when read, and the skin
 * getter falls back to the class's character parameters when no skin was chosen.
 */
using System.Collections.Generic;

public class DeckData
{
	public const int DEFAULT_SLEEVE_ID = 3000011;
	/// <summary>
	/// Zero means no skin was chosen, which makes GetSkinId fall back to the class's character
	/// parameters.
	/// </summary>
	public const int UNSET_SKIN_ID = 0;
	
	private int DeckID;
	private string DeckName;
	private bool isCompleteDeck;
	private bool isAvailableDeck;
	private int DeckClassID;
	private int SleeveID;
	private int _skinID;
	/// <summary>
	/// Null until SetCardIdList runs; IsNoCard tests only for null, so an empty list still counts
	/// as having cards.
	/// </summary>
	private List<int> CardIdList;
	private bool isDefaultDeck;

    /// <summary>
    /// このデッキにメンテナンスカードを含む場合、そのカードのCardIdが入る
    /// </summary>
    public int[] MaintenanceCardIds;

	public DeckData()
	{
		_skinID = UNSET_SKIN_ID;
	}
	
	public void SetDeckID( int deckid )
	{
		DeckID = deckid;
	}

	public void SetDeckName( string deckname )
	{
		DeckName = deckname;
	}

	public void SetDeckIsComplete( bool iscomplete )
	{
		isCompleteDeck = iscomplete;
	}

	public void SetDeckIsAvailable( bool isavailable )
	{
		isAvailableDeck = isavailable;
	}

	public void SetDeckClassID( int deckclassid )
	{
		DeckClassID = deckclassid;
	}
	
	public void SetDeckSleeveID( int sleeveid )
	{
		SleeveID = DataMgr.GetAbleSleeveId(sleeveid);
	}
	
	public void SetCardIdList( List<int> cardIdList )
	{
		// Stores the caller's list reference, so later changes to that list also show up here.
		CardIdList = cardIdList;
	}
	
	public void SetDeckIsDefaultDeck( bool isDefault )
	{
		isDefaultDeck = isDefault;
	}
	
	public void SetSkinId( int skinId )
	{
		_skinID = skinId;
	}
	
	public int GetDeckID()
	{
		return DeckID;
	}

	public string GetDeckName()
	{
		return DeckName;
	}

	public bool GetDeckIsComplete()
	{
		return isCompleteDeck;
	}

	public bool GetDeckIsAvailable()
	{
		return isAvailableDeck;
	}

	public int GetDeckClassID()
	{
		return DeckClassID;
	}

	public int GetDeckSleeveID()
	{
		return DataMgr.GetAbleSleeveId(SleeveID);
	}
	
	public List<int> GetCardIdList()
	{
		return CardIdList;
	}
	
	public bool IsNoCard()
	{
		return ( null == CardIdList );
	}
	
	public bool IsDefaultDeck()
	{
		return isDefaultDeck;
	}
	
	public int GetRawSkinId()
	{
		return _skinID;
	}
	
	public int GetSkinId( bool isDefaultSkin = false )
	{
		// Asking for the default skin ignores any stored skin and reads the class's parameters
		// with false as the second argument; an unset skin reads them with true instead.
		if( isDefaultSkin )
		{
			return GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(this.GetDeckClassID(), false).skin_id;
		}
		else if( UNSET_SKIN_ID == _skinID )
		{
			return GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(this.GetDeckClassID(), true).skin_id;
		}
		else
		{
			return _skinID;
		}
	}
}
