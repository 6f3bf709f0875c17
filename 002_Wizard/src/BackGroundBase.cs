using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle field behind the board: builds the field model, plays its opening, its tap and
/// shake reactions and its gimmicks, and starts the battle BGM.
/// </summary>
public abstract class BackGroundBase
{
	/// <summary>Folder under Resources that holds the field prefabs.</summary>
	public const string FIELD_RESOURCE_FOLDER = "Battle/Field/";

	protected BattleCamera m_BattleCamera;
	/// <summary>Two-digit field number used in sound names, e.g. "04".</summary>
	protected string m_Str3DFieldNo;
	/// <summary>Name of the field object in the scene, e.g. "bf_04".</summary>
	protected string m_Str3DFieldPath;

	protected GameObject Field;
	protected GameObject m_FieldModel;
	protected GameObject m_FieldParticles;
	protected string[] m_GimicAudioList;

	protected readonly Dictionary<string, GameObject> m_FieldObjDictionary = new Dictionary<string, GameObject>();
	protected readonly Dictionary<string, Animator> m_FieldAnimatorDictionary = new Dictionary<string, Animator>();
	protected readonly Dictionary<string, ParticleSystem> m_FieldParticleSystemDictionary = new Dictionary<string, ParticleSystem>();
	/// <summary>Per gimmick tag, how many runs are in progress.</summary>
	protected readonly Dictionary<string, int> m_GimicCntDictionary = new Dictionary<string, int>
	{
		{ "FieldGimic1", 0 },
		{ "FieldGimic2", 0 },
		{ "FieldGimic3", 0 },
	};

	/// <summary>Seconds until the next idle animation of the field.</summary>
	protected float m_RandomActionTime;

	protected BackGroundBase()
	{
	}

	/// <summary>The field number of the battle3dfield master.</summary>
	public abstract int FieldId { get; }

	/// <summary>Set once the field model is found and its shaders are ready.</summary>
	public bool IsLoadDone { get; protected set; }

	/// <summary>While set, UpdateFieldRandom plays the field's idle animations.</summary>
	public bool IsFieldRandom { get; set; }

	/// <summary>The background dimmer of the field; null until the field is built.</summary>
	public SetShaderGlobalColorBG SetShaderGlobalColorBG { get; protected set; }

	/// <summary>
	/// Places the field in the scene and starts building it. IsLoadDone turns true once built.
	/// </summary>
	public virtual void Setup(BattleCamera battleCamera)
	{
		m_BattleCamera = battleCamera;
		m_Str3DFieldNo = FieldId.ToString("00");
		m_Str3DFieldPath = "bf_" + m_Str3DFieldNo;

		var prefab = Resources.Load<GameObject>(FIELD_RESOURCE_FOLDER + m_Str3DFieldPath);
		var fieldObject = prefab == null ? new GameObject(m_Str3DFieldPath) : UnityEngine.Object.Instantiate(prefab);
		fieldObject.name = m_Str3DFieldPath;

		BattleFieldBuild();
	}

	/// <summary>Finds the field's parts once the field object is in the scene.</summary>
	protected abstract void BattleFieldBuild();

	protected abstract IEnumerator RunFieldOpening();
	protected abstract IEnumerator RunFieldGimic(GameObject obj);
	protected abstract IEnumerator RunFieldShake();

	/// <summary>
	/// Waits, checking every interval seconds, until an object of that name is in the scene, then
	/// runs onFound.
	/// </summary>
	protected IEnumerator ObjectChecker(float interval, string objectName, Action onFound)
	{
		while (GameObject.Find(objectName) == null)
		{
			yield return new WaitForSeconds(interval);
		}
		if (onFound != null)
		{
			onFound();
		}
	}

	public void PlayBgm()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlayBGM(Bgm.BGM_TYPE.BATTLE);
	}

	/// <summary>The field's entrance at the start of the battle, with the battle BGM.</summary>
	public void StartFieldOpening()
	{
		PlayBgm();
		IsFieldRandom = true;
		BattleCoroutine.GetInstance().StartCoroutine(RunFieldOpening());
	}

	public void StartFieldGimic(GameObject obj)
	{
		if (obj == null || !m_GimicCntDictionary.ContainsKey(obj.tag))
		{
			return;
		}
		BattleCoroutine.GetInstance().StartCoroutine(RunFieldGimic(obj));
	}

	public void StartFieldShake()
	{
		BattleCoroutine.GetInstance().StartCoroutine(RunFieldShake());
	}

	/// <summary>Effect where a card lands on the field.</summary>
	public virtual void StartFieldSetEffect(Vector3 pos)
	{
	}

	/// <summary>Reaction to a tap on an empty part of the field; areaId 1 is the near side.</summary>
	public virtual void StartFieldTapEffect(int areaId, Vector3 pos)
	{
	}

	/// <summary>Called every frame; fields with idle animations run them here.</summary>
	public virtual void UpdateFieldRandom()
	{
	}
}
