/*
 * Arena battlefield (field id 9) built on BackGroundBase: it hooks up the loaded 3D field, plays
 * arena-specific set and tap effects, and runs a scripted camera opening. BattleFieldBuild must
 * finish first, because the opening plays the "opening" particle system that the build registers.
 * IsLoadDone turns true only after the particle shader pass completes. The opening coroutine flies
 * the camera along a curve, then eases it back to the battle camera pose. The gimmick and shake
 * coroutines do no visible work and yield once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaField : BackGroundBase {

    private static Dictionary<string, int> hrh;

    public override int FieldId
    {
        get
        {
            return 9;
        }
    }

    protected override void BattleFieldBuild()
    {
        // The build runs on the shared BattleCoroutine host, and all the setup happens in the
        // callback passed to ObjectChecker, which looks the field object up by m_Str3DFieldPath.
        BattleCoroutine.GetInstance().StartCoroutine( ObjectChecker( 0.5f, m_Str3DFieldPath, () => 
        {
            Field = GameObject.Find(m_Str3DFieldPath);
            // Parenting under the game manager object makes the field follow that object's
            // transform and be destroyed with it.
            Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            m_GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

            m_FieldModel = Field.transform.FindChild("md_bf_arna_root").gameObject;

            m_FieldParticles = m_FieldModel.transform.FindChild("Particles09").gameObject;
            // Dictionary.Add throws on a duplicate key, so this callback must not run twice
            // against the same dictionaries.
            m_FieldObjDictionary.Add(m_FieldParticles.name, m_FieldParticles);
            m_FieldParticleSystemDictionary.Add("opening", m_FieldParticles.transform.FindChild("opening").GetComponent<ParticleSystem>());

            // Keys are copied to a list so the objects can be read by position, and every
            // registered object goes to the shader pass, not just the particles.
            List<string> keylist = new List<string>(m_FieldObjDictionary.Keys);
            var ObjList = new List<GameObject>();
            for (int i = 0; i < m_FieldObjDictionary.Count; i++)
            {
                ObjList.Add(m_FieldObjDictionary[keylist[i]]);
            }
            GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(ObjList, () => 
            {
                SetShaderGlobalColorBG = Field.transform.FindChild("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                // This flag is set last, so a true IsLoadDone means both the lookups and the
                // shader pass are finished.
                IsLoadDone = true;        
            }, true, true);
        }));
    }

    public override void StartFieldSetEffect(Vector3 pos)
    {
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_FIELD_SET_9, pos, null);
    }

    public override void StartFieldTapEffect(int areaId, Vector3 pos)
    {
        base.StartFieldTapEffect(areaId, pos);

        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_FIELD_TAP_9_1, pos, null);
    }

    protected override IEnumerator RunFieldOpening()
    {
        GameMgr.GetIns().GetSoundMgrIns().PlaySeByStr(string.Format("se_field_{0}_appear_1", m_Str3DFieldNo), "se_field_" + m_Str3DFieldNo);
        m_FieldParticleSystemDictionary["opening"].Play();
        //カメラ位置移動
        m_BattleCamera.m_Camera.transform.localPosition = new Vector3(2700, -880, 300);
        m_BattleCamera.m_Camera.transform.localRotation = Quaternion.Euler(new Vector3(-19, -90, 90));

        // Cubic Bezier path from the camera's start position, through two control points, to the
        // end point.
        Vector3[] path = MotionUtils.GetBezierCubic(new Vector3(2700, -880, 300), new Vector3(1700, -550, -220), new Vector3(700, -200, 20), new Vector3(-240, -190, -70),10);
        iTween.MoveTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash(
            "path", path,
            "movetopath", false,
            "time", 2f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutQuad
        ));
        // A 1 s delay plus a 1 s duration makes this turn finish together with the 2 s move.
        iTween.RotateTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash(
            "rotation", new Vector3(-37, -117, 107),
            "time", 1f,
            "delay", 1f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutQuad
        ));

        // Waits for the fly-in to end before the zoom-out tweens start.
        yield return new WaitForSeconds(2f);

        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
        iTween.MoveTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash(
            "position", m_BattleCamera.BattleCameraPos,
            "time", 2f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutExpo
        ));
        iTween.RotateTo(m_BattleCamera.m_Camera.gameObject, iTween.Hash(
            "rotation", m_BattleCamera.BattleCameraRot,
            "time", 2f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutExpo
        ));
        // Ends the coroutine a frame later, while the 2 s zoom-out is still running.
        yield return new WaitForSeconds(0f);
    }

    protected override IEnumerator RunFieldGimic(GameObject obj)
    {
        switch (obj.tag)
        {
            case "FieldGimic1":
                // The indexer throws if this tag has no count entry; any other tag does nothing.
                int cnt = m_GimicCntDictionary[obj.tag];
                break;
        }

        yield return new WaitForSeconds(0f);
    }

    protected override IEnumerator RunFieldShake()
    {
        yield return new WaitForSeconds(0f);
    }
}
