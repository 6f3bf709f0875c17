/*
 * Keeps one shared game manager that owns the long-lived sub-managers, the screen task objects,
 * the opponent and self network data, and the current battle manager. CreateIns builds the
 * instance and also hands it to Wizard.ToolboxGame.GameManager. The static accessors all read
 * m_Ins, so they throw before CreateIns and after Destroy. CreateMgrIns must come next: it sets
 * the host GameObject, builds the managers, and then builds the UI containers, which reach back
 * into this instance. The IsNetworkBattle, IsWatchBattle and IsReplayBattle flags decide which
 * battle manager CreateBattleMgr builds, and DestroyBattleManagements clears it so the next battle
 * gets a fresh one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameMgr
{
	/// <summary>
	/// The single instance. It is null until CreateIns runs and null again after Destroy.
	/// </summary>
	static GameMgr m_Ins = null;

	// ゲーム内通過表示用
	public int m_CrystalCount{get;set;}
	public int m_RedEtherCount{get;set;}

	SoundMgr m_SoundMgrIns;
	DataMgr m_DataMgrIns;
	GameObjMgr m_GameObjMgrIns;
	PrefabMgr m_PrefabMgrIns;
	InputMgr m_InputMgrIns;
	EffectMgr m_EffectMgrIns;
	
	Wizard.MyPageTask m_MyPageTask;
	Wizard.MailTopTask m_MailTopTask;
	Wizard.PackInfoTask m_PackInfoTask;
	Wizard.DeckUpdateTask m_DeckUpdateTask;
	Wizard.PackOpenTask m_PackOpenTask;
	Wizard.CardDestructTask m_CardDestructTask;
	Wizard.CardCreateTask m_CardCreateTask;
	Wizard.DeckInfoTask m_DeckInfoTask;
	Wizard.MissionInfoTask _missionInfoTask;
	
	int m_Viewer_Id;

	
	public GameObject m_GameManagerObj;	//GameMgrを搭載しているオブジェクト
	
	//リプレイ用
	public Wizard.Replay.ReplayController _ReplayControl{private get;set;}

	//通信対戦か？
	public bool IsNetworkBattle;

	//観戦？
	public bool IsWatchBattle;
	
	//リプレイ観戦？
	public bool IsReplayBattle;
	
	//admin2
	public bool IsAdmin;
	
	//相手のユーザー情報 for通信
	NetworkUserInfoData _networkUserInfoData;
	
	//お知らせをみた日時
	public DateTime AnnounceTime;
	public Wizard.RankWinnerReward _rankWinnerReward;
	
	/// <summary>
	/// Set by CreateBattleMgr, CreateDebugBattleMgr or SetBattleMgr, and cleared by
	/// DestroyBattleManagements.
	/// </summary>
	private BattleMgrBase _BattleMgrIns = null;//戦闘マネージャー
	public BattleControl m_BattleCtrlIns = null;//通信を行わない場合はBattlecontrolをBattleMgrが持っていますが、通信を行う場合はGameMgrが保持しています。

	ShaderLevelMgr m_ShaderLevelMgr;
	
	/// <summary>
	/// Width divided by height. The 1.777 default is roughly 16:9 and holds until CreateMgrIns sets
	/// it from the real screen, e.g. 1920/1080 gives 1.777...
	/// </summary>
	public float ScreenAspect = 1.777f;
	
	private GameMgr(){}

	~GameMgr()
	{}

	public static void CreateIns()
	{
		// Each call makes a new instance, so managers and flags from an earlier instance are not
		// carried over.
		m_Ins = new GameMgr();
		Wizard.ToolboxGame.GameManager = m_Ins;
	}

	public static void Destroy()
	{
		// Only the static field is cleared here.
		m_Ins = null;
	}

	public void CreateMgrIns(GameObject gameobj)
	{
		m_GameManagerObj = gameobj;

		// カメラコンテナはGameObjに付随したほうが楽そう
		m_GameObjMgrIns = new GameObjMgr(gameobj);
		m_PrefabMgrIns = new PrefabMgr();
		m_DataMgrIns = new DataMgr();
		m_SoundMgrIns = new SoundMgr();
		m_InputMgrIns = new InputMgr();
		m_EffectMgrIns = new EffectMgr();

		m_MyPageTask = new Wizard.MyPageTask();
		m_MailTopTask = new Wizard.MailTopTask();
		m_PackInfoTask = new Wizard.PackInfoTask();
		m_DeckUpdateTask = new Wizard.DeckUpdateTask();
		m_CardDestructTask = new Wizard.CardDestructTask();
		m_CardCreateTask = new Wizard.CardCreateTask();
		m_DeckInfoTask = new Wizard.DeckInfoTask();
		m_PackOpenTask = new Wizard.PackOpenTask();
		_missionInfoTask = new Wizard.MissionInfoTask();
		
		//通信で対戦するユーザーの情報
		_networkUserInfoData = new NetworkUserInfoData();

		// Must follow the PrefabMgr construction above. It loads prefabs through
		// GameMgr.PrefabMgrIns(), which reads m_Ins, so CreateIns must already have run.
		m_GameObjMgrIns.CreateUIContainer();

		// Depends on m_EffectMgrIns, which is created above.
		InitTouchEffect();
		
		// The casts to float avoid integer division; as ints, 1920/1080 would give 1.
		ChangeAspectRatio((float)Screen.width / (float)Screen.height);		//初始化为当前屏幕宽高比例
	}
	
	/// <summary>
	/// 修改宽高比例
	/// </summary>
	public void ChangeAspectRatio(float newAspectRatio)
	{
		ScreenAspect = newAspectRatio;
	}
	
	public void BuildDeckData()
	{
		m_DataMgrIns.Load();
		
	}

	/// <summary>
	/// バトルマネージャーとコントロールを破棄する。
	/// ２回目以降のバトルを成立させるための措置
	/// </summary>
	public void DestroyBattleManagements()
	{
		_BattleMgrIns = null;
	}
	
	/// <summary>
	/// リプレイ用のコントローラを破棄
	/// </summary>
	public void DisposeReplayControl()
	{
		_ReplayControl = null;
	}
	
	public void InitTouchEffect()
	{
		m_EffectMgrIns.InitTouchEffect();
	}

	/// <summary>
	/// Call this after CreateMgrIns, because m_EffectMgrIns is null until then.
	/// </summary>
	public void Init()
	{
		// 共通エフェクトデータをGameMgrが所持するEffectMgrにき込む
		m_EffectMgrIns.InitCommonEffect("Json/EffectData",false,false,false);
	}

	public void Update()
	{
		// Input処理する
		m_InputMgrIns.Update();
		m_EffectMgrIns.Update();
	}

	public void CreateBattleMgr()
	{
		//管理者2
		if(IsWatchBattle == false) GameMgr.GetIns().IsAdmin = false;
		if(IsReplayBattle)			GameMgr.GetIns().IsAdmin =  true;
		
		
		// An existing manager is kept; DestroyBattleManagements has to clear it before a different
		// battle type can be built.
		if(_BattleMgrIns != null)	return;

		// Replay is checked before watch, and only then the two-pick type from DataMgr. Replay and
		// watch get a NullRecoveryRecordManager, while played network battles get a network
		// recovery recorder. Offline battles always get SingleBattleMgr, whatever the watch and
		// replay flags say.
		if(IsNetworkBattle)
		{
			if(IsReplayBattle)	//リプレイ？
			{
				_BattleMgrIns = new NetworkReplayBattleMgr(new Wizard.BattleMgr.NetworkBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager()));
			}else if(IsWatchBattle)	//通信対戦と観戦？
			{
				_BattleMgrIns = new NetworkWatchBattleMgr(new Wizard.BattleMgr.NetworkBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager()));
			} else if (m_DataMgrIns.IsTwoPickBattleType())
			{
				_BattleMgrIns = new NetworkTwoPickBattleMgr(new Wizard.BattleMgr.NetworkBattleMgrContentsCreator(new Wizard.Battle.Recovery.NetworkBattleRecoveryRecordManager()));
			}
			else
			{
				_BattleMgrIns = new NetworkStandardBattleMgr(new Wizard.BattleMgr.NetworkBattleMgrContentsCreator(new Wizard.Battle.Recovery.NetworkBattleRecoveryRecordManager()));
			}
		}
		else
		{
			_BattleMgrIns = new SingleBattleMgr(new Wizard.BattleMgr.StandardBattleMgrContentsCreator(new Wizard.Battle.Recovery.SingleBattleRecoveryRecordManager()));
		}
	}
	
	public void CreateDebugBattleMgr()
	{
		// Unlike CreateBattleMgr, this has no guard: it overwrites any existing manager and passes
		// no recovery manager.
		_BattleMgrIns = new SingleBattleMgr(new Wizard.BattleMgr.StandardBattleMgrContentsCreator());
	}
	
	public void SetBattleMgr(BattleMgrBase battleMgr){
		this._BattleMgrIns = battleMgr;
	}
	
	public void SetViewerID(int viewerid){
		m_Viewer_Id = viewerid;
	}
	
	public int GetViewerID(){
		return m_Viewer_Id;
	}

	public Wizard.MailTopTask GetMailTopTask()
	{
		return m_MailTopTask;
	}
	
	public Wizard.PackInfoTask GetPackInfoTask()
	{
		return m_PackInfoTask;
	}

	public Wizard.MyPageTask GetMyPageTask()
	{
		return m_MyPageTask;
	}
	
	public Wizard.DeckUpdateTask GetDeckUpdateTask()
	{
		return m_DeckUpdateTask;
	}

	public Wizard.CardDestructTask GetCardDestructTask()
	{
		return m_CardDestructTask;
	}

	public Wizard.CardCreateTask GetCardCreateTask()
	{
		return m_CardCreateTask;
	}
	
	public Wizard.DeckInfoTask GetDeckInfoTask()
	{
		return m_DeckInfoTask;
	}
	
	public Wizard.PackOpenTask GetPackOpenTask()
	{
		return m_PackOpenTask;
	}

	public Wizard.MissionInfoTask GetMissionInfoTask()
	{
		return _missionInfoTask;
	}
	
	public static GameMgr GetIns()
	{
		return m_Ins;
	}

	public DataMgr GetDataMgrIns()
	{
		return m_DataMgrIns;
	}
	
	/// <summary>
	/// These static shortcuts dereference m_Ins directly and fail when no instance exists.
	/// </summary>
	public static SoundMgr SoundMgrIns(){return m_Ins.m_SoundMgrIns;}
	public static GameObjMgr GameObjMgrIns(){return m_Ins.m_GameObjMgrIns;}
	public static PrefabMgr PrefabMgrIns(){return m_Ins.m_PrefabMgrIns;}
	public static InputMgr InputMgrIns(){return m_Ins.m_InputMgrIns;}
	public static EffectMgr EffectMgrIns(){return m_Ins.m_EffectMgrIns;}
	
	// GameMgrが保持しているManagerは
	// C#Objectたちなので旧処理との互換性のために
	// いったんフィールドの参照を返すようにしておく
	public SoundMgr	  	GetSoundMgrIns()    { return m_SoundMgrIns; }
	public static DataMgr	    DataMgrIns()        { return m_Ins.m_DataMgrIns; }
	public GameObjMgr   GetGameObjMgrIns()	{ return m_GameObjMgrIns; }
	public PrefabMgr    GetPrefabMgrIns()   { return m_PrefabMgrIns; }
	public InputMgr     GetInputMgrIns()	{ return m_InputMgrIns; }
	public EffectMgr    GetEffectMgrIns()	{ return m_EffectMgrIns; }
	public BattleControl GetBattleCtrlIns()	{ return m_BattleCtrlIns; }
	
	public ShaderLevelMgr GetShaderLevelMgr()
	{
		// Searches the scene by name on every call. GameObject.Find returns null when no object
		// has that name, and GetComponent then throws.
		m_ShaderLevelMgr = GameObject.Find( "_ShaderLevelMgr" ).GetComponent<ShaderLevelMgr>();
		return m_ShaderLevelMgr;
	}
	/// <summary>
	/// 相手情報を設定する
	/// </summary>
	public void SettingOpponentInfo(Dictionary<string,object> info)
	{
		// _networkUserInfoData is created in CreateMgrIns and can be swapped by
		// SetNetworkUserInfoData; these setters write to whichever object is current.
		_networkUserInfoData.SetOpponentInfo(info);
	}
	public void SettingSelfInfo(Dictionary<string,object> info)
	{
		_networkUserInfoData.SetSelfInfo(info);
	}
	public void SettingSelfDeck(List<object> info)
	{
		_networkUserInfoData.SetSelfDeck(info);
	}
	public void SetNetworkUserInfoData(NetworkUserInfoData infoData)
	{
		this._networkUserInfoData = infoData;
	}
	public NetworkUserInfoData GetNetworkUserInfoData()
	{
		return this._networkUserInfoData;
	}
}
