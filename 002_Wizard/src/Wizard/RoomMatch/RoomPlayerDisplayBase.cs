/*
 * Fills one player's slot in a battle room: name, friend state, emblem, degree, country flag and
 * rank icons, emote text, win count, ready label, and the kick, invite, friend-add and stage
 * buttons. A subclass must call InitializeBase first; it stores the owning RoomBase, wires every
 * button to a handler that forwards to that room, and records the original colours of the
 * invite-grey widgets. SetPlayerData then shows a player's text at once and starts a coroutine
 * that preloads the icon textures before assigning them. SetInviteDisplay and OnInviteFriendCancel
 * switch the slot in and out of a dimmed "invite pending" look by scaling and restoring those
 * recorded colours.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// Base for the player slots in a room; subclasses add their own behaviour through the virtual
	/// SetPlayerData, SetInvitingDisplay and SetExistEnemy.
	/// </summary>
	public class RoomPlayerDisplayBase : MonoBehaviour
	{
		/// <summary>
		/// Factor applied to the red, green and blue of each invite-grey widget while an invite is
		/// pending; for example, a colour of (0.9, 0.6, 0.3) becomes about (0.297, 0.198, 0.099).
		/// </summary>
		private const float GLAY_SCALE = 0.33f;


		// バトルルーム１つのテンプレート

		[SerializeField]
		private UILabel		_playerName;
		[SerializeField]
		private bool _isEnemy = false;
		[SerializeField]
		private UISprite	_friendMark;			// フレンドマーク
		[SerializeField]
		private UITexture	_emblem;
		[SerializeField]
		private UITexture	_degree;				// カテゴリ
		[SerializeField]
		private UITexture	_rank;					// ランク
		[SerializeField]
		private UITexture	_country;				// 国旗

		[SerializeField]
		private GameObject _aliveObject;				// 操作がなくなったらこのオブジェクトを表示させる予定
		[SerializeField]
		private UILabel _emoteMessage;
		[SerializeField]
		private UIButton _emoteButton;

		[SerializeField]
		private UIButton _enemyKickButton;			// 敵追放ボタン
		[SerializeField]
		private UIButton _friendInviteButton;
		[SerializeField]
		private UIButton _friendAddButton;			// フレンド申請ボタン
		[SerializeField]
		private UILabel _ownerOrGuestLabel;	//ヘッダーの「オーナー or ゲスト or 対戦相手」
		[SerializeField] private UILabel _winCount;
		[SerializeField] private UILabel _readyLabel;
		[SerializeField] private UIButton _friendInviteCancelButton;
		[SerializeField] private UIButton _stageButton;
		[SerializeField] private UIButton _stageButton2;
		[SerializeField] GameObject _inviteGreyRoot;
		/// <summary>
		/// Every UIWidget under _inviteGreyRoot, inactive ones included, collected once in
		/// InitializeBase; it stays null when no root is assigned, and the grey switch then does
		/// nothing.
		/// </summary>
		UIWidget[] _inviteGreyList;
		/// <summary>
		/// Index-aligned with _inviteGreyList, so each widget can be put back to its exact colour
		/// after dimming.
		/// </summary>
		private Color[] _inviteGreyOriginalColor;
		/// <summary>
		/// Set by InitializeBase; the button handlers and the texture loader dereference it, so
		/// they must not run before that call.
		/// </summary>
		protected RoomBase parent;

		// Attributes

		public bool IsEnemy { get { return _isEnemy; } }

		/// <summary>
		/// Write-only; false greys the kick button through UIManager and true restores it, and a
		/// slot without the button ignores the value.
		/// </summary>
		public bool KickButtonEnable
		{
			set
			{
				if( _enemyKickButton != null )
				{
					UIManager.SetObjectToGrey( _enemyKickButton.gameObject, !value );
				}
			}
		}

		public void HideKickButton()
		{
			if( _enemyKickButton != null )
			{
				_enemyKickButton.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Shows the kick button only when the local client owns the room; a guest's slots keep it
		/// hidden.
		/// </summary>
		public void RefreshKickButtonGameObjectActive()
		{
			if( _enemyKickButton == null )
				return;

			var roomKickActive = RoomBase.ConnectController.IsOwner;
			
			_enemyKickButton.gameObject.SetActive( roomKickActive );
		}

		/// <summary>
		/// For an enemy slot the name is replaced by VideoHostingUtil's hidden form, and the
		/// friend-add button is shown only when the player is not already a friend.
		/// </summary>
		public virtual void SetPlayerData( Player player )
		{
			_playerName.text = player.Name;
			if( _isEnemy == true )
			{
				_playerName.text = VideoHostingUtil.GetUserNameHidden( player.Name );
				
				_friendMark.gameObject.SetActive( player.IsFriend );
				
				if( _friendAddButton != null )
				{
					_friendAddButton.gameObject.SetActive( player.IsFriend == false );
				}
			}
			
			// The textures arrive after an asynchronous load, so this method returns and the
			// resets below run before any icon changes.
			StartCoroutine( SetPlayerDataWithLoad( player ) );

			// Clears any leftover invite look, so callers wanting that look must set it again
			// after this call.
			SetInviteListToGrey( false );
			if( _friendInviteCancelButton != null )
			{
				_friendInviteCancelButton.gameObject.SetActive(false);
			}
			
			RefreshKickButtonGameObjectActive();
		}

		IEnumerator SetPlayerDataWithLoad( Player player )
		{
			// Preload paths use zero-padded ids: emblem 42 becomes "000042", degree 7 becomes
			// "0007" and rank 3 becomes "03".
			string emblemPath = player.Emblem.ToString("000000");
			string degreePath = player.Degree.ToString("0000");
			string countryPath = player.Country;
			string rankPath = player.Rank.ToString( "00" );
			List<string> pathList = new List<string>()
			{
				Toolbox.ResourcesManager.GetAssetTypePath(emblemPath, Cute.ResourcesManager.AssetLoadPathType.Emblem_M, false),
				Toolbox.ResourcesManager.GetAssetTypePath(degreePath, Cute.ResourcesManager.AssetLoadPathType.Degree_S, false),
				Toolbox.ResourcesManager.GetAssetTypePath(countryPath, Cute.ResourcesManager.AssetLoadPathType.Country_S, false),
				Toolbox.ResourcesManager.GetAssetTypePath(rankPath, Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, false),
			};

			// 先にロードしないと毎フレーム毎にB=ファイルアクセスが起こる
			// エラーは無視する
			yield return UIManager.GetInstance().StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(pathList, null, true));

			string emblemFileName = Toolbox.ResourcesManager.GetAssetTypePath(player.Emblem.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true);
			string degreeFileName = Toolbox.ResourcesManager.GetAssetTypePath(player.Degree.ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_S, true);
			// なんかこれ01～始まりのファイル範囲間違えてて、eRankTypeのenum値からロードする・・・
			string rankFileName = Toolbox.ResourcesManager.GetAssetTypePath(player.Rank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true);

			// Records the preloaded paths in the room's resource list.
			parent.RoomResourcePathList.AddRange( pathList );

			_emblem.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(emblemFileName, true, false);
			_degree.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(degreeFileName, true, false);

			// An empty country code hides the flag instead of loading a texture.
			if (player.Country != string.Empty)
			{
				string countryFileName = Toolbox.ResourcesManager.GetAssetTypePath(player.Country, Cute.ResourcesManager.AssetLoadPathType.Country_S, true);
				_country.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(countryFileName, true, false);
			}
			else
			{
				_country.gameObject.SetActive(false);
			}

			// Rank is optional per slot, so the icon is set only when the slot has a rank texture.
			if (_rank != null)
			{
				_rank.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(rankFileName, true, false);
			}
		}

		/// <summary>
		/// The order matters: SetPlayerData clears the grey look and hides the cancel button, so
		/// both are turned on again only after it.
		/// </summary>
		public void SetInviteDisplay(Player player)
		{
			SetExistEnemy( true );
			SetPlayerData(player);
			SetReadyLabel(Data.SystemText.Get("RoomBattle_0062"));
			SetInviteListToGrey( true );

			if(_friendInviteCancelButton != null)
				_friendInviteCancelButton.gameObject.SetActive(true);

			KickButtonEnable = false;
		}

		/// <summary>
		/// SetExistEnemy(false) also hides the alive marker, and the original widget colours come
		/// back.
		/// </summary>
		public void OnInviteFriendCancel()
		{
			SetExistEnemy( false );
			SetInviteListToGrey( false );

			if( _friendInviteCancelButton != null )
				_friendInviteCancelButton.gameObject.SetActive( false );
		}

		/// <summary>
		/// The SetInvitingDisplay hook is called even when the slot has no grey widgets.
		/// </summary>
		private void SetInviteListToGrey( bool grey )
		{
			SetInvitingDisplay( grey );

			if(_inviteGreyList == null)
				return;

			if( grey )
			{
				for( int i = 0 ; i < _inviteGreyList.Length ; i++ )
				{
					Color c = _inviteGreyOriginalColor[i];
					Color g = new Color( c.r * GLAY_SCALE , c.g * GLAY_SCALE , c.b * GLAY_SCALE , 255 );
					_inviteGreyList[i].color = g;
				}
			}
			else
			{
				for( int i = 0 ; i < _inviteGreyList.Length ; i++ )
				{
					Color c =  _inviteGreyOriginalColor[i];
					_inviteGreyList[i].color = c;
				}
			}
		}

		/// <summary>
		/// Hook for subclasses; the base does nothing here.
		/// </summary>
		protected virtual void SetInvitingDisplay( bool inviting ){}

		/// <summary>
		/// The base reacts only to false, hiding the alive marker.
		/// </summary>
		public virtual void SetExistEnemy( bool exist )
		{
			if( exist == false )
			{
				SetAliveCheckDisp( false );
			}
		}

		/// <summary>
		/// These handlers only forward the press to the owning room.
		/// </summary>
		void OnPushEmoteButton()
		{
			parent.OnBtnShowComments( null );
		}

		void OnPushEnemyKickButton()
		{
			parent.KickButtonCallBack();
		}

		void OnPushFriendInviteButton()
		{
			parent.OnPushInviteFriend();
		}

		void OnPushInviteCancelButton()
		{
			parent.FriendInviteCancel();
		}

		void OnPushFriendAddButton()
		{
			parent.FriendApplyButtonCallBack();
		}

		/// <summary>
		/// Each call appends another handler to every button, so it should run once per slot.
		/// </summary>
		protected void InitializeBase( RoomBase room )
		{
			parent = room;

			if( _friendInviteCancelButton != null )
			{
				_friendInviteCancelButton.gameObject.SetActive( false );
				_friendInviteCancelButton.onClick.Add(new EventDelegate(()=>
				{
					OnPushInviteCancelButton();
				}));
			}
			
			if( _inviteGreyRoot != null )
			{
				// Passing true includes inactive children, so widgets hidden at this moment are
				// still dimmed later.
				_inviteGreyList = _inviteGreyRoot.transform.GetComponentsInChildren<UIWidget>( true );
				_inviteGreyOriginalColor = new Color[_inviteGreyList.Length];
				for( int i = 0 ; i < _inviteGreyList.Length ; i++ )
				{
					_inviteGreyOriginalColor[i] = _inviteGreyList[i].color;
				}
			}
			
			if( _enemyKickButton != null )
			{
				_enemyKickButton.onClick.Add(new EventDelegate(()=>
				{
					OnPushEnemyKickButton();
				}));
			}
			
			if( _emoteButton != null )
			{
				_emoteButton.onClick.Add(new EventDelegate(()=>
				{
					OnPushEmoteButton();
				}));
			}
			
			if( _friendInviteButton != null )
			{
				_friendInviteButton.onClick.Add(new EventDelegate(()=>
				{
					OnPushFriendInviteButton();
				}));
			}
			
			if( _friendAddButton != null )
			{
				_friendAddButton.onClick.Add(new EventDelegate(()=>
				{
					OnPushFriendAddButton();
				}));
			}
			
			if(_ownerOrGuestLabel != null)
			{
				// The enemy slot takes the opposite role: if the local client is the owner, the
				// enemy slot gets the second text, and if not, it gets the first.
				var owner = RoomBase.ConnectController.IsOwner;
				
				if( IsEnemy )
					owner = !owner;
				
				if(owner)
				{
					_ownerOrGuestLabel.text = Data.SystemText.Get("RoomBattle_0031");
				}
				else
				{
					_ownerOrGuestLabel.text = Data.SystemText.Get("RoomBattle_0032");
				}
			}
			
			if(_stageButton != null)
			{
				_stageButton.onClick.Add(new EventDelegate(()=>
				{
					OnClickStageSettingButton();
				}));
			}
			// Both stage buttons open the same stage selection.
			if(_stageButton2 != null)
			{
				_stageButton2.onClick.Add(new EventDelegate(()=>
				{
					OnClickStageSettingButton();
				}));
			}

			SetAliveCheckDisp( false );
		}

		/// <summary>
		/// はなれていった敵がいることを確認出来るアイテム
		/// </summary>
		public void SetAliveCheckDisp( bool disp )
		{
			if( _aliveObject == null )
				return;

			_aliveObject.SetActive( disp );
		}

		/// <summary>
		/// An id of -1 leaves the current message unchanged; any other id indexes RoomBase.COMMENT
		/// directly, so it must be within that table.
		/// </summary>
		public void ChangeComment( int id )
		{
			if( id != -1 )
			{
				_emoteMessage.text = RoomBase.COMMENT[id];
			}
		}

		public void ResetComment()
		{
			if( _emoteMessage != null )
				_emoteMessage.text = string.Empty;
		}


		/// <summary>
		/// The count is converted to a string and passed as the single argument of the text
		/// template.
		/// </summary>
		public void SetWinCount( int count )
		{
			if( _winCount != null )
				_winCount.text = Data.SystemText.Get( "RoomBattle_0024" , new string[]{string.Empty + count});
		}

		public void SetReadyLabel( string text )
		{
			if( _readyLabel != null )
				_readyLabel.text = text;
		}

		public void SetReadyLabelPosition( Vector3 pos )
		{
			if( _readyLabel != null )
				_readyLabel.transform.position = pos;
		}

		/// <summary>
		/// Only the first stage button is toggled; _stageButton2 keeps its current state.
		/// </summary>
		public void SetStageSettingButtonVisible( bool visible )
		{
			if( _stageButton != null )
			{
				_stageButton.gameObject.SetActive( visible );
			}
		}

		void OnClickStageSettingButton()
		{
			parent.OnBtnStageSelect( null );
		}
	}
}
