/*
 * Keeps pools of prebuilt effect objects, grouped by EffectType, and plays, stops and fades them
 * on request. InitTouchEffect creates the UI effect container and the touch-effect pool from a
 * JSON list. InitCommonEffect must run after it, because it parents every new instance under that
 * container; it loads prefabs, then their materials, then their 3D models, in chained load
 * callbacks before cloning the remaining copies. The Start family takes the first idle instance of
 * a type from m_Effect, and Update returns finished instances to the pool by turning them off.
 * Readiness flags tell callers when each loading step has finished, and the static parsers map
 * JSON text to the enums.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;

/// <summary>
/// Instances are pooled rather than created on demand. An instance counts as idle while IsOn() is
/// false, and the next Start call for its type can reuse it.
/// </summary>
public class EffectMgr {



	/// <summary>
	/// False until InitBattleEffect first runs; that method sets it back to true before returning.
	/// </summary>
	public bool isPlayerBattleEffectReady = false;
	public bool isEnemyBattleEffectReady = false;
	
	/// <summary>
	/// The pool searched by every Start, Stop and Fade method. Several instances of one EffectType
	/// can sit here, and the first matching one in list order wins.
	/// </summary>
	public IList<Effect> m_Effect;
	/// <summary>
	/// Effects created by a battle-mode InitCommonEffect. They are not added to
	/// m_LatestEffectObjList, so DisposeLatestMadeEffects leaves them alone.
	/// </summary>
	public IList<GameObject> BattleFieldEffectList = new List<GameObject>();
	/// <summary>
	/// Player-side battle effects by key; emptied by InitBattleEffect and read by GetEffectBattle.
	/// </summary>
	public IDictionary<string, EffectBattle> m_BattleEffect;
	/// <summary>
	/// Enemy-side counterpart of m_BattleEffect; emptied by InitEnemyBattleEffect and read by
	/// GetEnemyEffectBattle.
	/// </summary>
	public IDictionary<string, EffectBattle> m_EnemyBattleEffect;
	public IDictionary<string, EffectBattle> m_FieldBattleEffect;
	public IDictionary<string, EffectBattle> m_EnemyFieldBattleEffect;
	/// <summary>
	/// Set true by Init and again after each SetUIParticleShader material pass.
	/// </summary>
	public bool isPreInEffectReady = false;
	/// <summary>
	/// Cleared when a battle-mode InitCommonEffect starts and set once all of its copies exist.
	/// </summary>
	public bool isFieldEffectReady = false;
	/// <summary>
	/// Cleared when InitCommonEffect starts with isBattleEffect set and set when that load's copies
	/// are complete.
	/// </summary>
	public bool isBattleUIEffectReady = false;
	
	/// <summary>
	/// Effects made by the most recent non-battle InitCommonEffect. It is null until the first such
	/// call and is cleared at the start of each one, so only the latest batch can be disposed.
	/// </summary>
	public List<Effect> m_LatestEffectObjList{get;private set;}
	
	/// <summary>
	/// One parsed JSON row: the effect type, the prefab path, the sound cue name and how many
	/// instances to build.
	/// </summary>
	private class EffectDetail{
		public EffectMgr.EffectType m_EffectType;
		public string m_EffectPath="";
		public string m_EffectSePath="";
		public int m_EffectNum = 0;
	}
	
	/// <summary>
	/// Parsed from JSON by exact member name through effectTypeCache. A TYPE string that matches no
	/// member becomes NONE. MAX closes the list.
	/// </summary>
	public enum EffectType {
	NONE ,
	CMN_INPUT_TOUCH_1,
	CMN_INPUT_TOUCH_2,
	CMN_INPUT_DRAG_1,
	
	
	CMN_CARD_MOVE_1,
	CMN_CARD_DRAW_2,
	CMN_CARD_DRAW_4,
	CMN_CARD_DRAW_5,CMN_CARD_DRAW_6,
	CMN_CARD_RETURN_1,
	CMN_CARD_SET_1,
	CMN_CARD_SET_2,
	CMN_CARD_SET_3,
	CMN_CARD_SET_4,
	CMN_CARD_RARE_1,
	CMN_CARD_ATTACK_1,
	CMN_CARD_LANDING_1,
	CMN_CARD_TARGET_1,
	CMN_CARD_TARGET_2,
	CMN_CARD_TARGET_3,
	CMN_CARD_SELECT_3,
	CMN_CARD_DAMAGE_1,
	CMN_CARD_DAMAGE_2,
	CMN_CARD_DAMAGE_3,
	CMN_CARD_EVO_4,
	
	
	CMN_CLASS_APPEAR_1,
	CMN_CLASS_DESTROY_1,
	CMN_CLASS_DECKOUT_1,
	
	
	CMN_UI_COST_1,
	CMN_UI_COST_2,
	CMN_UI_COST_3,
	CMN_UI_COST_4,
	
	CMN_UI_EP_2,
	CMN_UI_EP_3,
	CMN_UI_EP_4,
	CMN_UI_EP_5,
	
	CMN_UI_TURN_1,
	CMN_UI_TURN_4,
	CMN_UI_TURN_5,
	CMN_UI_TURN_6,
	
	CMN_UI_YOURTURN_3,
	CMN_UI_TARGET_3,
	
	
	
	CMN_START_VS_1,
	CMN_START_CARD_1,
	CMN_FRAME_BTN_1,
	CMN_FRAME_BTN_2,
	
	CMN_RESULT_TITLE_1,
	CMN_RESULT_TITLE_2,
	CMN_RESULT_TITLE_3,
	CMN_RESULT_LVUP_1,
	CMN_RESULT_RANKUP_1,
	CMN_RESULT_RANKDOWN_1,
	CMN_RESULT_TIERUP_1,
	CMN_RESULT_MATCH_1,
	CMN_RESULT_FAILED_1,
	CMN_RESULT_ORB_1,
	CMN_RESULT_ORB_2,
	CMN_RESULT_GAUGE_1,
	CMN_RESULT_GAUGE_2,
	CMN_RESULT_BACK_1,
	CMN_RESULT_BACK_2,
	CMN_RESULT_BACK_3,
	
	CMN_FIELD_SET_1,
	CMN_FIELD_SET_2,
	CMN_FIELD_SET_3,
	CMN_FIELD_SET_4,
	CMN_FIELD_SET_5,
	CMN_FIELD_SET_6,
	CMN_FIELD_SET_7,
	CMN_FIELD_SET_8,
	CMN_FIELD_SET_9,
	
	CMN_FIELD_TAP_1_1,
	CMN_FIELD_TAP_1_2,
	CMN_FIELD_TAP_2_1,
	CMN_FIELD_TAP_3_1,
	CMN_FIELD_TAP_3_2,
	CMN_FIELD_TAP_4_1,
	CMN_FIELD_TAP_4_2,
	CMN_FIELD_TAP_5_1,
	CMN_FIELD_TAP_6_1,
	CMN_FIELD_TAP_6_2,
	CMN_FIELD_TAP_7_1,
	CMN_FIELD_TAP_8_1,
	CMN_FIELD_TAP_9_1,
	CMN_MYPAGE_EVO_1,
	

	CMN_GACHA_CURSOR_1,
	
	CMN_GACHA_OPEN_2  ,
	CMN_GACHA_OPEN_3  ,
	CMN_GACHA_OPEN_4  ,
	
	
	CMN_TUTORIAL_DRAG_1,	
	CMN_TUTORIAL_DRAG_2,	
	CMN_TUTORIAL_TAP_1,	
	CMN_TUTORIAL_TAP_2,	
	CMN_TUTORIAL_NICE_1,
	
	CMN_CRAFT_CARD_1 ,
	CMN_CRAFT_CARD_2 ,
	CMN_CRAFT_ICON_1 ,
	CMN_CRAFT_TRACK_1,
	CMN_CRAFT_SPLASH_1,
	CMN_CRAFT_SPLASH_2,
	CMN_CRAFT_SPLASH_3,
	CMN_CRAFT_SPLASH_4,
	
	CMN_ENDING_IN_1,
	CMN_ENDING_LOGO_1,
	CMN_ENDING_LOGO_2,
	CMN_ENDING_TEXT_1,
	
	CMN_PROLOGUE_NAME_1,
	
	CMN_ARENA_ARCANE_1,
	CMN_ARENA_ARCANE_2,
	CMN_ARENA_CARD_1,
	CMN_ARENA_CARD_2,
	CMN_ARENA_CLASS_1,
	CMN_ARENA_CLASS_2,
	CMN_ARENA_DECIDE_1,
	CMN_ARENA_DECIDE_2,
	CMN_ARENA_DECIDE_3,
	CMN_ARENA_DECK_1,
	CMN_MAP_CHAPTER_1,
	
	CMN_MAP_MAPICON_CLEARED,
	CMN_MAP_MAPICON_NOTCLEARED,
	CMN_MAP_PLAYERICON,
	
	CMN_EMBLEM_GET_1,
	
	
	STT_ACT_PLAY_1,
	STT_ACT_GUARD_1,
	STT_ACT_FLAG_1,
	STT_ACT_REFLECTION_1,
	
	STT_LOOP_GUARD_1,
	STT_LOOP_UP_1,
	STT_LOOP_DOWN_1,
	STT_LOOP_SNEAK_1,
	STT_LOOP_REDUCTION_1,
	STT_LOOP_PROTECTION_1,
	STT_LOOP_PROTECTION_2,
	STT_LOOP_SKILL_INVINCIBLE_1,
	STT_LOOP_HOLD_3,
	STT_LOOP_BUFFER_1,
	STT_LOOP_SPELLCHARGE_1,
	STT_LOOP_UNATTACKED_1,
	STT_LOOP_UNSELECTED_1,
	STT_LOOP_HEAVENLYAEGIS_1,
	MAX};
	
	/// <summary>
	/// Parsed by ToStrEngineType from upper-case names only.
	/// </summary>
	public enum EngineType{
	NONE,
	SHURIKEN,
	FLATOUT,
	SOLID
	}
	//移動タイプ
	public enum MoveType{
	/// <summary>
	/// Parsed from text by ToStrMoveType through moveTypeCache; unknown names give NONE.
	/// </summary>
	NONE,
	NONE_REF,
	LINEAR,
	LINEAR_REF,
	LINEAR_LOOK,
	REVERSE,
	REVERSE_CLASS,
	SKIP,
	SKIP_LOOK_ZERO,
	SKIP_WAIT_75,
	DIRECT,
	DIRECT_LOOK,
	LOOK,
	PARABOLA,
	HOMING,
	HOMING_WAIT,
	ARC,
	ARC_UPWARDS,
	CENTER,
	CENTER_SELF,		//自分のキャラを中心に移動
	CENTER_SELF_REF,	//自分のキャラを中心に移動(アップデートのみ)
	CENTER_TARGET,		//相手のキャラを中心に移動
	CENTER_TARGET_REF,	//相手のキャラを中心に移動(アップデートのみ)
	CENTER_SELF_ALL,	//自分のフィールドを中心に移動
	CENTER_SELF_ALL_REF,//自分のフィールドを中心に移動(アップデートのみ)
	CENTER_TARGET_ALL,	//相手のフィールドを中心に移動
	CENTER_TARGET_ALL_REF,//相手のフィールドを中心に移動(アップデートのみ)
	DIRECT_EPPANEL_SELF,//EPラインに移動
	}

	//エフェクト発動対象
	public enum TargetType
	{
	/// <summary>
	/// ToStrTargetType maps lower-case strings such as area_opponent onto these members.
	/// </summary>
	NONE,
	NONE_WAIT,
	SINGLE,
	AREA_SELF,
	AREA_OPPONENT,
	AREA_ALL
	}


    //高速化のためにキャッシュ
    private static Dictionary<string, EffectType> effectTypeCache;
    /// <summary>
    /// The static constructor fills both caches once with every member name. Lookups then need no
    /// Enum.Parse, and unknown names never throw.
    /// </summary>
    private static Dictionary<string, MoveType> moveTypeCache;
	
	/// <summary>
	/// Parent of every pooled instance. Only InitTouchEffect sets it, so InitCommonEffect needs
	/// that call to have run first.
	/// </summary>
	GameObject m_EffectContainer;
	public GameObject EffectContainer
	{
		get { return m_EffectContainer; }
	}
	/// <summary>
	/// A separate battle container, built on demand by SetupEffectContainer and kept until
	/// DestroyBattleEffectContainer.
	/// </summary>
	GameObject m_BattleEffectContainer;
	/// <summary>
	/// Creates the empty pool and dictionaries. Both containers stay null until InitTouchEffect and
	/// SetupEffectContainer run.
	/// </summary>
	public EffectMgr()
	{
		m_EffectContainer = null;
		m_BattleEffectContainer = null;
		
		m_Effect = new List<Effect>();
		
		
		m_BattleEffect = new Dictionary<string, EffectBattle>();
		m_EnemyBattleEffect = new Dictionary<string, EffectBattle>();
		m_FieldBattleEffect = new Dictionary<string, EffectBattle>();
		m_EnemyFieldBattleEffect = new Dictionary<string, EffectBattle>();
		
	}
	static EffectMgr()
    {
        // Capacity is preset to the member count, so each dictionary is filled without resizing.
        effectTypeCache = new Dictionary<string, EffectType>(Enum.GetValues(typeof(EffectType)).Length);
        moveTypeCache = new Dictionary<string, MoveType>(Enum.GetValues(typeof(MoveType)).Length);

        // EffectTypeをキャッシュ
        foreach (EffectType v in Enum.GetValues(typeof(EffectType)))
        {
            effectTypeCache.Add(v.ToString(), v);
        }

        // MoveTypeをキャッシュ
        foreach (MoveType v in Enum.GetValues(typeof(MoveType)))
        {
            moveTypeCache.Add(v.ToString(), v);
        }
    }
	~EffectMgr() {
	}
	/// <summary>
	/// Each row must hold TYPE, PATH and NUM. NUM copies of the prefab are made, each with its
	/// shaders refreshed and left inactive. Example: NUM 3 for CMN_INPUT_TOUCH_1 adds three idle
	/// instances, so three touches can show at once before Start returns null.
	/// </summary>
	public void InitTouchEffect()
	{
        IList jsonlist = JsonMgr.GetJSON("Json/TouchEffectData");
		int json_num = 0;
		EffectType tmp_type = EffectType.NONE;
		GameMgr.PrefabMgrIns().Load("Prefab/Container/_EffectContainer");
		// The container prefab is unloaded right after instantiation; the instance lives on under
		// the UI loading root.
		m_EffectContainer = (GameObject)GameObject.Instantiate(GameMgr.PrefabMgrIns().Get("Prefab/Container/_EffectContainer"));
		m_EffectContainer.transform.parent = Wizard.ToolboxGame.UIManager.UIRootLoadingTransform;
		GameMgr.PrefabMgrIns().UnLoad("Prefab/Container/_EffectContainer");
        foreach (IDictionary item in jsonlist)
		{
            tmp_type = EffectMgr.ToStrType(item["TYPE"].ToString());
            string path = item["PATH"].ToString();
            json_num = int.Parse(item["NUM"].ToString());

			GameMgr.GetIns().GetPrefabMgrIns().Load(path);
			GameObject prefab = GameMgr.GetIns().GetPrefabMgrIns().Get(path);
			
			for(int i =0;i < json_num ;i++)
			{
				// A prefab that failed to load adds nothing for this row.
				if(prefab != null)
				{
					GameObject obj = (GameObject)(GameObject.Instantiate(prefab));
					SetParticleShader(obj);
					obj.SetActive(false);
					obj.transform.parent = m_EffectContainer.transform;
					
					m_Effect.Add(obj.AddComponent<Effect>());
					
					// Touch effects get an empty sound cue and no CriAtomSource.
					m_Effect[m_Effect.Count-1].Init(tmp_type ,(obj != null) ? true:false , string.Empty);
				}
				
			}
		}
		
		// Marks the pool usable once the touch instances exist.
		Init();
	}
	/// <summary>
	/// Undoes the latest non-battle InitCommonEffect. Each instance is stopped, then removed from
	/// m_Effect so no Start call can pick it, and then its object is destroyed. The list is emptied
	/// at the end.
	/// </summary>
	public void DisposeLatestMadeEffects()
	{
		for(int i = 0; i < this.m_LatestEffectObjList.Count;++i)
			{
				this.m_LatestEffectObjList[i].Stop();
				this.m_Effect.Remove(this.m_LatestEffectObjList[i]);
				GameObject.Destroy(this.m_LatestEffectObjList[i].gameObject);
			}
		
		this.m_LatestEffectObjList.Clear();
	}
	
	/// <summary>
	/// isbattle sends new objects to BattleFieldEffectList and records their asset paths for the
	/// battle; otherwise they go to m_LatestEffectObjList for later disposal. isfield is passed on
	/// to keep battle-field objects active. isBattleEffect only drives isBattleUIEffectReady.
	/// callback runs after all copies exist.
	/// </summary>
	public List<string> InitCommonEffect(string filePath, bool isbattle = false, bool isfield = false, bool isBattleEffect = false, System.Action callback = null)
	{
		if(isbattle)
		{
			isFieldEffectReady = false;
		}else
		{
			// Reset only for non-battle loads, so the list always holds just the latest such
			// batch.
			if(m_LatestEffectObjList == null)
			{
				m_LatestEffectObjList = new List<Effect>();
			}else
			{
				m_LatestEffectObjList.Clear();
			}
		}
		
		if(isBattleEffect)
		{
			isBattleUIEffectReady = false;
		}
		
        // Rows need TYPE, SEPATH, PATH and NUM; SEPATH may be empty.
        IList jsonlist = JsonMgr.GetJSON(filePath);

		
		string tmp_name,tmp_path_se;
		int json_num = 0;
		EffectType tmp_type = EffectType.NONE;
		IList<EffectDetail> m_EffectDetailList = new List<EffectDetail>();
		List<GameObject> m_EffectObjList = new List<GameObject>();
		List<string> EffectAssetPathList = new List<string>();
        foreach (IDictionary item in jsonlist)
		{	
			EffectDetail tempEffectDetail = new EffectDetail();
            tmp_type = EffectMgr.ToStrType(item["TYPE"].ToString());
            tmp_path_se = item["SEPATH"].ToString();
            tmp_name = item["PATH"].ToString();
            json_num = int.Parse(item["NUM"].ToString());
			
			tempEffectDetail.m_EffectType = tmp_type;
			tempEffectDetail.m_EffectPath = tmp_name;
			tempEffectDetail.m_EffectSePath = tmp_path_se;
			tempEffectDetail.m_EffectNum = json_num;
			
			// Paths are collected in JSON order so the whole group can be loaded in one request.
			EffectAssetPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(tmp_name,Cute.ResourcesManager.AssetLoadPathType.Effect2D));
			m_EffectDetailList.Add(tempEffectDetail);
		}
		
		// Everything from here on happens inside the load callback, including the readiness flags
		// and the caller's callback.
		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(EffectAssetPathList, 
			delegate ()
		    {
				if(isbattle)
				{
					Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(EffectAssetPathList);
				}
				// First pass: build one instance per row from the loaded asset.
				for(int i =0;i < m_EffectDetailList.Count ;i++)
				{
					GameObject return_obj = null;
					GameObject targetObj = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(m_EffectDetailList[i].m_EffectPath,Cute.ResourcesManager.AssetLoadPathType.Effect2D,true),true,false) as GameObject;
					
					if(targetObj != null)
					{
						return_obj = (GameObject)(GameObject.Instantiate(targetObj));
						return_obj.transform.parent = m_EffectContainer.transform;
						
						Effect tmp_effect = return_obj.AddComponent<Effect>();
						m_Effect.Add(tmp_effect);
						
						// The SEPATH string becomes the cue name; rows without one get no sound
						// source.
						if(!string.IsNullOrEmpty(m_EffectDetailList[i].m_EffectSePath)){
							return_obj.AddComponent<CriAtomSource>().cueName = m_EffectDetailList[i].m_EffectSePath;
						}
                        m_Effect[m_Effect.Count - 1].Init(m_EffectDetailList[i].m_EffectType, true, m_EffectDetailList[i].m_EffectSePath);
						
						m_EffectObjList.Add(return_obj);
						if(isbattle)
						{
							BattleFieldEffectList.Add(return_obj);
						}else
						{
							m_LatestEffectObjList.Add(tmp_effect);
						}
					}
					else
					{
						// A row whose asset failed to load is dropped. This keeps
						// m_EffectDetailList[i] and m_EffectObjList[i] pointing at the same
						// effect, and the cloning pass relies on that pairing.
						m_EffectDetailList.RemoveAt(i);
						i--;
					}
				}
				
				// Materials are attached to the first instances before cloning, so the copies
				// inherit them.
				SetUIParticleShader(m_EffectObjList,()=>{
					for(int i =0;i < m_EffectDetailList.Count ;i++)
					{
	         			// Clones NUM-1 copies of the first instance. NUM 3 gives two clones; NUM 1
	         			// or 0 gives none, leaving only the first instance.
	         			for(int j = 0; j < m_EffectDetailList[i].m_EffectNum - 1;j++)
						{
							GameObject return_obj = (GameObject)(GameObject.Instantiate(m_EffectObjList[i]));
							return_obj.transform.parent = m_EffectContainer.transform;
							
							// Clones already carry the Effect component added in the first pass,
							// so it is fetched here rather than added.
							Effect tmp_effect = return_obj.GetComponent<Effect>();
							m_Effect.Add(tmp_effect);
                            m_Effect[m_Effect.Count - 1].Init(m_EffectDetailList[i].m_EffectType, true, m_EffectDetailList[i].m_EffectSePath);

							if(isbattle)
							{
								BattleFieldEffectList.Add(return_obj);
							}else
							{
								m_LatestEffectObjList.Add(tmp_effect);
							}
						}
					}
					if(isbattle)
					{
						isFieldEffectReady = true;
					}
					
					if(isBattleEffect)
					{
						isBattleUIEffectReady = true;
					}
					
					if(callback != null)
						callback();
				}, isbattle,isfield);
		        
        	}, true);
		
		return EffectAssetPathList;
	}
	/// <summary>
	/// Scans each object for two kinds of children: animations whose names contain md_ give
	/// Effect3D paths, and renderers named with ef_, sp_ or img_ give deduplicated
	/// Effect2DMaterials paths. It loads the materials, reattaches them, then loads the 3D group
	/// before calling callback. Objects end up inactive unless both isbattle and isfield are set.
	/// </summary>
	public List<string> SetUIParticleShader(List<GameObject> EffectObjList, Action callback, bool isbattle = false,bool isfield = false)
	{
		List<string> EffectPathList = new List<string>();
		List<string> Effect3DPathList = new List<string>();
		for(int i = 0; i < EffectObjList.Count;i++)
		{
			Animation[] sub_animations  = EffectObjList[i].transform.GetComponentsInChildren<Animation> (true);
			for(int j = 0; j < sub_animations.Length;j++)
			{
				
				if(sub_animations[j].gameObject.name.IndexOf("md_") >-1) {
					// Names are stripped of (Clone) so an instantiated child maps to its asset
					// name, for example ef_a(Clone) to ef_a.
					string objName = sub_animations[j].gameObject.name.Replace("(Clone)", string.Empty);
						Effect3DPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(objName,Cute.ResourcesManager.AssetLoadPathType.Effect3D));
				}
			}
			Renderer[] renderers = EffectObjList[i].transform.GetComponentsInChildren<Renderer>(true);
			for(int j = 0; j < renderers.Length;j++)
			{
				if(renderers[j] == null) continue;
				if(renderers[j].gameObject.name.IndexOf("ef_") >-1 || renderers[j].gameObject.name.IndexOf("sp_") >-1 || renderers[j].gameObject.name.IndexOf("img_") >-1) {
					string objName = renderers[j].gameObject.name.Replace("(Clone)", string.Empty);
					// Several renderers can share a name, so each material path is requested once.
					if(!EffectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(objName,Cute.ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
					{
						EffectPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(objName,Cute.ResourcesManager.AssetLoadPathType.Effect2DMaterials));
					}
				}
			}
			// Deactivated while loading unless this is a battle-field load.
			if(!isbattle || !isfield)
				EffectObjList[i].SetActive(false);
		}
		
		
		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(EffectPathList, 
			delegate ()
		    {
				
				if(isbattle)
				{
					Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(EffectPathList);
				}
				
				for(int i = 0; i < EffectObjList.Count;i++)
				{
					// Unity's overloaded bool skips objects destroyed while the load was pending.
					if(!EffectObjList[i]) continue;
					// Each object is activated while its materials are reassigned, then
					// deactivated again below unless it is a battle-field effect.
					EffectObjList[i].SetActive(true);
					
					Renderer[] renderers = EffectObjList[i].transform.GetComponentsInChildren<Renderer>(true);
					for(int j = 0; j < renderers.Length;j++)
					{
						if(renderers[j] == null) continue;
						if(renderers[j].gameObject.name.IndexOf("ef_") >-1 || renderers[j].gameObject.name.IndexOf("sp_") >-1 || renderers[j].gameObject.name.IndexOf("img_") >-1) {							
							string objName = renderers[j].gameObject.name;
							// Whether (Clone) is stripped depends on the root object's name.
							// AttachMaterialAndShader uses the same test to choose between an
							// instance material and a shared material.
							if(EffectObjList[i].name.Contains("(Clone)"))
							{
								objName = objName.Replace("(Clone)", string.Empty);
							}
							// Only renderers whose material path was part of this load are
							// reassigned.
							if(EffectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(objName,Cute.ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
							{
								AttachMaterialAndShader(EffectObjList[i],renderers[j]);
							}
						}
					}
					if(!isbattle || !isfield)
						EffectObjList[i].SetActive(false);
				}
				// Set after the material pass, before the 3D group has finished loading.
				isPreInEffectReady = true;

				// The caller's callback waits for the 3D models named by md_ children.
				Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(Effect3DPathList, 
					delegate ()
					{
						if(callback != null)
							callback();
					},true);
			},true);
		// Returned so callers know which material assets were requested.
		return EffectPathList;
	}
	
    /// <summary>
    /// Performs the same scan and load as the list overload, but for a single object. The renderers
    /// array gathered before loading is reused afterwards, and every matching renderer gets a
    /// material without checking the loaded path list. The object is not reactivated in the
    /// callback.
    /// </summary>
    public List<string> SetUIParticleShader(GameObject EffectObj, Action callback = null, bool isbattle = false, bool isfield = false)
	{
		List<string> EffectPathList = new List<string>();
		List<string> Effect3DPathList = new List<string>();
			Animation[] sub_animations = EffectObj.transform.GetComponentsInChildren<Animation>(true);
			for (int j = 0; j < sub_animations.Length; j++)
			{

				if (sub_animations[j].gameObject.name.IndexOf("md_") > -1)
				{
					string objName = sub_animations[j].gameObject.name.Replace("(Clone)", string.Empty);
					Effect3DPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(objName, Cute.ResourcesManager.AssetLoadPathType.Effect3D));
				}
			}
			Renderer[] renderers = EffectObj.transform.GetComponentsInChildren<Renderer>(true);
			for (int j = 0; j < renderers.Length; j++)
			{
				if (renderers[j] == null) continue;
				if (renderers[j].gameObject.name.IndexOf("ef_") > -1 || renderers[j].gameObject.name.IndexOf("sp_") > -1 || renderers[j].gameObject.name.IndexOf("img_") > -1)
				{
					string objName = renderers[j].gameObject.name.Replace("(Clone)", string.Empty);
					if (!EffectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(objName, Cute.ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
					{
						EffectPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(objName, Cute.ResourcesManager.AssetLoadPathType.Effect2DMaterials));
					}
				}
				if (!isbattle || !isfield)
					EffectObj.SetActive(false);
			}


		Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(EffectPathList,
			delegate ()
			{

				// Battle loads record their material paths alongside the other battle assets.
				if (isbattle)
				{
					Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(EffectPathList);
				}

					for (int j = 0; j < renderers.Length; j++)
					{
						if (renderers[j] == null) continue;
						if (renderers[j].gameObject.name.IndexOf("ef_") > -1 || renderers[j].gameObject.name.IndexOf("sp_") > -1 || renderers[j].gameObject.name.IndexOf("img_") > -1)
						{
							
							AttachMaterialAndShader(EffectObj, renderers[j]);
							
						}
					}
				// Shared with the list overload: set once materials are attached.
				isPreInEffectReady = true;

				Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(Effect3DPathList,
					delegate ()
					{
						if (callback != null)
							callback();
					}, true);
			}, false);
		return EffectPathList;
	}

	/// <summary>
	/// For an instantiated root (name containing (Clone)), the loaded material is assigned through
	/// Renderer.material, so only this renderer is affected. For other roots, it becomes the
	/// sharedMaterial. In both cases the shader is replaced by whatever Shader.Find returns for the
	/// same shader name.
	/// </summary>
	private void AttachMaterialAndShader(GameObject effectObj, Renderer renderers)
	{
		if (effectObj.name.Contains("(Clone)"))
		{
			string objName = renderers.gameObject.name.Replace("(Clone)", string.Empty);
			renderers.material = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(objName, Cute.ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as UnityEngine.Material;
			renderers.material.shader = Shader.Find(renderers.material.shader.name);
		}
		else
		{
			string objName = renderers.gameObject.name;
			UnityEngine.Material shareMaterial = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(objName, Cute.ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as UnityEngine.Material;
			renderers.sharedMaterial = shareMaterial;
			renderers.sharedMaterial.shader = Shader.Find(renderers.sharedMaterial.shader.name);
		}
	}
	/// <summary>
	/// Switches every ef_ renderer to a shader named after its current one plus (Mask): a shader
	/// called X becomes X(Mask). Reading Renderer.material gives the renderer its own material
	/// copy, so other users of the original material are unchanged.
	/// </summary>
	public void ChangeMaskShader(GameObject effectObj)
	{
		Renderer[] renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);
		for(int j = 0; j < renderers.Length;j++)
		{
			if(renderers[j] == null) continue;
			if(renderers[j].gameObject.name.IndexOf("ef_") >-1) {						
				renderers[j].material.shader = Shader.Find(renderers[j].material.shader.name + "(Mask)");
			}
		}
	}
	/// <summary>
	/// Replaces each renderer's shader with the Shader.Find result for the same name, then leaves
	/// the object inactive, ready to be pooled.
	/// </summary>
	public void SetParticleShader(GameObject EffectObj)
	{
		Renderer[] renderers = EffectObj.transform.GetComponentsInChildren<Renderer>(true);
		for(int j = 0; j < renderers.Length;j++)
		{
			renderers[j].material.shader = Shader.Find(renderers[j].material.shader.name);
		}
		EffectObj.SetActive(false);
	}
	
	/// <summary>
	/// Unknown or differently cased names give NONE rather than throwing, so the rows using them
	/// are pooled under NONE.
	/// </summary>
	public static EffectType ToStrType(string str)
	{
		EffectType et;

        if (!effectTypeCache.TryGetValue(str, out et))
        {
            et = EffectType.NONE;
        }

		return et;
	}
	
	/// <summary>
	/// Same lookup as ToStrType, falling back to MoveType.NONE.
	/// </summary>
	public static MoveType ToStrMoveType(string str)
	{
        MoveType mt;

        if (!moveTypeCache.TryGetValue(str, out mt))
        {
            mt = MoveType.NONE;
        }

        return mt;
	}
	
	/// <summary>
	/// Needs an exact upper-case match; any other string, including null, gives NONE.
	/// </summary>
	public static EngineType ToStrEngineType(string str)
	{
		switch(str)
		{
		case "NONE": return EngineType.NONE;
		case "SHURIKEN": return EngineType.SHURIKEN;
		case "FLATOUT": return EngineType.FLATOUT;
		case "SOLID": return EngineType.SOLID;
		}
		return EngineType.NONE;
	}
	
	/// <summary>
	/// Needs an exact lower-case match; any other string gives NONE.
	/// </summary>
	public static TargetType ToStrTargetType(string str)
	{
		switch(str)
		{
		case "none": return TargetType.NONE;
		case "none_wait": return TargetType.NONE_WAIT;
		case "single": return TargetType.SINGLE;
		case "area_self": return TargetType.AREA_SELF;
		case "area_opponent": return TargetType.AREA_OPPONENT;
		case "area_all": return TargetType.AREA_ALL;
		}
		return TargetType.NONE;
	}
	
	//バトル用エフェクトの初期化
	public void InitBattleEffect()
	{
		// Empties the player dictionaries. The flag is false only for the duration of this call.
		isPlayerBattleEffectReady = false;

        // The null check looks only at m_BattleEffect, and both dictionaries are recreated
        // together.
        if (m_BattleEffect == null)
        {
            m_BattleEffect = new Dictionary<string, EffectBattle>();
            m_FieldBattleEffect = new Dictionary<string, EffectBattle>();
        }
        else
        {
            m_BattleEffect.Clear();
            m_FieldBattleEffect.Clear();
        }
        isPlayerBattleEffectReady = true;
	}
	
	public void InitEnemyBattleEffect()
	{
		// Enemy-side mirror of InitBattleEffect, using the enemy dictionaries and flag.
		isEnemyBattleEffectReady = false;
		
        if (m_EnemyBattleEffect == null)
        {
            m_EnemyBattleEffect = new Dictionary<string, EffectBattle>();
            m_EnemyFieldBattleEffect = new Dictionary<string, EffectBattle>();
        }
        else
        {
            m_EnemyBattleEffect.Clear();
            m_EnemyFieldBattleEffect.Clear();
        }
        isEnemyBattleEffectReady = true;
	}
	
	public void Init()
	{
		// Called at the end of InitTouchEffect.
		isPreInEffectReady = true;
	}
	/// <summary>
	/// Returns instances whose playback has ended to the pool by turning them off and deactivating
	/// their objects. CMN_INPUT_DRAG_1 is left on, so a drag effect stays visible until it is
	/// stopped explicitly.
	/// </summary>
	public void Update()
	{
		for(int i = 0; i < m_Effect.Count;i++)
		{
			if(
				m_Effect[i] != null && 
				m_Effect[i].IsOn() && 
				!m_Effect[i].IsPlay() && 
				m_Effect[i].GetEffectType() != EffectType.CMN_INPUT_DRAG_1)
			{
				m_Effect[i].Off();
				m_Effect[i].GetGameObjIns().SetActive(false);
			}
		}
	}

	/// <summary>
	/// Takes the first idle instance of the type and plays it with the given position and rotation.
	/// It returns null when every instance is on or the type was never loaded, so callers must
	/// check the result.
	/// </summary>
	public Effect Start(EffectType type, Vector3 Pos, Quaternion Rot)
	{
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].Play(Pos, Rot);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	/// <summary>
	/// Same search as above; obj is passed to Play along with the position.
	/// </summary>
	public Effect Start(EffectType type, Vector3 Pos,GameObject obj = null)
	{
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].Play(Pos,obj);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	/// <summary>
	/// Same search, playing at explicit x, y and z coordinates.
	/// </summary>
	public Effect Start(EffectType type, float PosX, float PosY, float PosZ )
	{
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].Play(PosX, PosY, PosZ);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	/// <summary>
	/// Fallback instance remembered by Start(type, x, y) when no instance of that type is idle.
	/// </summary>
	Effect _lastCacheEffect = null;
	
	/// <summary>
	/// Stops the remembered instance and forgets it, so the next full-pool call picks the first
	/// busy instance again.
	/// </summary>
	public void ClearLastCacheEffect()
	{
		if(_lastCacheEffect!=null)
		{
			_lastCacheEffect.Stop();
		}
		_lastCacheEffect = null;
	}
	/// <summary>
	/// Unlike the other Start overloads, this one never returns null while the type has at least
	/// one instance: with no idle instance, it restarts a busy one.
	/// </summary>
	public Effect Start(EffectType type, float PosX, float PosY )
	{
		// A cached instance of another type is forgotten.
		if(_lastCacheEffect != null && _lastCacheEffect.GetEffectType() != type)
			_lastCacheEffect = null;
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].Play(PosX, PosY ,0);
				// An idle instance was found, so the fallback is not needed.
				_lastCacheEffect = null;
				return m_Effect[i];
			}
			else if(m_Effect[i].GetEffectType() == type && _lastCacheEffect==null)
			{
				_lastCacheEffect = m_Effect[i];
			}
		}
		// Example: two CMN_INPUT_TOUCH_1 instances, both on. The loop finds no idle one and caches
		// the first, which is then stopped and replayed at the new position with z 0.
		if(_lastCacheEffect == null)
			return null;
		_lastCacheEffect.Stop();
		_lastCacheEffect.Play(PosX, PosY ,0);
		return _lastCacheEffect;
	}
	
	/// <summary>
	/// Same search, playing with the instance's own defaults.
	/// </summary>
	public Effect Start(EffectType type)
	{
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].Play();
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	/// <summary>
	/// Fades the first idle instance in and plays it at z 0.
	/// </summary>
	public Effect StartTouchEffect(EffectType type, float PosX, float PosY)
	{
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].FadeIn();
				m_Effect[i].Play(PosX, PosY, 0);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	/// <summary>
	/// Converts the coordinates through DataMgr's NGUI conversion before playing.
	/// </summary>
	public Effect StartNGUI(EffectType type, float PosX, float PosY)
	{
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].Play(
					GameMgr.DataMgrIns().ToNGUIPosX(PosX), 
					GameMgr.DataMgrIns().ToNGUIPosY(PosY)
				);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//FadeIn対応版
	public Effect FadePlay(GameObject obj, float PosX, float PosY)
	{
		// Finds the pooled instance by its game object, whether on or off, then fades it in and
		// plays it at z 0. Returns null if the object is not in the pool.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].gameObject == obj)
			{
				m_Effect[i].FadeIn();
				m_Effect[i].Play(PosX, PosY, 0);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//FadeOut対応版
	public Effect FadeStop(GameObject obj)
	{
		// Finds the instance by its game object regardless of state and starts its fade-out.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].gameObject == obj)
			{
				m_Effect[i].FadeOut();
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//FadeOut対応版
	public Effect FadeStop(EffectType type)
	{
		// Fades out only the first running instance of the type.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == true)
			{
				m_Effect[i].FadeOut();
				return m_Effect[i];
			}
		}
		return null;
	
	}
	/// <summary>
	/// Stops only the first running instance of the type; other running copies keep playing. The
	/// null check skips entries whose Effect has been destroyed.
	/// </summary>
	public Effect Stop(EffectType type)
	{
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i] != null && m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == true)
			{
				m_Effect[i].Stop();
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//バフ用
	public Effect StartBuff(EffectType type, GameObject obj)
	{
		// Attaches the first idle instance to obj through PlayBuff.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].PlayBuff(obj);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//バフ用
	public Effect StartBuffForce(EffectType type, GameObject obj)
	{
		// Unlike StartBuff, this ignores IsOn, so it restarts the first instance of the type even
		// if that instance is already following another object.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type)
			{
				m_Effect[i].PlayBuff(obj);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//GameObjの向き用
	public Effect StartBuffLookAt(EffectType type, GameObject fromObject, GameObject toObject)
	{
		// Plays the first idle instance through StartLookAtEffect with both objects.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].StartLookAtEffect(fromObject, toObject);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//カメラの向き用
	public Effect StartBuffLookAtCamera(EffectType type, GameObject fromObject, Camera toCamera)
	{
		// Plays the first idle instance through StartLookAtCameraEffect with the object and the
		// camera.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].IsOn() == false)
			{
				m_Effect[i].StartLookAtCameraEffect(fromObject, toCamera);
				return m_Effect[i];
			}
		}
		
		return null;
	
	}
	
	//バフ用
	public Effect StopBuff(EffectType type, GameObject obj)
	{
		// Matches on the object the instance follows (GetChaseObjIns), so buffs of one type on
		// different objects are stopped independently.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].GetChaseObjIns() == obj && m_Effect[i].IsOn() == true)
			{
				m_Effect[i].StopBuff();
				return m_Effect[i];
			}
		}

		return null;
	
	}
	
	//実行中チェック
	public Effect CheckPlayBuff(EffectType type, GameObject obj)
	{
		// Returns the running instance of the type that follows obj, or null; nothing is started
		// or stopped.
		for(int i = 0;i < m_Effect.Count;i++)
		{
			if(m_Effect[i].GetEffectType() == type && m_Effect[i].GetChaseObjIns() == obj && m_Effect[i].IsOn() == true)
			{
				return m_Effect[i];
			}
		}

		return null;
	
	}
	
	/// <summary>
	/// A second call keeps the existing container. The instance is parented under GameMgr's
	/// m_GameManagerObj, and the prefab is unloaded after instantiation.
	/// </summary>
	public void SetupEffectContainer()
	{
		if(m_BattleEffectContainer != null)
			return;
		
		GameMgr.PrefabMgrIns().Load("Prefab/Container/_BattleEffectContainer");
		m_BattleEffectContainer = (GameObject)GameObject.Instantiate(GameMgr.PrefabMgrIns().Get("Prefab/Container/_BattleEffectContainer"));
		m_BattleEffectContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
		GameMgr.PrefabMgrIns().UnLoad("Prefab/Container/_BattleEffectContainer");
		
	}
	
	//エフェクトコンテナ削除
	public void DestroyBattleEffectContainer()
	{
		// Destroys the container object when one exists; the reference is cleared either way, so
		// SetupEffectContainer builds a new one next time.
		if(m_BattleEffectContainer != null)
		{
			GameObject.Destroy(m_BattleEffectContainer);
		}
		m_BattleEffectContainer = null;
	}
	
	//エフェクトコンテナ取得
	public GameObject GetBattleEffectContainer()
	{
		return m_BattleEffectContainer;
	}
	
	/// <summary>
	/// Uses the dictionary indexer, so a missing key throws KeyNotFoundException rather than
	/// returning null.
	/// </summary>
	public EffectBattle GetEffectBattle(string key)
	{
		return m_BattleEffect[key];
	}
	public EffectBattle GetEnemyEffectBattle(string key)
	{
		// Same indexer lookup on the enemy dictionary.
		return m_EnemyBattleEffect[key];
	}
}
