/*
 * Fills and animates the pre-battle menu, which has a player side (P) and an opponent side (E).
 * DisplayBattleMenu first calls InitializeBattleMenu. That method fills each side with a name,
 * points, emblem, degree, rank and country textures, class info and character art. It then records
 * each panel's laid-out local position in defPosDict and moves the panel off that spot, and
 * DisplayBattleMenu tweens it back. In a watch battle the self data comes from network user info
 * instead of the local user. In a network battle the opponent data comes from network user info;
 * otherwise it comes from the local enemy character data. Character art loads at once if its
 * bundle is loaded, and otherwise through a coroutine that sets the texture later.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard;
using Cute;
using Wizard.Battle.UI;
using Wizard.RoomMatch;
using ResourcesManager = Cute.ResourcesManager;
using AssetLoadPathType = Cute.ResourcesManager.AssetLoadPathType;

public class BattleMenuMgr : MonoBehaviour {


    /// <summary>
    /// Emblem id shown for the opponent in battles that are not network battles.
    /// </summary>
    public const int DEFAULT_EMBLEM_ID = 100000000;

   
    [SerializeField]
    private GameObject UserPanel;
    [SerializeField]
    private NguiObjs UserPanelP;
    [SerializeField]
    private NguiObjs UserPanelE;
    [SerializeField]
    private GameObject CharPanelP;
    [SerializeField]
    private GameObject CharPanelE;
    [SerializeField]
    private UITexture CharTextureP;
    [SerializeField]
    private UITexture CharTextureE;
    [SerializeField]
    private GameObject _roomIDRoot;
    [SerializeField]
    private UILabel _roomIDLabel;
    [SerializeField]
    private GameObject _winnerRewardRoot;
    [SerializeField]
    private UISprite _winnerRewardBox;
    [SerializeField]
    private UILabel _winnerRewardNameLabel;
    [SerializeField]
    private GameObject _vsRoot;
    [SerializeField]
    private GameObject _ratingRoot;


    /// <summary>
    /// Keys are "UserPanel", "CharPanelP" and "CharPanelE", written by InitializeBattleMenu;
    /// reading a key before it is written throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();

    /// <summary>
    /// The order matters: InitializeBattleMenu must record positions and offset the panels before
    /// these tweens read defPosDict.
    /// </summary>
    public void DisplayBattleMenu()
    {
        InitializeBattleMenu();

        // Tweens in local space back to the position captured before the offset, over 0.3 s, the
        // same duration as the fade below.
        iTween.MoveTo(UserPanel, iTween.Hash("position", defPosDict["UserPanel"], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        iTween.MoveTo(CharPanelP, iTween.Hash("position", defPosDict["CharPanelP"], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(CharPanelE, iTween.Hash("position", defPosDict["CharPanelE"], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        // Alpha is snapped to 0 and then faded to 1 over 0.3 s, so the fade always starts from
        // fully transparent.
        TweenAlpha.Begin(UserPanel, 0f, 0f);
        TweenAlpha.Begin(UserPanel, 0.3f, 1f);

    }


    private void InitializeBattleMenu()
    {

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
		NetworkUserInfoData userID = GameMgr.GetIns().GetNetworkUserInfoData();
        
		// In a watch battle the "self" side is the watched player, so the local user's name is
		// replaced.
		string name = PlayerStaticData.UserName.ToString();
		if(GameMgr.GetIns().IsWatchBattle)
		{
			name = userID.GetSelfName();
		}
		UserPanelP.labels[0].text = name;


        if (GameMgr.GetIns().IsNetworkBattle)
        {
            // The opponent's network name goes through VideoHostingUtil.GetUserNameHidden before
            // it is shown.
            UserPanelE.labels[0].text = VideoHostingUtil.GetUserNameHidden(userID.GetOpponentName().ToString());
        }
        else
        {
            UserPanelE.labels[0].text = dataMgr.GetEnemyCharaData().chara_name;
        }


        // Label index 1 holds points and appears only in rank battles; other battle types hide it
        // on both sides.
        if (dataMgr.m_BattleType == DataMgr.BattleType.RANKBATTLE)
        {
            // Master-rank players show master points instead of battle points.
            if (PlayerStaticData.IsMasterRank())
            {
                UserPanelP.labels[1].text = PlayerStaticData.UserMasterPoint.ToString();
            }
            else
            {
                int battlePoint = PlayerStaticData.UserBattlePoint;
				if(GameMgr.GetIns().IsWatchBattle)
				{
					battlePoint = userID.GetSelfBattlePoint();
				}
                UserPanelP.labels[1].text = battlePoint.ToString();
            }
            if (userID.GetOpponentIsMasterRank())
            {
                UserPanelE.labels[1].text = userID.GetOpponentMasterPoint().ToString();
            }
            else
            {
                UserPanelE.labels[1].text = userID.GetOpponentBattlePoint().ToString();
            }
        }
        else
        {
            UserPanelP.labels[1].gameObject.SetActive(false);
            UserPanelE.labels[1].gameObject.SetActive(false);
        }


        // Texture slots are used as 0 emblem, 1 degree, 2 rank icon and 3 country flag on both
        // sides.
        if(GameMgr.GetIns().IsWatchBattle)
        {
			UserPanelP.textures[0].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(userID.GetSelfEmblemId().ToString(), AssetLoadPathType.Emblem_M, true), true);
		}
		else
		{
			PlayerStaticData.AttachUserEmblemTexture(UserPanelP.textures[0], PlayerStaticData.EmblemTexSize.M);
		}
        
		if (GameMgr.GetIns().IsNetworkBattle)
        {
			UserPanelE.textures[0].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(userID.GetOpponentEmblemId().ToString(), AssetLoadPathType.Emblem_M, true), true);
		}
		else
		{
            string tmpSrcPath;

            // A non-network opponent has no emblem of its own, so the fixed DEFAULT_EMBLEM_ID
            // emblem is used.
            tmpSrcPath = ResourcesManager.GetAssetTypePath(DEFAULT_EMBLEM_ID.ToString(), AssetLoadPathType.Emblem_M, false);
            if (ResourcesManager.IsLoadedAssetBundle(tmpSrcPath))
            {
                UserPanelE.textures[0].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(DEFAULT_EMBLEM_ID.ToString(), AssetLoadPathType.Emblem_M, true), true);
            }
            else
            {
                UserPanelE.textures[0].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(DEFAULT_EMBLEM_ID.ToString(), AssetLoadPathType.Emblem_M, true), true);
            }
        }

        if(GameMgr.GetIns().IsWatchBattle)
        {
			UserPanelP.textures[1].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(userID.GetSelfDegreeId().ToString(), AssetLoadPathType.Degree_S, true), true) as Texture;
		}
		else
		{
			PlayerStaticData.AttachUserDegreeTexture(UserPanelP.textures[1], PlayerStaticData.DegreeTexSize.S);
		}
        

		// The opponent's degree is the network opponent's degree, or the practice difficulty
		// degree otherwise.
		string enemyDegreeId = GameMgr.GetIns().IsNetworkBattle ? userID.GetOpponentDegreeId().ToString() : dataMgr.PracticeDifficultyDegreeId.ToString();

        // Quest battles leave slot 1's texture as it is, but the slot is still activated below.
        if (dataMgr.m_BattleType != DataMgr.BattleType.QUEST)
        {
            UserPanelE.textures[1].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(enemyDegreeId, AssetLoadPathType.Degree_S, true), true) as Texture;
        }
        UserPanelE.textures[1].gameObject.SetActive(true);


        // Rank icons appear only outside practice and quest battles.
        if (dataMgr.m_BattleType != DataMgr.BattleType.PRACTICE && dataMgr.m_BattleType != DataMgr.BattleType.QUEST)
        {
            // Uses the network rank when watching or when the slot has no texture yet; "00" pads
            // the rank, so rank 5 loads "05".
            if (GameMgr.GetIns().IsWatchBattle || UserPanelP.textures[2].mainTexture == null)
            {
                UserPanelP.textures[2].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(userID.GetSelfRank().ToString("00"), AssetLoadPathType.RankIcon_S, true), true) as Texture;
            }
            else
            {
                PlayerStaticData.AttachUserRankTexture(UserPanelP.textures[2], PlayerStaticData.RankTexSize.S);
            }

            UserPanelE.textures[2].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(userID.GetOpponentRank().ToString("00"), AssetLoadPathType.RankIcon_S, true), true) as Texture;
        }
		else
		{
			UserPanelP.textures[2].gameObject.SetActive(false);
			UserPanelE.textures[2].gameObject.SetActive(false);
		}


        //国旗の読み込み
        if (GameMgr.GetIns().IsWatchBattle)
        {
            UserPanelP.textures[3].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(userID.GetSelfCountryCode().ToString(), AssetLoadPathType.Country_M, true), true) as Texture;
        }
        else
        {
            PlayerStaticData.AttachUserCountryTexture(UserPanelP.textures[3], PlayerStaticData.CountryTexSize.M);
        }


        if (GameMgr.GetIns().IsNetworkBattle)
        {
            UserPanelE.textures[3].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(userID.GetOpponentCountryCode().ToString(), AssetLoadPathType.Country_M, true), true) as Texture;
        }
        else
        {
            UserPanelE.textures[3].gameObject.SetActive(false);
        }


        UserPanelP.objs[0].GetComponent<ClassInfoParts>().InitByCharaPrm(dataMgr.GetPlayerCharaData());
        UserPanelE.objs[0].GetComponent<ClassInfoParts>().InitByCharaPrm(dataMgr.GetEnemyCharaData());



        // The paths built with false are used only to check whether the bundle is loaded; the
        // actual loads rebuild them with true. Skin id 3 formats as "03".
        string PlayerClassAssetName = ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerSkinId().ToString("00"), AssetLoadPathType.ClassCharaBase, false);
        string EnemyClassAssetName = ResourcesManager.GetAssetTypePath(dataMgr.GetEnemySkinId().ToString("00"), AssetLoadPathType.ClassCharaBase, false);


        if (ResourcesManager.IsLoadedAssetBundle(PlayerClassAssetName))
        {
            CharTextureP.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerSkinId().ToString("00"), AssetLoadPathType.ClassCharaBase, true), true);
        }
        else
        {
            // On the async path the bundle path is added to BattleListAssetPathList and the
            // texture is set in the callback, so the art can appear after the slide-in starts. The
            // coroutine runs on this MonoBehaviour.
            StartCoroutine(ResourcesManager.LoadAssetAsync(PlayerClassAssetName,() => {
                ResourcesManager.BattleListAssetPathList.Add(PlayerClassAssetName);


                CharTextureP.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerSkinId().ToString("00"), AssetLoadPathType.ClassCharaBase, true), true);
            }));
        }



        if (ResourcesManager.IsLoadedAssetBundle(EnemyClassAssetName))
        {
            CharTextureE.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(dataMgr.GetEnemySkinId().ToString("00"), AssetLoadPathType.ClassCharaBase, true), true);
        }
        else
        {
            StartCoroutine(ResourcesManager.LoadAssetAsync(EnemyClassAssetName, () => {
                ResourcesManager.BattleListAssetPathList.Add(EnemyClassAssetName);


                CharTextureE.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(dataMgr.GetEnemySkinId().ToString("00"), AssetLoadPathType.ClassCharaBase, true), true);
            }));
        }


		//公式アイコンの設定
		bool isPlayer = GameMgr.GetIns().IsWatchBattle ? userID.GetSelfIsOfficialUser() : PlayerStaticData.IsOfficialUser;
		// Only a network opponent can show the official-user icon.
		bool isEnemy = GameMgr.GetIns().IsNetworkBattle ? userID.GetOpponentIsOfficialUser() : false;

		UserPanelP.gameObject.GetComponent<Wizard.BattleMenuUserPanel>().SetActiveOfficialUserIconSprite(isPlayer);
		UserPanelE.gameObject.GetComponent<Wizard.BattleMenuUserPanel>().SetActiveOfficialUserIconSprite(isEnemy);


        // Positions are captured from the current layout on every call, before the offsets below.
        defPosDict["UserPanel"] = UserPanel.transform.localPosition;

        defPosDict["CharPanelP"] = CharPanelP.transform.localPosition;
        defPosDict["CharPanelE"] = CharPanelE.transform.localPosition;


        // Offsets are 50 down for the user panel and 300 out to each side for the characters; for
        // example, CharPanelP at x=0 starts at x=-300.
        UserPanel.transform.localPosition = defPosDict["UserPanel"] + (Vector3.down*50);

        CharPanelP.transform.localPosition = defPosDict["CharPanelP"] + (Vector3.left*300);
        CharPanelE.transform.localPosition = defPosDict["CharPanelE"] + (Vector3.right * 300);
        // Hides the panel before DisplayBattleMenu fades it in.
        TweenAlpha.Begin(UserPanel, 0f, 0f);


        // A uvRect with x=1 and width=-1 mirrors the opponent art horizontally when the reverse
        // value is 0.
        if(dataMgr.GetEnemyBattleSkillReverse() == 0)
        {
            CharTextureE.uvRect = new Rect(1f, 0f, -1f, 1f);
        }

        _SetupRoomIDObj();
        SetupRankWinnerReward();

        //韓国版限定の表示
        if(CustomPreference.GetLanguage() == Global.LANG_TYPE.Kor.ToString()){
            _ratingRoot.SetActive(true);
        }else{
            _ratingRoot.SetActive(false);
        }
    }



    /// <summary>
    /// ルームマッチ用IDの表示を行う
    /// </summary>
    private void _SetupRoomIDObj() {
        // A room battle is detected by a live connect controller.
        bool isRoomBattle = (RoomBase.ConnectController != null);

        // リプレイ時は表示なし
        if (GameMgr.GetIns().IsReplayBattle) {
            _roomIDRoot.SetActive(false);
            return;
        }

        _roomIDRoot.SetActive(isRoomBattle);
        if (isRoomBattle) { 
            // "00000" pads to five digits, so 42 shows as "00042".
            _roomIDLabel.text = RoomBase.ConnectController.DisplayRoomID.ToString("00000");	
		} else if (Data.BattleRecoveryInfo != null && GameMgr.GetIns().GetDataMgrIns().IsRoomBattleType()) { 	//ルームバトルの時はIDを表示するようにしてみる
            _roomIDRoot.SetActive(true);
            _roomIDLabel.text = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID).ToString("00000");
        }
    }

    /// <summary>
    /// ランク戦勝利報酬の表示を行う
    /// </summary>
    private void SetupRankWinnerReward() {
        var rankWinnerReward = GameMgr.GetIns()._rankWinnerReward;

        // A reward replaces the VS graphic; without one, _vsRoot is left unchanged.
        if( rankWinnerReward != null ){
            UIManager.GetInstance().AttachAtlas( _winnerRewardRoot, true );
            _winnerRewardNameLabel.text = rankWinnerReward.RewardString;
            _winnerRewardBox.spriteName = rankWinnerReward.GetBoxSpriteName();
            // The box's position comes from the reward, so it can differ by box sprite.
            _winnerRewardBox.transform.localPosition = rankWinnerReward.GetBattleMenuBoxPosition();
            _winnerRewardRoot.SetActive(true);

            _vsRoot.SetActive(false);
        }
        else {
            _winnerRewardRoot.SetActive(false);
        }
    }

}
