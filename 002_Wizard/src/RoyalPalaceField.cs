/*
 * Builds and animates the palace battle field, field id 4. Once the 3D field object is found, it
 * caches the model, an armor, a chandelier and two tapestries, their animators, and two armor
 * particle systems in the base class dictionaries. The opening, gimmick, shake and random-update
 * routines index those dictionaries by key, so run before the build callback fills them they would
 * throw on missing keys. The opening sweeps the camera and shows the armor. Tapped gimmicks play
 * one of two armor animations, shakes speed the tapestries up for three seconds, and a countdown
 * triggers a random tapestry motion every 20 to 40 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// フィールドのMatScriptクラス
/// </summary>
public class RoyalPalaceField : BackGroundBase
{
	public RoyalPalaceField() : base()
	{
	}

	/// <summary>
	/// フィールドIDを返す
	/// </summary>
	/// <returns> フィールドIDを返す </returns>
	public override int FieldId
	{
		get
		{
			//bf_plce_01 → 4 / int
			return 4;
		}
	}

	protected override void BattleFieldBuild()
	{
		// The build runs inside the callback ObjectChecker invokes for m_Str3DFieldPath; the found
		// field is then re-parented under the game manager object.
		BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, m_Str3DFieldPath, () =>
		{
			Field = GameObject.Find(m_Str3DFieldPath);
			Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			m_GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

			//オブジェクト取得
			m_FieldModel = Field.transform.FindChild("md_bf_plce_root").gameObject;
			m_FieldParticles = m_FieldModel.transform.FindChild("Particles04").gameObject;
			// The particle object is keyed by its own name. Dictionary.Add throws on a duplicate
			// key, so running this build twice on one instance fails.
			m_FieldObjDictionary.Add(m_FieldParticles.name, m_FieldParticles);
			m_FieldObjDictionary.Add("chandelier", m_FieldModel.transform.FindChild("md_bf_plce_01_chandelier").gameObject);
			m_FieldObjDictionary.Add("armor", m_FieldModel.transform.FindChild("md_bf_plce_01_armor").gameObject);
			m_FieldObjDictionary.Add("tapestry_a", m_FieldModel.transform.FindChild("md_bf_plce_01_tapestry_a").gameObject);
			m_FieldObjDictionary.Add("tapestry_b", m_FieldModel.transform.FindChild("md_bf_plce_01_tapestry_b").gameObject);
			//アニメーター追加
			m_FieldAnimatorDictionary.Add("armor", m_FieldObjDictionary["armor"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("chandelier", m_FieldObjDictionary["chandelier"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("tapestry_a", m_FieldObjDictionary["tapestry_a"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("tapestry_b", m_FieldObjDictionary["tapestry_b"].GetComponent<Animator>());
			//パーティクル追加
			m_FieldParticleSystemDictionary.Add("armor_threat", m_FieldParticles.transform.FindChild("armor_threat").GetComponent<ParticleSystem>());
			m_FieldParticleSystemDictionary.Add("armor_demo", m_FieldParticles.transform.FindChild("armor_demo").GetComponent<ParticleSystem>());

			// Keys are copied to a list so every cached object can be collected by index and given
			// the UI particle shader.
			List<string> key = new List<string>(m_FieldObjDictionary.Keys);
			List<GameObject> objList = new List<GameObject>();
			for (int i = 0; i < m_FieldObjDictionary.Count; i++)
			{
				objList.Add(m_FieldObjDictionary[key[i]]);
			}
			// IsLoadDone turns true only in this completion callback, after the
			// SetShaderGlobalColorBG component is found.
			GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(objList, () => {
				SetShaderGlobalColorBG = Field.transform.FindChild("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				IsLoadDone = true;
			}, true, true);
		}));
	}
	public override void StartFieldSetEffect(Vector3 pos)
	{
		GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_FIELD_SET_4, pos);
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		// Areas 1 and 2 get their own tap effect; any other area id gets only the base behaviour.
		switch (areaId) {
		case 1:
			GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_FIELD_TAP_4_1, pos);
			break;
		case 2:
			GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_FIELD_TAP_4_2, pos);
			break;
		}
	}

	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySeByStr(string.Format("se_field_{0}_appear_1", m_Str3DFieldNo), "se_field_" + m_Str3DFieldNo);
		// Idle tapestry speed is 0.4 plus up to 0.2, giving 0.4 to 0.6, and the first random
		// motion waits 20 seconds.
		m_FieldAnimatorDictionary["tapestry_a"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		m_FieldAnimatorDictionary["tapestry_b"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		m_RandomActionTime = 20f;

		//カメラ開始位置
		m_BattleCamera.m_Camera.transform.localPosition = new Vector3(-460f, 85f, -100f);
		m_BattleCamera.m_Camera.transform.localRotation = Quaternion.Euler(new Vector3(-25f, -97f, 93f));
		// The camera sweeps for 2 s. The armor threat starts 0.5 s in, and 1.5 s later, as the
		// sweep ends, the camera zooms for 1 s. After a 1 s delay it eases back to the battle
		// position and rotation.
		iTween.MoveTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash("position", new Vector3(880, -545, -50), "time", 2f,
			"islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash("rotation", new Vector3(-25, -97, 93), "time", 2f,
			"islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(0.5f);

		//鎧を見せる
		m_FieldAnimatorDictionary["armor"].SetTrigger("Threat");
		m_FieldParticleSystemDictionary["armor_threat"].Play();
		yield return new WaitForSeconds(1.5f);

		//カメラをアップ
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
		iTween.MoveTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash("position", new Vector3(240, -250, -400), "time", 1f,
			"islocal", true, "easetype", iTween.EaseType.easeInExpo));
		iTween.RotateTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash("rotation", new Vector3(-5, -5, 40), "time", 1f,
			"islocal", true, "easetype", iTween.EaseType.easeInExpo));
		iTween.MoveTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash("position", m_BattleCamera.BattleCameraPos, "time", 1f, "delay", 1f,
			"islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.RotateTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash("rotation", m_BattleCamera.BattleCameraRot, "time", 1f, "delay", 1f,
			"islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		switch (obj.tag)
		{
			case "FieldGimic1":
				// The tag's counter works as a busy flag: it is 1 while an animation plays, so
				// taps during it are ignored, and it is reset to 0 afterward.
				if (m_GimicCntDictionary[obj.tag] == 0)
				{
					m_GimicCntDictionary[obj.tag]++;
					// Integer Random.Range excludes its upper bound, so rnd is 1 or 2. It picks
					// the threat (1 s) or the demo (7.1 s) and the matching sound name.
					int rnd = UnityEngine.Random.Range(1, 3);
					//se_field_01_gim_1
					GameMgr.GetIns().GetSoundMgrIns().PlaySeByStr(string.Format("se_field_{0}_gim_{1}", m_Str3DFieldNo, rnd), "se_field_" + m_Str3DFieldNo);
					switch (rnd)
					{
						//鎧を見せる
						case 1:
							m_FieldAnimatorDictionary["armor"].SetTrigger("Threat");
							m_FieldParticleSystemDictionary["armor_threat"].Play();
							yield return new WaitForSeconds(1f);
							break;
						//デモ
						case 2:
							m_FieldAnimatorDictionary["armor"].SetTrigger("Demo");
							m_FieldParticleSystemDictionary["armor_demo"].Play();
							yield return new WaitForSeconds(7.1f);
							break;
					}
					m_GimicCntDictionary[obj.tag] = 0;
				}
				break;
		}
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldShake()
	{
		m_FieldAnimatorDictionary["armor"].SetTrigger("Shake");
		m_FieldAnimatorDictionary["chandelier"].SetTrigger("Shake");
		// During a shake the tapestries run at 0.8 to 1.2, twice the idle range, for 3 s, then
		// drop back to 0.4 to 0.6.
		m_FieldAnimatorDictionary["tapestry_a"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["tapestry_b"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["tapestry_a"].SetTrigger("Shake");
		m_FieldAnimatorDictionary["tapestry_b"].SetTrigger("Shake");
		yield return new WaitForSeconds(3f);
		m_FieldAnimatorDictionary["tapestry_a"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		m_FieldAnimatorDictionary["tapestry_b"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		yield return new WaitForSeconds(0f);
	}

	public override void UpdateFieldRandom()
	{
		if (IsFieldRandom)
		{
			// Counts down by frame time only while IsFieldRandom is set. At zero or below, both
			// tapestries get LoopRandom and the next wait is 20 to 40 s; for example, Random.value
			// 0.5 gives 30 s.
			m_RandomActionTime -= Time.deltaTime;
			if (m_RandomActionTime <= 0)
			{
				m_FieldAnimatorDictionary["tapestry_a"].SetTrigger("LoopRandom");
				m_FieldAnimatorDictionary["tapestry_b"].SetTrigger("LoopRandom");
				m_RandomActionTime = UnityEngine.Random.value * 20f + 20f;
			}
		}
	}
}
