namespace Wizard.Battle.UI
{
    /// <summary>
    /// Values are explicit, so a new entry needs the next free number placed before Max.
    /// </summary>
    public enum SkillGainType
    {
        Null = 0, //該当するものなし

        Drain = 1, //ドレイン
        Guard = 2, //ガード
        IgnoreGuard = 3, //無視ガード
        Killer = 4, //キラー
        NotBeAttacked = 5, //不可触		
        Quick = 6, //クイック
        Rush = 7, //ラッシュ		
        Sneak = 8, //スニーク
        AddDamage = 9, //ダメージ数値
        ShieldAll = 10, //被攻撃数値（ベース攻撃力ダメージ以上受けた場合なし）
        ShieldSkill = 11, //被スキル数値	
        Untouchable = 12, //呪文対象にしない
        AttackCount = 13, //攻撃可能回数バフ時
        RemoveByDestroy = 14, // 戦闘破壊時の除外

        Indestructible = 15,    // 不滅(スキルとしてはこちらを参照。)
        CantActivateFanfare = 16,   //アタッチスキル(ファンファーレ)を発動しない(スキルとしてはこちらを参照)

        DontConsumeNecromance = 17, //ネクロマンス回避

        ForceAttack = 18, //強制攻撃
        ForceSkillTarget = 19, //強制スキルターゲット

        Independent = 20, //孤高

        DamageMaxClipping = 21, // スキルダメージ最大値固定
        TurnStartFixedPP = 22, // ターン開始時のPP減少を固定する
        /// <summary>
        /// Max takes 23, one past TurnStartFixedPP, and counts the values from Null up.
        /// </summary>
        Max,
    }
}
