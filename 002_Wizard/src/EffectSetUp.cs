/*
 * When a GameMgr instance exists, Start passes this object and its isBattle and isField flags to
 * the effect manager's UI particle shader setup. That setup's callback sets isFinished.
 */
using UnityEngine;

/// <summary>
/// バトル時、演出後のパーティクルシェーダーを調整するクラス
/// ゲームオブジェクト生成時、起動
/// </summary>
public class EffectSetUp : MonoBehaviour {

    public bool isBattle = false;
    public bool isField = false;
    public bool isFinished = false;

    // Use this for initialization
    void Start () {
        if (GameMgr.GetIns() != null) {
            this.gameObject.SetActive(true);
            GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(this.gameObject, () => { isFinished = true; }, isBattle, isField);
        }
    }
}
