namespace Wizard.Battle.UI
{
    /// <summary>
    /// Values after Null are implicit: Turn is 1, MulliganChanged 2, and so on. Inserting or
    /// reordering entries renumbers every later one, so add new entries at the end.
    /// </summary>
    public enum LogType
    {
        Null = 0,       //使用しないTypeやエラー等に使用

        Turn,              //ターン変更
        MulliganChanged,   //マリガン

        BuffAdd,        //バフにより加算  　攻撃力＋
        BuffMultiply,   //バフにより倍化　　攻撃力×
        BuffSetAttack,  //バフにより指定数値にセット　攻撃力=
        BuffSetLife,    //バフによりライフセット
        BuffInHandAdd,  //コストや攻撃力、HPがバフによって変更された
        Gain,           //ガイン
        AttachSkill,    //アタッチスキル起動

        Heal,
        HealSkill,

        Damage,         //指定ダメージ

        CantAttack,     //攻撃済み
        ChantCount,     // チャントカウントが変動
        AttackCountRecovery, //攻撃回数が回復

        ChangeDeck,     //デッキ変換BattleReactionLog
        Attack,         //攻撃BattleReactionLog
        AttackCounter,  // 根性発動

        Metamorphose,   //ユニーク合体素体変更
        UniteMaterial,  //ユニーク合体

        Play,           //プレイ
        Summon,         //召喚トークン
        WhenPlay,       //共通スキル起動
        WhenDestroy,    //共通スキル起動
        OtherEffect,    //ダメージやバフの後に起こる、その他の動き
        EP,             //エナジーポイントの状態が変化
        PP,             //パワーポイントの状態が変化
        DrawToken,      //特にプレイヤーが何かしたわけでもないが、特定のスキルトリガー等でトークンが引かれた

        DrawCard,       //ドロー
        ReturnCard,     //カードを手札へ戻す
        Discard,        //破棄
        BanishHand,     //手札から除外
        BanishDeck,     // デッキから除外

        Destroy,        //破壊
        Banish,         //除外
        Evolution,      //スピリット進化
        EvolutionSkill, //スピリット進化時の付与効果
        ChangeCemetery, //墓地回収

        /// <summary>
        /// Removing these unused entries would also shift the numbers of every entry after them.
        /// </summary>
        AwakeBySkill,       // スキル起動により、スキルで覚醒(使われなくなったため、補填されません)
        AwakeByTurnStart,   // スタートフェイズ(ターン開始)で覚醒
        BerserkBySkill,     // スキル起動により、スキルで狂化(使われなくなったため、補填されません)
        BerserkByWar,       // ターン終了時の戦意の期待にて、狂化

        Necromance,     //ネクロマンス
        Lose,           //敗北

        ChangeClan,         // 変化クラン
        ChangeTribe,        // 変化トライブ
        ChangePlayCount,    // PlayCountの変更
    }
}
