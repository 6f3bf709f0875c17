/*
 * Builds a scrolling dialog that lists received rewards and applies rewards to local player data.
 * ShowReadDialog makes one row per reward from a prefab and fills in its icon and title. It then
 * clones shortcut buttons chosen by reward type, greys out any button whose destination has an
 * active maintenance code, and wires an expand button on the row. The three current* fields are
 * shared by every row's expand handler, so opening one row slides the previously opened row back.
 * The public static helpers map reward types to thumbnail names, display names and unit formats,
 * and add received amounts to cached counts.
 */
using Tellalin.Constants;
using Tellalin.Extensions;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class ReceiveReward : MonoBehaviour {
	/// <summary>
	/// Fewer rewards than this centre the scroll content; for example, 2 rewards use Pivot.Center
	/// and 3 use Pivot.Top.
	/// </summary>
	private const int RECEIVE_ITEM_CENTER_IF_LESS = 3;
	/// <summary>
	/// The expand animation slides a row's itemPart ITEM_MOVE_X units right over ITEM_MOVE_TIME
	/// seconds, and the row's alpha tween is delayed by the same time.
	/// </summary>
	private const float ITEM_MOVE_TIME =	  0.2f;
	private const float ITEM_MOVE_X =		800f;
	/// <summary>
	/// These are indexes into NguiObjs.objs and NguiObjs.labels of the row prefab.
	/// </summary>
	private const int OBJ_BUTTON_TABLE = 1;
	private const int LABEL_NOT_USABLE = 2;
	/// <summary>
	/// This is the row currently shown expanded, with its expand part and button; it is null until
	/// any row's expand button is clicked.
	/// </summary>
	private GameObject currentItem;
	private GameObject currentExpand;
	private UIButton currentExpandButton;

	/// <summary>
	/// A null list does nothing. A passed dialog is reused; otherwise a closable dialog with an OK
	/// button is created. `current` is the view hidden once a shortcut's scene change runs.
	/// </summary>
	public void ShowReadDialog(List<ReceivedReward> texts, GameObject itemPrefab, GameObject current, ResourceHandler resourceHandler, DialogBase dialog = null ) {
		if( texts == null ) return;

		currentItem = null;
		currentExpand = null;
		currentExpandButton = null;

		DialogBase dia;
		if( dialog == null ) {
			dia = createDialog ();
		} else {
			dia = dialog;
		}
		UITable table = createTable (dia, texts.Count);
	
		// Hides the dialog first, then asks UIManager to change scene; `current` is deactivated in
		// OnChange, and `action` is handed on as BeforeOpening.
		System.Action<UIManager.ViewScene, System.Action<GameObject>> gotoSceneAction = (UIManager.ViewScene scene, System.Action<GameObject> action ) => {
			dia.gameObject.SetActive(false);
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.OnChange =() => {
			if(current != null) {
				current.SetActive(false);
			}
			};
			param.IsUpdateFooterMenuTexture = true;
			param.BeforeOpening = action;
			UIManager.GetInstance().ChangeViewScene(scene, param);
		};

		System.Action<UIManager.ViewScene> gotoScene = (UIManager.ViewScene scene) => gotoSceneAction (scene, null);

		foreach (ReceivedReward data in texts) {
			// Each row is parented under the table with unit scale and zero position so that the
			// table's Reposition can lay it out.
			GameObject responseObj = GameObject.Instantiate( itemPrefab ) as GameObject;
			responseObj.transform.parent = table.gameObject.transform;
			responseObj.transform.localScale = Vector3.one;
			responseObj.transform.localPosition = Vector3.zero;

			var nguiObjs = responseObj.GetComponent<NguiObjs> ();
			// The row prefab must provide buttons[0..2], objs[0..2], labels[0] and [2],
			// textures[0] and tweenAlpha, or these lookups throw.
			UIButton expandButton = nguiObjs.buttons [0];
			UIButton actionButton = nguiObjs.buttons [1];
			UIButton actionButtonAlone = nguiObjs.buttons [2];
			GameObject expandPart = nguiObjs.objs [0];
			GameObject itemPart = nguiObjs.objs [2];

			Wizard.SystemText text = Wizard.Data.SystemText;

			// Clones the single-button template when `alone` is true, or the normal action
			// template otherwise, and greys it out when the target scene's maintenance code is
			// active.
			System.Action< string, UIManager.ViewScene, bool> AddButton = 
				( textid, scene, alone) => {
					UIButton orig = alone?actionButtonAlone:actionButton;
					UIButton newButton = AddDialogItemButton(orig, text.Get (textid), () => gotoScene (scene ));
					UIManager.SetObjectToGrey( newButton.gameObject , IsMaintenance( scene ) );
				};

			// ガチャに行く
			System.Action<bool> AddGacha = 
				( alone ) => { 

					// This goes through GoToShopCard rather than gotoScene but is greyed by the
					// Gacha scene's maintenance code.
					UIButton orig = alone?actionButtonAlone:actionButton;
					UIButton newButton = AddDialogItemButton(orig, text.Get ("Mail_0022"), () => {
					dia.gameObject.SetActive(false);
					UIManager.GetInstance().GoToShopCard(() => { if (current != null) current.SetActive(false); } );
					} );
				UIManager.SetObjectToGrey( newButton.gameObject , IsMaintenance( UIManager.ViewScene.Gacha ) );
			} ;
			// パックを指定してガチャに行く
			System.Action<bool, int> AddGachaPack =
				( alone, itemID ) => {

					// The pack id is stored in player prefs before the Gacha scene opens.
					UIButton orig = alone?actionButtonAlone:actionButton;
					UIButton newButton = AddDialogItemButton(orig, text.Get ("Mail_0022"), () => {
						Wizard.PlayerPrefsWrapper.SetValue(Wizard.PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, itemID);
						gotoScene (UIManager.ViewScene.Gacha);
					} );
					UIManager.SetObjectToGrey( newButton.gameObject , IsMaintenance( UIManager.ViewScene.Gacha ) );
				} ;
			// カードを見る
			System.Action<bool> AddCardAllList = ( alone ) => AddButton ("Mail_0033", UIManager.ViewScene.CardAllList, alone );

			// デッキを見る
			System.Action<bool> AddDeckList = ( alone ) => AddButton ("Mail_0032", UIManager.ViewScene.DeckList, alone );

			// プロフィールを見る
			System.Action<bool> AddProfile = (alone) => AddButton ("Mail_0035", UIManager.ViewScene.Profile, alone );

			// 2pickに行く
			System.Action<bool> AddArena = 
				(alone) => {

					UIButton orig = alone?actionButtonAlone:actionButton;

					UIButton newButton = AddDialogItemButton(orig, text.Get ("Arena_0002"), () => {
						dia.gameObject.SetActive(false);
						UIManager.GetInstance().GoTo2Pick( () => { if (current != null) current.SetActive(false); }, true );
					} );
					UIManager.SetObjectToGrey( newButton.gameObject , IsMaintenance( Wizard.NetworkDefine.MAINTENANCE_TYPE.ARENA_MAINTENANCE ) );
				} ;

			// サプライに行く
			System.Action<bool> AddSupply =
				( alone ) => {

					UIButton orig = alone?actionButtonAlone:actionButton;

					UIButton newButton = AddDialogItemButton(orig, text.Get ("MyPage_0017"), () => {
						dia.gameObject.SetActive(false);
						UIManager.GetInstance().GoToSupply( () => { if (current != null) current.SetActive(false); } );
					} );

					// The supply button is greyed only when all three shop maintenance codes are
					// active at once; any one of them alone leaves it usable.
					bool isMaintenance = IsMaintenance (Wizard.NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE)	&&
										 IsMaintenance (Wizard.NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE)		&&
										 IsMaintenance (Wizard.NetworkDefine.MAINTENANCE_TYPE.SHOP_ITEM_MAINTENANCE);

					UIManager.SetObjectToGrey( newButton.gameObject , isMaintenance);
				} ;

			// リスト見出しの設定
            switch ((Item.Id)data.reward_type)
            {
                // CrystalFree and Rupy get the same three shortcuts. Reward types with no case
                // here, such as Skin, get no shortcut buttons.
                case Item.Id.CrystalFree:
				AddArena (false);
				AddGacha (false); 
				AddSupply (false);  
				break;
			case Item.Id.RedEther:
				AddDeckList( false ); 
				AddCardAllList( false ); 
				break;
                case Item.Id.Ticket:
				switch ((Item.TicketType)data.item_type)
				{
					case Item.TicketType.TwoPickTicket:		AddArena (true);	break;
					case Item.TicketType.CardPackTicket:	AddGachaPack (true, data.reward_id);	break;
					case Item.TicketType.Orb:				AddCardAllList (true);	break;
					// Ticket subtypes other than TwoPick and Orb are treated like card pack
					// tickets.
					default:								AddGachaPack (true, data.reward_id);	break;
				}
				break;
			case Item.Id.Sleeve:
				AddDeckList( true ); 
				break;
			case Item.Id.Card:
				AddDeckList( false ); 
				AddCardAllList( false ); 
				break;
			case Item.Id.Emblem:
				AddProfile( true );
				break;
			case Item.Id.Degree:
				AddProfile( true );
				break;
			case Item.Id.Rupy:
				AddArena (false);
				AddGacha (false); 
				AddSupply (false);  
				break;
			}
			// For tickets, the title and icon come from the item master through SetTicket; other
			// types use getTitle and a fixed thumbnail.
			bool isItem = data.reward_type == (int)Item.Id.Ticket;
			nguiObjs.textures[0].gameObject.SetActive( true );
			if( isItem ) {
				SetTicket( data.reward_id , data.reward_count , nguiObjs.textures[0] , nguiObjs.labels[0], resourceHandler );
			} else {
				nguiObjs.labels[0].text = getTitle( (Item.Id)data.reward_type , data.reward_id , data.reward_count, data.item_type );
				SetTexture( (Item.Id)data.reward_type , nguiObjs.textures[0] , resourceHandler );
			}

			initExpand (expandPart, expandButton, itemPart, nguiObjs);
			// The templates are hidden after their clones are made, so only the clones stay
			// visible in the button table.
			actionButton.gameObject.SetActive (false);
			actionButtonAlone.gameObject.SetActive (false);

			// For an unusable reward, the button table is hidden and the "not usable" label is
			// shown instead. Repositioning lays out the clones, which were all placed at the
			// template's position.
			nguiObjs.objs[OBJ_BUTTON_TABLE].SetActive( data.IsUsable );
			nguiObjs.objs[OBJ_BUTTON_TABLE].GetComponent<UITable>().Reposition();
			nguiObjs.labels[LABEL_NOT_USABLE].gameObject.SetActive( !data.IsUsable );
		};

		// The callback removes itself, so it runs only on the first reposition.
		UITable.OnReposition rep = () => {
			dia.SetScrollViewActive( true );
			table.onReposition = null;
		};
		table.onReposition = rep;	
		table.Reposition();
		dia.SetScrollViewActive( true );
	}

	/// <summary>
	/// Creates the default dialog: close-type, titled from system text, with a single OK button and
	/// its scroll view enabled.
	/// </summary>
	private static DialogBase createDialog() {
		Wizard.SystemText text = Wizard.Data.SystemText;
		DialogBase dia = UIManager.GetInstance().CreateDialogClose( false );
		dia.SetTitleLabel( text.Get ("Mail_0021"));
		dia.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
		dia.SetScrollViewActive( true );
		return dia;
	}

	/// <summary>
	/// Builds a one-column table with 5 units of vertical padding inside the dialog's scroll view;
	/// the content pivot depends on how many rewards there are.
	/// </summary>
	private static UITable createTable( DialogBase dia, int rewardNum ) {
		GameObject tableObj = new GameObject ("table");
		dia.ScrollView.contentPivot = (UIWidget.Pivot)( rewardNum < RECEIVE_ITEM_CENTER_IF_LESS ? UIWidget.Pivot.Center : UIWidget.Pivot.Top);
		dia.AttachToScrollView( tableObj.transform );
		UITable table = tableObj.AddComponent<UITable> ();
		table.columns = 1;
		table.padding = new Vector2 (0f, 5f);
		table.pivot = UIWidget.Pivot.Center;
		table.cellAlignment = UIWidget.Pivot.Center;
		return table;
	}

	/// <summary>
	/// Starts the row collapsed, with only its expand button visible. The item's original x is
	/// captured once so that every later slide-back returns it to the same place.
	/// </summary>
	private void initExpand( GameObject expandPart , UIButton expandButton, GameObject itemPart, NguiObjs obs) {

		expandPart.SetActive (false);
		expandButton.gameObject.SetActive (true);
		// Lets a drag that starts on the button scroll the list.
		expandButton.gameObject.AddComponent<UIDragScrollView> ();
		currentItem = null;
		float itemOriginalX = itemPart.transform.localPosition.x;
		expandButton.onClick.Add( new EventDelegate( () => {
			// A different row is already open, so it slides back and its expand button reappears.
			// The clicked row cannot be the open one, because its own button is hidden while it is
			// open.
			if( currentItem != null ) {
				// 開かれている
				iTween.MoveTo( currentItem , iTween.Hash( "x" , itemOriginalX , "time" , ITEM_MOVE_TIME , "islocal" , true , "easetype" , iTween.EaseType.easeOutQuad) );
				currentExpandButton.gameObject.SetActive(true);
				currentExpand.SetActive( false );
			}
			// 効果音
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_GIFT_ALL);

			// Slides this row right by 800 units from its original x while its expand part fades
			// in. The fade is delayed by the slide time so that it starts once the slide ends.
			iTween.MoveTo( itemPart , iTween.Hash( "x" , itemOriginalX + ITEM_MOVE_X , "time" , ITEM_MOVE_TIME , "islocal" , true , "easetype" , iTween.EaseType.easeInQuad ) );
			expandButton.gameObject.SetActive( false );
			expandPart.SetActive( true );
			obs.tweenAlpha.delay = ITEM_MOVE_TIME;
			obs.tweenAlpha.ResetToBeginning();
			obs.tweenAlpha.PlayForward();

			currentItem = itemPart;
			currentExpand = expandPart;
			currentExpandButton = expandButton;
		} ));
	}

	/// <summary>
	/// Clones a template button under the same parent with the same position and scale, sets its
	/// label, and on click plays a sound before running `action`.
	/// </summary>
	private static UIButton AddDialogItemButton(UIButton orig , string buttonText , System.Action action ) {
		UIButton newButton = Instantiate( orig ) as UIButton;
		newButton.GetComponentInChildren<UILabel>().text = buttonText;
		newButton.transform.parent = orig.transform.parent;
		newButton.transform.localPosition = orig.transform.localPosition;
		newButton.transform.localScale = orig.transform.localScale;
		newButton.onClick.Add( new EventDelegate( () => { 
			// 効果音
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
			action(); } ));
		return newButton;
	}

	public static string GetImageName( MailData mailData ) {
	
		return GetImageName( (Item.Id)mailData.reward_type , (Item.TicketType)mailData.item_type);
	}
	/// <summary>
	/// Returns the thumbnail asset name for a reward type. Any ticket other than TwoPick uses the
	/// card pack thumbnail, and an unlisted type returns an empty string.
	/// </summary>
	public static string GetImageName( Item.Id reward_type , Item.TicketType item_type = Item.TicketType.TwoPickTicket ) {	
		switch( reward_type ) {
		case Item.Id.CrystalFree:	return "thumbnail_crystal";
		case Item.Id.RedEther:		return "thumbnail_liquid";	
		case Item.Id.Ticket:		
				switch( item_type ) {
					case Item.TicketType.TwoPickTicket:		return "thumbnail_2pic_ticket";	
					case Item.TicketType.CardPackTicket:	return "thumbnail_cardpack_ticket";	
					default:								return "thumbnail_cardpack_ticket";	
				}
		case Item.Id.Sleeve:		return "thumbnail_card";	
		case Item.Id.Card:			return "thumbnail_card";	
		case Item.Id.Emblem:		return "thumbnail_emblem";	
		case Item.Id.Degree:		return "thumbnail_title";	
		case Item.Id.Rupy:			return "thumbnail_rupy";	
		case Item.Id.Skin:			return "thumbnail_leader";	
		default:					return string.Empty;		
		}

	}

	public static string getTitle( MailData mailData ) {
		return getTitle((Item.Id)mailData.reward_type, mailData.reward_id , mailData.reward_count , mailData.item_type);
	}

	/// <summary>
	/// The unit string is used as a format string, with the name as {0} and the count as {1}.
	/// </summary>
	public static string getTitle( Item.Id reward_type , int reward_id , int count , int item_type = -1 ) {
		string unit = getUnit (reward_type);
		string name = getRewardName (reward_type, reward_id , (Item.TicketType)item_type );
		return string.Format (unit, name, count);
	}

	public static string getRewardName(Item.Id reward_type , Item.TicketType item_type ) {
		return getRewardName(  reward_type , 0 , item_type );
	}

	/// <summary>
	/// Returns an empty name for unlisted types, for a card pack ticket missing from the item
	/// master, or for a skin with no character. A missing emblem or degree falls back to generic
	/// text, and a foil card gets a suffix.
	/// </summary>
	public static string getRewardName( Item.Id reward_type , int reward_id = 0 , Item.TicketType item_type = Item.TicketType.TwoPickTicket ) {
		Wizard.SystemText text = Wizard.Data.SystemText;
		string name = string.Empty;
		if( reward_type == Item.Id.Card ) {
			var param = Wizard.CardMaster.GetInstance().GetCardParameterFromId( reward_id );
			name = param.CardName;
			if( param.IsFoil ) {
				name += " " + text.Get ("Mail_0054");
			}
		} else if( reward_type == Item.Id.Sleeve ) {
			var list = Wizard.Data.Master.SleeveList;
			// The reward id is first mapped through GetAbleSleeveId, and the sleeve list is
			// searched by that id.
			int realSleeveID = DataMgr.GetAbleSleeveId (reward_id);
			var data = list.Find ( (s) => s.sleeve_id == realSleeveID );
			name = data.sleeve_name + " " + text.Get ("Mail_0055");
		} else if( reward_type == Item.Id.CrystalFree ) {
			name = text.Get ("Common_0201");
		} else if( reward_type == Item.Id.Emblem ) {
			var data = Data.Master.EmblemMgr.Get( reward_id );
			name = data != null ? data._name + " " + text.Get ("Mail_0057") : text.Get ("Mail_0036");
		} else if( reward_type == Item.Id.Ticket ) {
			switch( item_type ) {
			case Item.TicketType.TwoPickTicket :
				name = text.Get ("Mail_0037");
				break;
			case Item.TicketType.CardPackTicket :
				var item = Data.Master.ItemList.Find( (data) => data.detail_id == reward_id );
				if( item != null ) name = item.name;
				break;
			case Item.TicketType.Orb :
				name = text.Get ("Mail_0059");
				break;
			}
		} else if( reward_type == Item.Id.RedEther ) {
			name = text.Get ("Common_0205");
		} else if( reward_type == Item.Id.Rupy ) {
			name = text.Get ("Common_0115");
		} else if( reward_type == Item.Id.Degree ) {
			var data = Data.Master.DegreeMgr.Get( reward_id );
			name = data != null ? data._name + " " + text.Get ("Mail_0056") : text.Get ("Mail_0039");
		} else if( reward_type == Item.Id.Skin ) {
			var charParam = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId( reward_id );
			name = charParam != null ? charParam.chara_name + " " + text.Get ("Mail_0058") : string.Empty;
		}
		return name;
	}

	// 単位の取得
	public static string getUnit( Item.Id reward_type ) {
		Wizard.SystemText text = Wizard.Data.SystemText;
		// Card and Ticket share one format string, Rupy has its own, and every other type uses the
		// default.
		if( reward_type == Item.Id.Card ) {
			return text.Get ("Mail_0041");
		} else if( reward_type == Item.Id.Ticket ) {
			return text.Get ("Mail_0041");
		} else if( reward_type == Item.Id.Rupy ) {
			return text.Get ("Mail_0042");
		} else {
			return text.Get ("Mail_0040");
		}
	}

	// アイテム取得時に各数を更新
	public static  void updateAllMoney( List<ReceivedReward> list ) {
		// A null list is ignored, and each entry is applied through updateItem.
		if( list != null ) {
			foreach( ReceivedReward data in list ) {
				updateItem((Item.Id)data.reward_type, data.reward_id, data.reward_count, (Item.TicketType)data.item_type );
			}
		}
	}

	/// <summary>
	/// Adds received amounts to locally cached counts. CrystalFree and Rupy only refresh the MyPage
	/// display when it exists, and other types change nothing.
	/// </summary>
	public static void updateItem( Item.Id type , int id , int count, Item.TicketType ticket = Item.TicketType.TwoPickTicket ) {
		if( type == Item.Id.Card ) {
			int numHave;
			// TryGetValue leaves numHave at 0 for an unowned card. Receiving 2 of an unowned card
			// therefore flags it as new before the owned count is increased by 2.
			GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().TryGetValue(id, out numHave);
			GameMgr.GetIns().GetDataMgrIns().GetAllPrm(id).SetIsNew( numHave <= 0 );
			GameMgr.GetIns().GetDataMgrIns().IncreseUserOwnCardData(id, count);
		} else if( type == Wizard.Item.Id.Ticket ) {
			if( ticket == Wizard.Item.TicketType.TwoPickTicket ) {
				// Two-pick tickets are added to the first arena entry only.
				Data.ArenaActiveList.dataArray[0].ticketNum += count;
			} else if( ticket == Wizard.Item.TicketType.Orb ) {
				PlayerStaticData.UserOrbNum += count;
			} else if (ticket == Wizard.Item.TicketType.CardPackTicket) {
				// Pack ticket counts are keyed by the id's string form; for example, owning 3 and
				// receiving 2 stores 5.
				int current = PlayerStaticData.GetPackTicketNum(id.ToString());
				PlayerStaticData.UpdatePackTicketNum(id.ToString(), current + count);
		} 
		} else if( type == Item.Id.CrystalFree ) {
			MyPageUINew instance = MyPageUINew.GetInstance();
			if( instance != null ) {
				instance.UpdateCrystalCount();
			}
		} else if( type == Item.Id.Rupy ) {
			MyPageUINew instance = MyPageUINew.GetInstance();
			if( instance != null ) {
				instance.UpdateRupyCount();
			}
		}
	}
	public static void updateAllMoney( QuestMaster.QuestReward reward ) {
		// No ticket type is passed, so a ticket reward here counts as a TwoPick ticket.
		updateItem((Item.Id)reward.reward_type, reward.reward_id, reward.reward_number );
	}
	public static void SetTicket( int id , int count , UITexture tex , UILabel label,ResourceHandler resourceHandler) {
		// If the ticket is found in the item master, its thumbnail is queued on resourceHandler
		// and assigned once loaded, and the label uses the item's own unit format. Otherwise the
		// icon is hidden and the label cleared.
		var item = Data.Master.ItemList.Find( (s) => s.detail_id == id );
		if( item != null ) {
			string texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( item.thumbnail , Cute.ResourcesManager.AssetLoadPathType.Item );
			resourceHandler.Add( texturePath , () => {
				var path = Cute.Toolbox.ResourcesManager.GetAssetTypePath( item.thumbnail , Cute.ResourcesManager.AssetLoadPathType.Item, true );
			tex.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( path );   }	);

			string unit = item.unitFormat;
			label.text = string.Format( unit , item.name , count );
		} else {
			tex.gameObject.SetActive(false);
			label.text = string.Empty;
		}
	}
	public static void SetTexture( Item.Id type , UITexture tex,ResourceHandler resourceHandler ) {
		// With the default ticket type, a Ticket passed here resolves to the two-pick thumbnail.
		string texName = GetImageName( type );
		string texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( texName , Cute.ResourcesManager.AssetLoadPathType.Item );
		resourceHandler.Add( texturePath , () => {
			var path  = Cute.Toolbox.ResourcesManager.GetAssetTypePath( texName , Cute.ResourcesManager.AssetLoadPathType.Item, true );
		tex.mainTexture =  Cute.Toolbox.ResourcesManager.LoadObject<Texture>( path ); }	);
	}

	private bool IsMaintenance( UIManager.ViewScene scene ) {
		// Only four scenes map to a maintenance code; any other scene is never reported as under
		// maintenance.
		Wizard.NetworkDefine.MAINTENANCE_TYPE? type = null;
		if (scene == UIManager.ViewScene.Gacha) {
			type = Wizard.NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE;
		} else if (scene == UIManager.ViewScene.Profile) {
			type = Wizard.NetworkDefine.MAINTENANCE_TYPE.PROFILE_MAINTENANCE;
		} else if (scene == UIManager.ViewScene.CardAllList) {
			type = Wizard.NetworkDefine.MAINTENANCE_TYPE.CARD_MAINTENANCE;
		} else if (scene == UIManager.ViewScene.DeckList) {
			type = Wizard.NetworkDefine.MAINTENANCE_TYPE.DECK_MAINTENANCE;
		}

		if( type.HasValue ) return IsMaintenance( type.Value );
		return false;
	}

	private bool IsMaintenance(Wizard.NetworkDefine.MAINTENANCE_TYPE type ) {
		// Missing MyPage data or a missing code list counts as no maintenance.
		if( Wizard.Data.MyPage.data == null ) return false;
		if( Wizard.Data.MyPage.data.maintenance_code_list == null ) return false;
		List<Wizard.NetworkDefine.MAINTENANCE_TYPE> lastMaintenancList = Wizard.Data.MyPage.data.maintenance_code_list;
		return lastMaintenancList.Contains (type);
	}
}
