/*
 * Represents one reward slot of the area info panel, serialized as plain data on AreaSelInfo and
 * driven by it. A slot shows either a borrowed card object, reparented under its root and tilted,
 * or a sprite or texture for other item types. It also shows a count label and an optional
 * acquired label and mask. Card objects are not owned here: SetupCard and Setup detach any
 * previous card, and UnLinkRef detaches it before AreaSelInfo destroys the card list. Init must
 * run once so the acquired label has its text.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard;
using Cute;

[System.Serializable]
public class ClearPresentObj
{
	#region Constant
	/// <summary>
	/// Pose for sprite and item-texture images.
	/// </summary>
	private static readonly Vector3 CLEARPRESENT_DEFAULT_POS   = Vector3.zero;
	private static readonly Vector3 CLEARPRESENT_DEFAULT_SCALE = Vector3.one;
	private static readonly Quaternion CLEARPRESENT_DEFAULT_ROT = Quaternion.identity;
	
	/// <summary>
	/// Pose shared by cards and sleeve textures: a small offset, 60% scale and a -20 degree tilt
	/// about Z.
	/// </summary>
	private static readonly Vector3 CLEARPRESENT_CARD_POS   = new Vector3(8, 32.8f, 0);
	private static readonly Vector3 CLEARPRESENT_CARD_SCALE = new Vector3(0.6f, 0.6f, 1);
	private static readonly Quaternion CLEARPRESENT_CARD_ROT = Quaternion.Euler(0,0, -20.0f);
	private const int      CLEARPRESENT_DEFAULT_WIDTH = 80;
	private const int      CLEARPRESENT_DEFAULT_HEIGHT = 80;
	
	private const int      CLEARPRESENT_CARD_WIDTH = 170;
	private const int      CLEARPRESENT_CARD_HEIGHT = 230;
	/// <summary>
	/// Depths relative to the card frame: the mask sits one below the frame and the card art two
	/// below. For example, a frame at depth 60 gives a mask at 59 and art at 58.
	/// </summary>
	private const int		  MASK_DEPTHOFFSET_FROM_FRAME = -1;
	private const int		  CARD_DEPTHOFFSET_FROM_FRAME = -2;
	#endregion

	#region Var References
	[SerializeField] private GameObject ClearPresentRoot;
	[SerializeField] private UISprite	 ClearPresentImageSprite;
	[SerializeField] private UITexture ClearPresentImageTexture;
	[SerializeField] private UILabel    ClearPresentNum;
	[SerializeField] private UILabel    ClearPresentAcquired;
	[SerializeField] private UISprite	 ClearPresentAcquiredMask;
	#endregion
	#region Other Vars
	/// <summary>
	/// Borrowed card object currently shown, or null.
	/// </summary>
	private GameObject ClearPresentCard;
	#endregion

	#region Method - Init
	public void Init()
	{
		ClearPresentAcquired.text = Data.SystemText.Get("Story_0027");
	}
	#endregion

	#region Method - SetUp
	public void SetupCard(List<UIBase_CardManager.CardObjData> cardobjlist,int id, int num, bool isacquired)
	{
		// Card mode hides the item sprite and detaches any card shown before.
		ClearPresentImageSprite.gameObject.SetActive(false);
		if(null != ClearPresentCard)
		{
			ClearPresentCard.SetActive(false);
			ClearPresentCard.transform.parent = null;
			ClearPresentCard = null;
		}
		ClearPresentCard = null;
		// Takes the first entry whose ids equals the requested card id; when none matches, the
		// method returns and the count and acquired widgets keep their previous state.
		for(int cardObjIndex = 0 ; cardObjIndex < cardobjlist.Count ; cardObjIndex++)
		{
			if(cardobjlist[cardObjIndex] == null)
			{
				continue;
			}
			if( id != cardobjlist[cardObjIndex].ids )
			{
				continue;
			}
			ClearPresentCard = cardobjlist[cardObjIndex].CardObj;
			break;

		}
		if(null == ClearPresentCard)
		{
			return;
		}
		ClearPresentCard.transform.parent = ClearPresentRoot.transform;
		ClearPresentCard.transform.localPosition  = CLEARPRESENT_CARD_POS;
		ClearPresentCard.transform.localScale     = CLEARPRESENT_CARD_SCALE;
		// Sets world rotation, not local, so the -20 degree tilt holds regardless of the parent's
		// rotation.
		ClearPresentCard.transform.rotation = CLEARPRESENT_CARD_ROT;
		ClearPresentCard.SetActive(true);
		ClearPresentNum.text = Data.SystemText.Get("Common_0040", new string[] { num.ToString() } );

		ClearPresentAcquired.gameObject.SetActive(isacquired);
		ClearPresentAcquiredMask.gameObject.SetActive(isacquired);
		if(isacquired)
		{
			// The overlay is fitted only when the card root has a UITexture; the mask takes its
			// size and the card's pose.
			UITexture cardTexture = ClearPresentCard.GetComponent<UITexture>();
			if(null != cardTexture)
			{
				ClearPresentAcquired.transform.localPosition =  CLEARPRESENT_CARD_POS;
				ClearPresentAcquiredMask.width = cardTexture.width;
				ClearPresentAcquiredMask.height = cardTexture.height;
				ClearPresentAcquiredMask.transform.localPosition =  CLEARPRESENT_CARD_POS;
				ClearPresentAcquiredMask.transform.localScale = CLEARPRESENT_CARD_SCALE;
				ClearPresentAcquiredMask.transform.rotation = CLEARPRESENT_CARD_ROT;
				CardListTemplate clt = ClearPresentCard.GetComponent<CardListTemplate>();
				ClearPresentAcquiredMask.depth = clt._frameTexture.depth + MASK_DEPTHOFFSET_FROM_FRAME;
				clt._cardTexture.depth = clt._frameTexture.depth + CARD_DEPTHOFFSET_FROM_FRAME;
				// Greys the card and enables its collider, which AreaSelInfo added during the
				// load.
				UIManager.SetObjectToGrey(ClearPresentCard, isacquired);

				BoxCollider boxCollider = ClearPresentCard.GetComponent<BoxCollider>();
				boxCollider.enabled = true;
			}

		}
	}

	/// <summary>
	/// Shows a non-card reward: sprite types take their name from AreaSelInfo, while sleeves and
	/// tickets load a texture synchronously. Any other type returns before touching the widgets.
	/// </summary>
	public void Setup(Item.Id itemID,int subID,int num,bool isacquired)
	{
		Texture itemTexture = null;
		string itemSprite = string.Empty;

		switch(itemID)
		{		
		case Item.Id.RedEther: //精晶
		case Item.Id.CrystalFree://石の欠片
		case Item.Id.Emblem:
		case Item.Id.Rupy:
			itemSprite = AreaSelInfo.GetPresentItemSpriteName((int)itemID);
			itemTexture = null;
			break;

		case Item.Id.Sleeve:
			itemSprite = string.Empty;
			string path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
				subID.ToString(),
				Cute.ResourcesManager.AssetLoadPathType.SleeveTexture,true);
			itemTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(
				path, true, false);
			break;

		case Item.Id.Ticket:
			itemSprite = string.Empty;
			Item item = Data.Master.ItemList.Find(
				( Item data) => 
				{ 
					return data.detail_id == subID; 
				} 
			);
			// A ticket missing from the item master returns early and leaves the slot's previous
			// image.
			if(item == null)
			{
				return;
			}
			string ticketPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.thumbnail,
			                                                             Cute.ResourcesManager.AssetLoadPathType.Item,true);
			itemTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(ticketPath, true, false );
			break;
		default:
			return;
		}
		// Each type supplies either a sprite name or a texture, and only the supplied one is
		// enabled.
		bool isSpriteVisible = (false == string.IsNullOrEmpty(itemSprite));
		bool isTextureVisible = null != itemTexture;
		ClearPresentImageSprite.enabled = isSpriteVisible;
		ClearPresentImageSprite.spriteName = itemSprite;

		ClearPresentImageTexture.enabled = isTextureVisible;
		ClearPresentImageTexture.mainTexture = itemTexture;
		// Undoes the sprite hiding done by SetupCard.
		ClearPresentImageSprite.gameObject.SetActive(true);

		// Detaches a card left from an earlier SetupCard so it no longer shows in this slot.
		if(null != ClearPresentCard)
		{
			ClearPresentCard.SetActive(false);
			ClearPresentCard.transform.parent = null;
			ClearPresentCard = null;
		}
		int nWidth = CLEARPRESENT_DEFAULT_WIDTH;
		int nHeight = CLEARPRESENT_DEFAULT_HEIGHT;
		
		Vector3 vPos = CLEARPRESENT_DEFAULT_POS;
		Quaternion quatRot  = CLEARPRESENT_DEFAULT_ROT;
		Vector3 vScale = CLEARPRESENT_DEFAULT_SCALE;
		
		// Sleeves take the card pose at 170 by 230; other items use 80 by 80 at the origin.
		if( itemID == Item.Id.Sleeve )
		{
			nWidth   = CLEARPRESENT_CARD_WIDTH;
			nHeight  = CLEARPRESENT_CARD_HEIGHT;
			vPos     = CLEARPRESENT_CARD_POS;
			quatRot = CLEARPRESENT_CARD_ROT;
			vScale   = CLEARPRESENT_CARD_SCALE;
		}
		ClearPresentImageTexture.width = nWidth;
		ClearPresentImageTexture.height = nHeight;
		ClearPresentImageTexture.transform.localPosition = vPos;
		ClearPresentImageTexture.transform.localRotation = quatRot;
		ClearPresentImageTexture.transform.localScale    = vScale;
		
		ClearPresentNum.text = Data.SystemText.Get("Common_0040", new string[] { num.ToString() } );
		
		// The acquired overlay copies the image size and pose chosen above.
		ClearPresentAcquired.gameObject.SetActive(isacquired);
		ClearPresentAcquiredMask.gameObject.SetActive(isacquired);
		if(isacquired)
		{
			ClearPresentAcquired.transform.localPosition = vPos;
			ClearPresentAcquiredMask.width = nWidth;
			ClearPresentAcquiredMask.height = nHeight;
			ClearPresentAcquiredMask.transform.localPosition = vPos;
			ClearPresentAcquiredMask.transform.rotation = quatRot;
			ClearPresentAcquiredMask.transform.localScale    = vScale;
		}
	}

	#endregion

	#region Accessor
	public void SetVisible(bool visible)
	{
		// Compares with activeInHierarchy, so SetActive(true) is called whenever a parent keeps
		// the root inactive.
		if(null!= ClearPresentRoot && ClearPresentRoot.activeInHierarchy != visible )
		{
			ClearPresentRoot.SetActive(visible);
		}
	}

	public void UnLinkRef()
	{
		// Detaches without deactivating; AreaSelInfo destroys the card afterwards.
		if(null != ClearPresentCard)
		{
			ClearPresentCard.transform.parent = null;
			ClearPresentCard = null;
		}
		ClearPresentImageTexture.mainTexture = null;
	}
	#endregion
}
