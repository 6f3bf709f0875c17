/*
 * Holds the battle data for one effect, building on EffectIdx: a move type, a CriAtom sound
 * source, a stored start position and, for solid-engine effects, an Animation. Start acts only
 * when engineType is SOLID, and then fills AnimationObj from the children if it is still unset.
 */
using UnityEngine;
using System;

public class EffectBattle : EffectIdx {

    /// <summary>
    /// 移動タイプ
    /// NEAR=アクティブカード生成場所から近いアクター
    /// MID=中央に配置したアクターを含める
    /// HERO=自ヒーローを含める
    /// AUTO=文字列記載
    /// </summary>
    [HideInInspector]
    public EffectMgr.MoveType moveType;
    /// <summary>
    /// 起動したCriAtomを音源とするAudioSource
    /// </summary>
    [HideInInspector]
    public CriAtomSource ECriAtomSource;
    /// <summary>
    /// 取得する予定のボール座標
    /// </summary>
    private Vector3 FromPos;

    // ソリッド専用-------------------------------- start
    /// <summary>
    /// エフェクトファイルから取得したデータを格納
    /// </summary>
    public Animation AnimationObj;
    [HideInInspector]
    public EffectMgr.EngineType engineType { set; get; }
    // ソリッド専用-------------------------------- end

    [Obsolete]
    public void PlaySummon(BattleCardBase card, Vector3 p0) {
        FromPos = p0;
        this.gameObject.transform.position = FromPos;
    }

    void Start () {
        switch (engineType) {
            case EffectMgr.EngineType.SOLID:
                // An AnimationObj assigned beforehand is kept. The child search runs only when the
                // field is null, and it also checks this object itself.
                if (AnimationObj == null) { AnimationObj = transform.GetComponentInChildren<Animation>(); }
                break;
        }
	}
}
