/*
 * Shows the clear rewards of an area-select chapter in a fixed set of reward slots, and preloads
 * what those slots need. LoadClearPresent gathers unique card, ticket and sleeve ids across all
 * given chapters, then runs a coroutine that waits for the card objects and asset groups. It then
 * prepares each card object with a raised depth, a collider and a click handler for a shared card
 * detail view. SetClearPresent fills the slots from one chapter, so it should run after GetLoadEnd
 * reports true, because card slots search the card list built by the load. ReleaseClearPresent
 * destroys the detail view and card objects and removes the loaded asset groups, and
 * LoadClearPresent calls it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static QuestMaster;
using Wizard;
using Cute;

public class AreaSelInfo : MonoBehaviour
{
	#region Constant
	/// <summary>
	/// X positions used when sliding the panel on screen (in) and off to the left (out); y and z
	/// are kept as they are.
	/// </summary>
	private const float    LEFTSTAGEINFO_X_IN          = 120;
	private const float    LEFTSTAGEINFO_X_OUT         = -1000;
	
	/// <summary>
	/// Number of reward slots SetupClearPresent accepts; with 1, only the reward at index 0 of a
	/// chapter is shown.
	/// </summary>
	private const int      CLEARPRESENT_MAX            = 1;
	/// <summary>
	/// Added to every texture and label depth on loaded card objects so they draw above widgets
	/// with lower depth.
	/// </summary>
	private const int      CLEARPRESENT_CARD_DEPTHOFFSET = 50;
	/// <summary>
	/// Starting capacity for the per-type id and path lists; they grow past it when more entries
	/// arrive.
	/// </summary>
	private const int      CLEARPRESENT_RESOURCELIST_CAPACITY = 2;
	/// <summary>
	/// Size of the BoxCollider added to each card object so it receives clicks.
	/// </summary>
	private static readonly Vector3 CLEARPRESENT_CARD_COLLISIONSIZE = new Vector3( 175, 230, 1 );

	/// <summary>
	/// Text keys indexed directly by the numeric item id; only the entries that GetPresentItemName
	/// reads are filled.
	/// </summary>
	private static readonly string[] CLEARPRESENT_NAME =
	{
		string.Empty,
		"Common_0205",//精晶
		string.Empty,
		"Common_0201",//石の欠片
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		"Common_0115",
	};

	/// <summary>
	/// Sprite names indexed by numeric item id; an empty entry means no sprite, and
	/// ClearPresentObj.Setup then keeps the sprite disabled.
	/// </summary>
	private static readonly string[] CLEARPRESENT_THUMBNAIL_SPRITENAME =
	{
		string.Empty,
		"thumbnail_liquid",
		string.Empty,
		"thumbnail_crystal",
		string.Empty,
		string.Empty,
		"thumbnail_card",
		"thumbnail_emblem",
		"thumbnail_title",
		"thumbnail_rupy",
	};
	#endregion

	#region Var References
	[SerializeField] private UILabel ClearPresentTitle;
	[SerializeField] private GameObject  CardDetailRoot;
	[SerializeField] private CardDetailUI CardDetailPrefab;
	/// <summary>
	/// Reward slots; Start, SetClearPresent and ReleaseClearPresent loop over this array's length,
	/// so its serialized size sets how many slots are touched.
	/// </summary>
	[SerializeField] private ClearPresentObj[] ClearPresent = new ClearPresentObj[CLEARPRESENT_MAX];
	#endregion

	#region Other Vars
	/// <summary>
	/// Detail view created by each load from CardDetailPrefab and destroyed by ReleaseClearPresent.
	/// </summary>
	private CardDetailUI               _cardDetail;
	/// <summary>
	/// Card objects from the last load; this component destroys them on release, while slots only
	/// borrow them.
	/// </summary>
	private	List<UIBase_CardManager.CardObjData>	_cardObjList = new List<UIBase_CardManager.CardObjData>();
	/// <summary>
	/// Asset paths loaded by the last load, kept so ReleaseClearPresent can remove exactly those
	/// groups.
	/// </summary>
	private List<string>	_loadFileList = new List<string>();
	/// <summary>
	/// True when no load is running; LoadClearPresent ignores calls while it is false.
	/// </summary>
	private bool _isLoadEnd = true;
	/// <summary>
	/// Per-group completion flags set true by the asset load callbacks; the coroutine polls them
	/// each frame.
	/// </summary>
	private bool _isLoadEndThumbnail = true;
	private bool _isLoadEndSleeve = true;
	#endregion

	#region Mono
	private void Start()
	{
		this.ClearPresentTitle.text = Data.SystemText.Get("Common_0102");
		for(int clearPresentIndex = 0; clearPresentIndex < ClearPresent.Length;clearPresentIndex ++ )
		{
			ClearPresent[clearPresentIndex].Init();
		}

	}
	#endregion

	public void SetClearPresent(AreaSelectUI.ChapterData chapterData)
	{
		// A null chapter or null reward array returns early and leaves the slots as they were.
		if(chapterData == null)
		{
			return;
		}
		if(chapterData.Reward == null)
		{
			return;
		}
		bool cleared = chapterData.IsClear;

		// Hide every slot first so slots with no matching reward stay hidden.
		for(int clearPresentIndex = 0; clearPresentIndex < ClearPresent.Length; clearPresentIndex++)
		{
			ClearPresent[clearPresentIndex].SetVisible(false);
		}

		QuestReward reward = null;
		for(int rewardIndex = 0; rewardIndex < chapterData.Reward.Length;rewardIndex++)
		{
			reward = chapterData.Reward[rewardIndex];
			if(reward == null)
			{
				continue;
			}
			// The reward's position picks the slot; rewards past CLEARPRESENT_MAX are dropped
			// inside SetupClearPresent.
			SetupClearPresent( rewardIndex, (Item.Id)reward.reward_type, reward.reward_id, reward.reward_number, cleared );
		}
	}
	public void LoadClearPresent(List<AreaSelectUI.ChapterData> stageDataList)
	{
		// Re-entry guard: a call while the coroutine is still running is ignored, not queued.
		if( false == _isLoadEnd)
		{
			return;
		}
		_isLoadEnd = false;
		// Releases the results of any previous load before creating new ones.
		ReleaseClearPresent();
		if( null != CardDetailPrefab )
		{
			// A fresh detail view is parented under CardDetailRoot at zero offset and unit scale,
			// and is left inactive after initialization.
			_cardDetail = Instantiate( CardDetailPrefab ) as CardDetailUI;
			_cardDetail.transform.parent = CardDetailRoot.transform;
			_cardDetail.transform.localPosition = Vector3.zero;
			_cardDetail.transform.localScale    = Vector3.one;
			_cardDetail.OnClose = OnCardDetailClose;
			_cardDetail.gameObject.SetActive( false );
			_cardDetail.Initialize( _cardDetail.gameObject.layer );	
			_cardDetail.IsShowFlavorTextButton	= true;
			_cardDetail.IsShowVoiceButton		= true;
			_cardDetail.IsShowEvolutionButton   = true;
		}
		// Ids are collected per type without duplicates across all chapters; for example, two
		// chapters that both reward card 100 give a card list of [100]. Other reward types need no
		// preload and are not collected.
		List<int> clearpresentCardIDs    = new List<int>(CLEARPRESENT_RESOURCELIST_CAPACITY);
		List<int> clearpresentTicketIDs  = new List<int>(CLEARPRESENT_RESOURCELIST_CAPACITY);
		List<int> clearpresentSleeveIDs = new List<int>(CLEARPRESENT_RESOURCELIST_CAPACITY);
		QuestReward reward = null;
		for( int stageDataIndex = 0;stageDataIndex < stageDataList.Count;stageDataIndex++ )
		{
			if( stageDataList[stageDataIndex].Reward == null )
			{
				continue;
			}
			for( int rewardIndex = 0; rewardIndex < stageDataList[stageDataIndex].Reward.Length; rewardIndex++ )
			{
				reward = stageDataList[stageDataIndex].Reward[rewardIndex];
				if(reward == null)
				{
					continue;
				}
				if( reward.reward_type == (int)Item.Id.Card )
				{
					if(false == clearpresentCardIDs.Contains(reward.reward_id))
					{
						clearpresentCardIDs.Add(reward.reward_id);
					}

				}else if( reward.reward_type == (int)Item.Id.Ticket )
				{
					if(false == clearpresentTicketIDs.Contains(reward.reward_id))
					{
						clearpresentTicketIDs.Add(reward.reward_id);
					}

				}else if( reward.reward_type == (int)Item.Id.Sleeve )
				{
					if(false == clearpresentSleeveIDs.Contains(reward.reward_id))
					{
						clearpresentSleeveIDs.Add(reward.reward_id);
					}
				}
			}
		}

		// Nothing to load: mark the load done at once so GetLoadEnd returns true without starting
		// a coroutine.
		if(clearpresentCardIDs.Count == 0 && clearpresentTicketIDs.Count == 0 && clearpresentSleeveIDs.Count == 0)
		{
			_isLoadEnd = true;
			return;
		}
		StartCoroutine(LoadClearPresentInner( clearpresentCardIDs, clearpresentTicketIDs, clearpresentSleeveIDs ));
	}
	IEnumerator LoadClearPresentInner(List<int> cardidlist, List<int> ticketidlist, List<int> sleeveidlist)
	{
		UIManager uiMgr = UIManager.GetInstance();
		UIBase_CardManager uiCardMgr = uiMgr.getUIBase_CardManager();

		// Cleared before the group callbacks below append their paths.
		this._loadFileList.Clear();

		bool isLoadCard = cardidlist.Count > 0;
		if( isLoadCard )
		{
			int layerFrontUI = LayerMask.NameToLayer( "FrontUI" );
			uiMgr.CardLoadSelect( this.gameObject, cardidlist, layerFrontUI, true );			
		}

		// Flags start true so a type with no ids never blocks the wait below.
		_isLoadEndThumbnail = true;
		if( ticketidlist.Count > 0 )
		{
			_isLoadEndThumbnail = false;
			List<string> loadTicketPath = new List<string>(CLEARPRESENT_RESOURCELIST_CAPACITY);
			int ticketType = 0;
			Item item = null;
			for(int ticketIndex = 0 ; ticketIndex < ticketidlist.Count  ; ticketIndex++)
			{
				// Ticket ids are matched against the item master's detail_id; unknown ids are
				// skipped and a shared thumbnail path is loaded once.
				ticketType = ticketidlist[ ticketIndex ];
				item = Data.Master.ItemList.Find(
					( Item data) => 
					{ 
						return data.detail_id == ticketType; 
					} 
				);
				if(item == null)
				{
					continue;
				}
				string path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.thumbnail,Cute.ResourcesManager.AssetLoadPathType.Item);
				if(false == loadTicketPath.Contains(path))
				{
					loadTicketPath.Add(path);
				}
			}
			// The callback records the paths for later removal, then clears the wait flag.
			StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadTicketPath,delegate()
			{
				_loadFileList.AddRange(loadTicketPath);
				_isLoadEndThumbnail = true;
			}, true ) );
		}
		_isLoadEndSleeve = true;
		if( sleeveidlist.Count > 0 )
		{
			_isLoadEndSleeve = false;
			List<string> loadSleevePath = new List<string>(CLEARPRESENT_RESOURCELIST_CAPACITY);
			for(int sleeveIndex = 0 ; sleeveIndex < sleeveidlist.Count; sleeveIndex++)
			{
				// Sleeve paths are built from the sleeve id as a string.
				string path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
				sleeveidlist[sleeveIndex].ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture );
				if(false == loadSleevePath.Contains(path))
				{
					loadSleevePath.Add(path);
				}
			}
			StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadSleevePath,delegate()
			{
				_loadFileList.AddRange(loadSleevePath);
				_isLoadEndSleeve = true;
			},true) );
		}

		// Polls once per frame until both asset groups have finished and, if cards were requested,
		// the card manager reports creation ended and all assets ready.
		while( (isLoadCard && (uiCardMgr.getCreateEndFlag() == false || uiCardMgr.isAssetAllReady == false )) 
		   	|| (_isLoadEndThumbnail == false || _isLoadEndSleeve == false) )
		{
			yield return null;
		}
		_cardObjList = uiMgr.getCardList2DObjs();
		GameObject obj = null;
		BoxCollider coll = null;
		UIEventListener eventListener = null;
		for(int cardObjIndex = 0 ; cardObjIndex < _cardObjList.Count; cardObjIndex++)
		{
			obj = _cardObjList[cardObjIndex].CardObj;
			if(null == obj)
			{
				continue;
			}
			// Cards start hidden; a slot activates the one it shows.
			obj.SetActive(false);
			UITexture[] textures = obj.GetComponentsInChildren<UITexture>(true);
			for(int textureIndex = 0 ; textureIndex < textures.Length; textureIndex++ )
			{
				textures[textureIndex].depth += CLEARPRESENT_CARD_DEPTHOFFSET;
			}
			UILabel[] labels = obj.GetComponentsInChildren<UILabel>(true);
			for(int labelIndex = 0 ; labelIndex < labels.Length; labelIndex++ )
			{
				labels[labelIndex].depth += CLEARPRESENT_CARD_DEPTHOFFSET;
			}
			obj.GetComponent<CardListTemplate>().HideNum();

			// The collider and click listener let each card open the shared detail view.
			coll = obj.AddComponent<BoxCollider>();
			coll.size = CLEARPRESENT_CARD_COLLISIONSIZE;
			eventListener = obj.AddComponent<UIEventListener>();
			eventListener.onClick = _cardDetail.OnPushCardDetailOn;
		}

		// Only from here does GetLoadEnd report true.
		this._isLoadEnd = true;
		yield break;
	}

	public void ReleaseClearPresent()
	{
		if( null != _cardDetail )
		{
			Destroy( _cardDetail.gameObject );
			_cardDetail = null;
		}
		// Slots drop their references before the card objects they point to are destroyed below.
		for(int presentIndex = 0 ; presentIndex < ClearPresent.Length; presentIndex ++)
		{
			if(ClearPresent[presentIndex] == null)
			{
				continue;
			}
			ClearPresent[presentIndex].UnLinkRef();
		}

		for(int cardIndex = 0 ; cardIndex < _cardObjList.Count; cardIndex++)
		{
			Destroy(_cardObjList[cardIndex].CardObj);
		}
		_cardObjList.Clear();

		// Removes the groups recorded by the last load, then forgets them.
		ResourcesManager.RemoveAssetGroup(_loadFileList);
		_loadFileList.Clear();
	}


	/// <summary>
	/// カード詳細を閉じたときのイベント
	/// </summary>
	private void OnCardDetailClose()
	{

	}

	private void SetupClearPresent(int index,Item.Id itemID,int subID,int num,bool isacquired)
	{
		// Indexes outside the constant slot bound are ignored; with CLEARPRESENT_MAX at 1, only
		// index 0 passes.
		if(index < 0 || index >= CLEARPRESENT_MAX)
		{
			return;
		}
		switch(itemID)
		{
		// Cards use a preloaded card object, and the other listed types use a sprite or texture;
		// unlisted types leave the slot hidden.
		case Item.Id.Card:
			ClearPresent[index].SetVisible(true);
			ClearPresent[index].SetupCard(_cardObjList,subID,num,isacquired);
			break;

		case Item.Id.RedEther:
		case Item.Id.CrystalFree:
		case Item.Id.Ticket:
		case Item.Id.Sleeve:
		case Item.Id.Emblem:
		case Item.Id.Degree:
		case Item.Id.Rupy:
			ClearPresent[index].SetVisible(true);
			ClearPresent[index].Setup(itemID,subID,num,isacquired);
			break;

		default:
			break;
		}
	}

	public bool GetLoadEnd()
	{ 
		return _isLoadEnd;
	}
	
	public void ResetInfoPosition()
	{
		// Snaps x to the on-screen position without animation, keeping y and z.
		this.gameObject.transform.localPosition = new Vector3(LEFTSTAGEINFO_X_IN, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
	}

	public void MoveToScreen(bool isIn, bool isImmediate)
	{
		// Targets x 120 when moving in and -1000 when moving out; the last argument is 0 for an
		// immediate move and 0.5 otherwise.
		AreaSelectUI.MoveToScreenObj(this.gameObject ,
			isIn ? LEFTSTAGEINFO_X_IN : LEFTSTAGEINFO_X_OUT ,
			isImmediate ? 0 : 0.5f);
	}

	/// <summary>
	/// Returns a display name per reward type: text-table entries for the three listed types,
	/// master lookups by subID for the others, and empty for unmatched ids or unlisted types.
	/// </summary>
	public static string GetPresentItemName(int itemID,int subID)
	{
		switch((Item.Id)itemID )
		{
		case Item.Id.RedEther: //精晶
		case Item.Id.CrystalFree://石の欠片
		case Item.Id.Rupy:
		{
			SystemText systemText = Data.SystemText;
			// The item id itself is the index into CLEARPRESENT_NAME.
			return systemText.Get(CLEARPRESENT_NAME[itemID]);
		}
		case Item.Id.Ticket:
		{
			Item item = Data.Master.ItemList.Find(( Item data) => { return data.detail_id == subID; } );
			return (item != null ? item.name : string.Empty);
		}
		case Item.Id.Sleeve:
		{
			Sleeve sleeve = Data.Master.SleeveList.Find((Sleeve s) => { return s.sleeve_id == subID; });
			return (sleeve != null ? sleeve.sleeve_name : string.Empty);
		}
		case Item.Id.Emblem:
		{
			Emblem emblem = Data.Master.EmblemMgr.Get(subID);
			return (emblem != null ? emblem._name : string.Empty);
		}
		case Item.Id.Degree:
		{
			Degree degree = Data.Master.DegreeMgr.Get(subID);
			return (degree != null ? degree._name : string.Empty);
		}

		default:
			return string.Empty;
		}
	}
	public static string GetPresentItemSpriteName(int itemID)
	{
		// Out-of-range ids return empty, which Setup treats as no sprite.
		if(itemID < 0 || itemID >= CLEARPRESENT_THUMBNAIL_SPRITENAME.Length)
		{
			return string.Empty;
		}
		return CLEARPRESENT_THUMBNAIL_SPRITENAME[itemID];
	}
}
