/*
 * Runs the matchmaking screen for free, rank and two-pick battles. onOpen picks a Matching object
 * by battle type, fills the class, level and rank panels, and loads three textures as one asset
 * group. Only after that load finishes and the scene reports ready does StartMatching hand the
 * class and deck to the matching object. Each frame, onMove asks that object whether match data is
 * ready, then switches the cancel button and match label and drives a battle loading overlay.
 * onClose releases the same m_LoadList paths that onOpen queued.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;
using Wizard.Battle.Common.Result;

public class RankMatchUI : UIBase
{

	[SerializeField]
	private UIButton					CancelButton;					//!< キャンセルボタン
	[SerializeField]
	private UILabel						MatchLabel;						//!< マッチング表示ラベル
	[SerializeField]
	private UITexture					CharacterTex;					//!< キャラクターテクスチャ
	[SerializeField]
	private Wizard.ClassInfoParts     _classInfoParts;
	[SerializeField]
	private UITexture					RankIconTex;					//!< ランクアイコン
	[SerializeField]
	private UILabel						LevelLabel;						//!< 現在レベル
	[SerializeField]
	private UILabel						NextExpLabel;					//!< 次の経験値
	[SerializeField]
	private UIProgressBar				ExpGage;						//!< 経験値ゲージ
	[SerializeField]
	private UILabel						TitleLabel;						//!< タイトルラベル
	
	private Matching					m_Matching;


	//--------------------------------------------------
	// ランク関係表示切り替え
	[SerializeField]
	private RankMatchUI_RankGage		rankGageObj;
	[SerializeField]
	private RankMatchUI_RankUp			rankUpObj;
	[SerializeField]
	private UILabel						rankUpInfo;						///< N戦中メジャー勝利M表示("N戦M勝" の場合は、"NM" に値をいれる．


	//--------------------------------------------------

	[SerializeField]
	private UITexture					_arcaneBG;						//!< 背景テクスチャ
	
	[SerializeField]
	private UILabel[]					Labels;
	
	private LoadingInScene 				m_loading;
	private List<string> 				m_LoadList = new List<string>();



	/// <summary>
	/// One-time setup that fills the static labels and hides the footer menu.
	/// </summary>
	public override void onFirstStart()
	{
		base.onFirstStart();
		
		Wizard.SystemText sysText = Wizard.Data.SystemText;
		string[] sgs = new string[] { "Common_0005", "Battle_0205" };
		// Only as many labels as both arrays hold are filled. With three Labels, the third keeps
		// its prefab text.
		for (int i = 0; i < Mathf.Min(Labels.Length, sgs.Length); ++i)
		{
			Labels[i].text = sysText.Get(sgs[i]);
		}
		
		UIManager.GetInstance().ShowFooterMenu(false);
		
	}
	
	
	//-------------------------------------------------------
	public override void onMove()
	{
		base.onMove();
		
		// Polled every frame. Nothing changes until onOpen has assigned a matching object.
		if(m_Matching != null)
		{
			bool isMatchingDataReady = m_Matching.getMatchingDataReady();
			
			if(m_Matching.isCancelButtonDisp)
			{
				// The matching object decides whether a cancel button exists at all. When one is
				// shown, it disappears once data is ready, so a match that has been found can't be
				// cancelled.
				CancelButton.gameObject.SetActive(!isMatchingDataReady);
			}


			MatchLabel.gameObject.SetActive(isMatchingDataReady);
			
			if(isMatchingDataReady)
			{
				// The overlay is created on the first ready frame and reused after that, so it is
				// never stacked.
				if(!m_loading)
				{
					m_loading = UIManager.GetInstance().createInSceneLoadingBattle(false);
				}
				
				if(m_loading.ProgressObj)
				{
					// At full progress, the comment switches and the percentage label is hidden.
					// Below 1.0, the other text and the percentage show.
					if(m_loading.ProgressObj.CurrentProgress >= 1.0f)
					{
						m_loading.ProgressObj.setLoadingComment(Wizard.Data.SystemText.Get("Battle_0408"));
						m_loading.ProgressObj.setParLabelActive(false);
					}
					else
					{
						m_loading.ProgressObj.setLoadingComment(Wizard.Data.SystemText.Get("System_0001"));
						m_loading.ProgressObj.setParLabelActive(true);
					}
				}
			}
		}
	}
	
	
		//-------------------------------------------------------
	protected override void onOpen()
	{

		// ランクマッチ情報系
		RankInfo rankInfo = Wizard.Data.Load.data.rank_info_list[Wizard.PlayerStaticData.UserRank - 1];
		// rank_info_list is indexed by UserRank - 1, so rank 1 reads entry 0. The text gets the
		// rank's match count and required wins.
		rankUpInfo.text = Wizard.Data.SystemText.Get("Battle_0415", new string[] { rankInfo.match_count + "", rankInfo.necessary_win + "" });
		// ランクマッチ情報系
		//------------

		CancelButton.gameObject.SetActive(true);
		MatchLabel.gameObject.SetActive(false);
		
		// Read once at open and captured by the ready callback, so later changes to the selection
		// do not reach StartMatching.
		int nowClassId = GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId();
		int seldeckId = GameMgr.GetIns().GetDataMgrIns().GetSelectDeckId();
		bool defDeck = GameMgr.GetIns().GetDataMgrIns().GetSelectDefDeck();
		
		switch(GameMgr.GetIns().GetDataMgrIns().m_BattleType)
		{
			//-------------------------------------------
			// フリーマッチ
		case DataMgr.BattleType.FREEBATTLE:
			m_Matching = new Matching_Free(UIManager.GetInstance());
			break;
			
			//-------------------------------------------
			// ランクマッチ
		case DataMgr.BattleType.RANKBATTLE:
			m_Matching = new Matching_RankMatch(UIManager.GetInstance());
			break;
			
			//-------------------------------------------
			// 練習
		case DataMgr.BattleType.PRACTICE:
			break;			
			
			//-------------------------------------------
			// 2pick
		case DataMgr.BattleType.TWO_PICK:
			m_Matching = new Matching_TwoPick(UIManager.GetInstance());
			break;
		}
		
		// The base open runs only after m_Matching is chosen.
		base.onOpen();
		
		_classInfoParts.InitByCharaPrm(GameMgr.GetIns().GetDataMgrIns().GetPlayerCharaData());

		Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;

		int SkinId = GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId();

		// Ids are padded to two digits, so skin 7 becomes "07". The same three paths are removed
		// again in onClose.
		m_LoadList.Add(resMgr.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase));
		m_LoadList.Add(resMgr.GetAssetTypePath(GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaIconLevel));
		m_LoadList.Add(resMgr.GetAssetTypePath("arcane_01", Cute.ResourcesManager.AssetLoadPathType.Background));
		
		// The callback runs after the whole group has loaded, and fetches each texture by the same
		// key with the extra true argument.
		StartCoroutine(resMgr.LoadAssetGroupAsync(m_LoadList, () =>
		{
			var texture = resMgr.LoadObject(resMgr.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false) as Texture2D;

			CharacterTex.mainTexture = texture;
			RankIconTex.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath(GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true), true, false) as Texture2D;

			_arcaneBG.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath("arcane_01", Cute.ResourcesManager.AssetLoadPathType.Background, true), true, false) as Texture2D;

			// Deactivating and reactivating the widget re-runs its disable and enable handling
			// with the new texture in place.
			CharacterTex.gameObject.SetActive(false);
			CharacterTex.gameObject.SetActive(true);
			
			// Matching starts only once the view is ready, so the search never begins behind a
			// scene that is still loading.
			UIManager.GetInstance().OnReadyViewScene(true,
			() =>
			{
				StartMatching(nowClassId, seldeckId, defDeck);
			});
		}, true));

		
		// Clearing first keeps repeated opens from stacking a second cancel handler.
		CancelButton.onClick.Clear();
		CancelButton.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
			m_Matching.QuitMatching();
		}));
		
		/*NOTE: キャンセルボタンを表示するかはマッチオブジェクトが判断**/		
		CancelButton.gameObject.SetActive(m_Matching.isCancelButtonDisp);

		// Level, exp needed to level up, and the gauge fill ratio all come from the class chosen
		// at open.
		UIManager.CharaExps class_exp = UIManager.GetInstance().GetClassCharaExps(nowClassId);
		NextExpLabel.text			= class_exp.ExpRequiredInLvUp.ToString();
		LevelLabel.text				= class_exp.ClassLv.ToString();
		ExpGage.value				= class_exp.ExpRatioInCurrentLv;

		
		// 初めはディアクティブ
		rankGageObj.gameObject.SetActive(false);
		rankUpObj.gameObject.SetActive(false);

		Wizard.SystemText sysText = Wizard.Data.SystemText;
		
		switch(GameMgr.GetIns().GetDataMgrIns().m_BattleType)
		{
			//-------------------------------------
			// フリーマッチ
		case DataMgr.BattleType.FREEBATTLE:
			TitleLabel.text = sysText.Get("Battle_0001");
			break;
			
			//-------------------------------------
			// ランク・リーグ
		case DataMgr.BattleType.RANKBATTLE:
			TitleLabel.text = sysText.Get("Battle_0002");

			// 昇格戦
			if (Wizard.PlayerStaticData.UserPromotionFlag)
			{
				rankUpObj.gameObject.SetActive(true);
				rankUpObj.UpdateStatusWithLoad();
			}
			else
			{
				rankGageObj.gameObject.SetActive(true);
				rankGageObj.UpdateStatusWithLoad();
			}
			break;

			
			//-------------------------------------
			// 2pick
		case DataMgr.BattleType.TWO_PICK:
			TitleLabel.text = sysText.Get("Battle_0004");
			break;
		}
	}

	/// <summary>
	/// Frees the asset group that onOpen loaded.
	/// </summary>
	protected override void onClose()
	{
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(m_LoadList);
	}

	/// <summary>
	/// Swaps the in-scene loading for the matching loading display, then gives the class id, deck
	/// id and default-deck flag to the matching object.
	/// </summary>
	void StartMatching(int nowClassId, int seldeckId, bool defDeck)
	{
		UIManager.GetInstance().createInSceneLoadingMatching(true, true);
		UIManager.GetInstance().closeInSceneLoading(true);

		m_Matching.FirstSetting(nowClassId, seldeckId, defDeck, false);
	}
}
