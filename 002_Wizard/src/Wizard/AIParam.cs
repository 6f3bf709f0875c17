using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Values are implicit: WEAK is 0, MIDDLE 1 and STRONG 2. Inserting a level between them shifts
    /// every value after it.
    /// </summary>
    public enum AI_LOGIC_LV
    {
        WEAK,
        MIDDLE,
        STRONG,
    }

    /// <summary>
    /// None is pinned to 0, so default(AIPolicyType) and a zeroed field both read as None. The rest
    /// count up from there, so PlayptnBonus here is 8.
    /// </summary>
    public enum AIPolicyType
    {
        None = 0,			/// なし
			BaseEvoPenalty,		/// 進化行動に対する基礎ペナルティ
			EvoPenalty,			/// 進化行動に対するペナルティ
			ModUnitRate,		/// 剣士の値の変動
			UnitBonus,			/// ユニットへのボーナス
			ResultBonus,		/// 試合終了時のボーナス
			BreakRate,			/// ロスト時の値の変動
			ClassAttackRate,	/// 教師攻撃時の補正
			/// <summary>
			/// This has the same name as AIPlayTagType.PlayptnBonus but a different number (8 here,
			/// 16 there). Casting the number from one enum to the other does not carry the meaning
			/// across.
			/// </summary>
			PlayptnBonus,		/// 行動パターンへのボーナス
			EmoOnTurnEnd,		/// ターン終了時の感情値変動
			EmoOnTurnStart,		/// ターン開始時の感情値変動
    }

    /// <summary>
    /// Unlike AIPolicyType, None is the last member, not 0. So default(AIPlayTagType) and a zeroed
    /// field read as PlayBonus.
    /// </summary>
    public enum AIPlayTagType
    {
        /// <summary>
        /// Values are implicit. Inserting a tag anywhere shifts every later value, and only adding
        /// after the last member leaves existing numbers unchanged.
        /// </summary>
        PlayBonus = 0,			/// 場に出すボーナス
			PlayBonusRate,		/// 場に出すボーナスレート
			FanfareBonus,		/// ファンファーレは余りボーナス
			IgnoreFanfareBonus,	/// ファンファーレは余りボーナスの無視
			FastEvo,			/// 早回し進化
			EvoBonus,			/// 進化時のボーナス
			MemberEvoBonus,		/// 自軍進化時のボーナス
			EnemyEvoBonus,		/// 敵軍進化時のボーナス
			NecroBonus,			/// ネクロマンス時のボーナス
			MetamorphoseBonus,	/// メタモルフォーゼ生成時のボーナス

            BattleBonus,		/// 戦闘時のボーナス
			BattleBonusRate,	/// 戦闘時のボーナスレート
			ClashBonus,			/// 交戦時のボーナス
			ClashDestroy,		/// 交戦で破壊可能
			ClashDebuff,		/// 交戦でデバフ対象
			AttackDamage,		/// こっちにダメージが来る攻撃
			PlayptnBonus,		/// 行動パターンへのボーナス
			Priority,			/// 優先度
			ClassAttackBonusE,	/// 相手の教師攻撃時のボーナス
			PlayoutAttackBonus,	/// プレイアウト時の攻撃補正（期待値）
			PlayoutDamageBonus,	/// プレイアウト時の攻撃補正（定数値）
			PlayoutEvoDamageBonus,		/// プレイアウト時の進化攻撃補正（定数値）
			ExcludePlayoutSimulation,	/// プレイアウト時にシミュレーションから除外。
			SpaceRequired,		/// 設置面が必要
			EvoSpaceRequired,	/// 自身の進化に設置面が必要
			NecroSpaceRequired,	/// ネクロマンスに設置面が必要
			FillSpace,			/// 設置面を埋める

            CostBonus,			/// cost操作
			Grave,				/// 墓地に送られるボーナス
			PlayLimit,			/// 設置制限
			MulliganKeep,		/// マリガン時に残すか
			MulliganChange,		/// マリガン時に選択して残す
			TurnStartAttack,	/// ターン開始時に攻撃
			HandPlus,			/// 手札追加
			PlayPlus,			/// プレイ可能枠追加
			EvoHandPlus,		/// 素進化の手札枠追加
			OneCostKeep,		/// 設置を片方のコストで剣士のみに限定
			NoNormalEvo,		/// 素進化を行わない

            Break,				/// 破壊からの置き換え
			BreakDestroy,		/// 破壊から破壊への置き換え
			BreakDamage,		/// 破壊からダメージへの置き換え
			TurnEndDestroy,		/// ターン終了時の破壊
			TurnEndBanish,		/// ターン終了時の消滅
			TurnEndDamage,		/// ターン終了時のダメージ
			TurnEndHeal,		///	ターン終了時の回復
			PlaySkip,			/// 行動生成のスキップ
			PlaySkipWithEvo,	/// 行動生成のスキップ（進化を含めて）
			PlaySkipEnemy,		/// 別の敵の行動生成のスキップ
			CandidateSkip,		/// 候補からスキップ
			Target,				/// 対象指定
			IgnoreTarget,		/// 対象外
			IgnoreTargetRange,	/// 射程範囲に該当する対象外
			MemberBattleBonus,	/// 味方への戦闘時のボーナス

            MemberBattleBonusRate,	/// 味方への戦闘時のボーナスレート
			EnemyBattleBonus,		/// 敵への戦闘時のボーナス
			EnemyBattleBonusRate,	/// 敵への戦闘時のボーナスレート
			MemberPlayBonus,		/// 味方に出すボーナス
			MemberPlayBonusRate,	/// 味方に出すボーナスレート
			AllyPlayBonus,			/// 自分に出すボーナス
			EnemyPlayBonus,			/// 敵に出すボーナス
			MemberBreakBonus,		/// 味方へのロスト時のボーナス
			ReincarnationSimulation,	/// 輪廻時のシミュレーション関連	
			ForceTargetEvo,		/// 未進化対象の進化を匂わせる

            EngagePreSelfBuff,	/// 戦闘前に自分へのバフ
			EngagePreDamage,	/// 戦闘前に攻撃対象へのダメージ
			EngagePreDebuff,	/// 戦闘前に攻撃対象へのデバフ
			EngagePreBuff,		/// 戦闘前に自分へのバフ
			EngagePostRecover,	/// 戦闘後に回復
			DamageToAlly,		/// 与えるダメージを味方に
			BreakFirst,			/// 破壊内プレイを先頭に
			BreakLast,			/// 破壊内プレイを最後尾に
			BanishLossLimit,	/// 消滅のロス抑制
			DoNotAttack,		/// 攻撃禁止。

            SneakCancelPenalty,	/// 対象に出すとスニークキャンセルの可能性について減点する。
			AllySneakCancelPenalty,/// 対象に出すとスニークキャンセルの可能性について減点する。（味方のみ）
			BounceBonus,		/// 手札に
			HealLeader,			/// リーダー回復追加
			HealLeaderBonus,	/// リーダー回復ボーナス
			ForceTurnEndAttack,	/// 喜怒哀楽初期化用ターン終了時の通常攻撃強制
			Discard,			/// 捨てるモーション
			DiscardBonus,		/// 捨てるモーション減点無視
			DelayAttack,		/// 攻撃後露払い
			BreakBeforePlay,	/// 設置前の破壊
			TurnEndRandomDamage,	/// ターン終了時ランダムダメージ
            DestroyAttackerAtTurnEnd,	///TurnEnd時自身が相手の攻撃対象の場ユニットに破壊されるか

            ProtectLeader,
            AddBaseStats,
            ChoiceAndRandom,
            BreakRandomSelect,
            EvalSimulation,
            SortBySimulation,
            GiveSkill,
            SetFutureLethal,
            ForceTargeting,
            ClashSkill,
            CountdownShield,
            EventBuff,

            AttachTag,
            
            AllyClashDamage,    //!< 味方が交戦相手にダメージを与えた時のボーナス
            AddLastwordToken,  //!< ラストワードのトークンを置く
            FanfareToken,      //!< ファンファーレのトークンを置く

            PlayToken,      //!< 出したときのトークンを置く（トークン専用）
            ActivateTokenEvolution,     //!< トークン化能力（スキルをトークンに与える）を有効化（アリーナトークン専用）
            RemoveTokenSkill,           //!< 所有しているトークンのスキルを除去
                                        /// Tagによってとって変わる項目がある項目

            CantBeAttacked,         /// 攻撃指定されない
            Necromance,             ///  ネクロマンスを評価の反映ON/OFF
            RemoveSkill,            /// スキルを消す
            AttackableClass,        /// 教師を攻撃可能にする

            ClashBuff,      //!<交戦時バフ
            PlayptnBaseStatsRate,   //!< ステータス割合ボーナス

            EmoteOnPlay,        //!< 場に出したときの表現
            EmoteOnEvo,         //!< 進化したときの表現
            EmoteOnAtk,         //!< 攻撃したときの表現
            EmoteOnDestroy,     //!< 破壊したときの表現
            EmoteOnReturn,      //!< 手札に戻したときの表現
            EmoteOnTurnEnd,     //!< ターン終了時の表現

            /// <summary>
            /// Its value equals the number of tags listed above it, so it moves whenever a tag is
            /// added earlier in the list.
            /// </summary>
            None,
    }

        /// 数値属性定義
    public enum AIScriptTokenVariableType
    {
        /// <summary>
        /// NONE is 0 and is the default. The numeric members come first and the flag members (from
        /// TARGET_ID on) follow, but all share one numbering.
        /// </summary>
        NONE,
        NOW_TURN,
        COUNTDOWN,
        BANISH_MAX,
        NECRO_BANISH_MAX, //!< 墓地破綻最大数
        EVO_BANISH_MAX,      //!< 進化消滅
        REINCARNATION_MAX,   //!< 輪廻消滅
        HEAL_MAX,
        UNIT_TOTAL_DAMAGE,      //!<　与ダメージ累計
        SPELL_NUM_HANDPTN,   //!< 手札に置いて呪文を使う組み合わせが可能な時のみ（宝を覗く人）
        SPELLBOOST,
        FIELD_SPACE,         //!< 設置面の残り数

        MEMBER_UNIT_MIN,     //!< 自軍ユニット体数（防御側）
        MEMBER_UNIT_MAX,     //!< 攻撃する場合攻撃側に置き換わる
        ALLY_UNIT_MIN,      //!< 自軍ユニット体数（攻撃側）
        ALLY_UNIT_MAX,      //!< 防御する場合防御側に置き換わる
        ALLY_ATTACKABLE_MIN, //!< 攻撃できる自軍ユニット体数（攻撃側）
        ALLY_ATTACKABLE_ATK_MAX, //!< 攻撃できる自軍ユニット体数（攻撃側）の最大攻撃力
        ALLY_NON_ATTACKABLE_ATK_MAX, //!< 攻撃できない自軍ユニット体数（攻撃側）の最大攻撃力

        ALLY_INPLAY_TOTAL, //!< 自軍ユニットの総数
        ENEMY_INPLAY_TOTAL, //!< 敵軍ユニットの総数
        ENEMY_INPLAY_AVERAGE, //!< 敵の展開数の平均
        ENEMY_UNIT_MIN,      //!< 敵ユニット体数（防御側）
        ENEMY_UNIT_MAX,      //!< 敵ユニット体数（攻撃側）
        HAND_COUNT_E,        //!< 敵の手札数

        PLAYPTN_COUNT,      //!< 出す組み合わせの数
        PLAYPTN_TOTAL_SPACE,//!< 出す組み合わせで消費する合計設置面

        MEMBER_MAX_ATK,  //!< 攻撃側のユニットのATK。完全に特殊な変数名なので、汎用的な変数には出来ないかもしれない
        MEMBER_ATK_SUM,  //!< ユニットのATK総数。組み合わせの計算時に参照するぐらいしか使い方が分からない
        INPLAY_ATTACK_SUM_TO_LEADER, //!< 場に攻撃できるユニットの攻撃力の総和（防御側リーダーを攻撃）
        ATTACK_TARGET_ATK_MAX, //!< 攻撃している対象のATK（交戦じゃない攻撃だけ参照できる
        ENEMY_ATK_SUM,  //!< 敵ユニットのATK総和。攻撃側の
        GRAVE_COUNT,     //!< ネクロマンス候補の宝のカウント
        GRAVE_COUNT_E,     //!< ネクロマンス候補の敵宝のカウント
        PLAYED_COUNT,    //!< 場に出されたモノの数
        ALLY_MAX_PP,        //!< 所持PP
        ENEMY_MAX_PP,        //!< 敵の所持PP
        REST_PP,            //!< 残PP
        ALLY_EP,            //!< 所持進化ポイント
        ENEMY_EP,            //!< 敵の所持進化ポイント
        COST,               //!< idで指定した宝のcost
        OWN_ATK,                //!< 自身の（バフ等を含めない）ATK
        OWN_EVO_ATK,             //!< 自身の進化元の（バフ等を含めない）ATK
        OWN_LIFE,                //!< 自身の（バフ等を含めない）LIFE
        OWN_EVO_LIFE,             //!< 自身の進化元の（バフ等を含めない）LIFE
        OWN_COST,             //!< 自身の（バフ等を含めない）コスト
        COUNTER_LOSS_MAX,   //!< 反撃ダメージ最大値
        DISCARD_COUNT,          //!< 手札から置いた宝の数（直前状態）
        KILLER_ATTACK_VALUE, //!< キラー計算用 attack変数。


        /// フラグ属性定義
        TARGET_ID,
        /// <summary>
        /// The TARGET_ID just above is 49 here. AIScriptTokenArgType.TARGET_ID is 69; they are
        /// separate types with the same name.
        /// </summary>
        IS_EVO_TURN,        //!< 進化ターンであるか
        IS_ABLE_EVO,        //!< 進化出来る状態か
        IS_F_ADV,           //!< F_アドバンテージ
        IS_F_DISADV,        //!< F_ディスアドバンテージ
        IS_AWAKE,           //!< 覚醒中か
        IS_BERSERK,         //!< バーサーク中か
        IS_TO_BE_BERSERK,   //!< バーサーク中になるか
        IS_ON_FIELD,        //!< 場に置かれているか
        IS_IN_HAND,         //!< 手札にあるか
        IS_IN_PLAYPTN,      // プレイアウトを通る行動内にあるか(AttackClass等)
        IS_OWNER_TURN,      //! パラメータの持ち主のターンかどうか
        IS_ALLY,            //! 自分に対する値
        IS_ENEMY,           //! 敵に対する値
        IS_ALLY_FIRST,      //! 先行か
        IS_SNEAK,           //! スニークの印が付いているかどうか
        IS_MEDUSA,          //! メデューサの印が付いているか
        IS_KILLER,          //! killerの印が付いているか
        IS_EVOLVED,         //! すでに進化している宝か？
        IS_GUARD,           //! ガードがついているかどうか
        IS_PLAYOUT_ATTACKER,//! プレイアウトに含まれても問題ない攻撃
        IS_TARGET_INPLAY,   //! 相手が場に出ているかどうか
        IS_ENHANCED,        //! バフがついているかどうか
        IS_ATTACK_LEADER,    //! リーダーが攻撃を行おうとしているか(ターン終了時に無敵な敵を倒すケースなど
        IS_FANFARE,         //! ファンファーレかどうか
        IS_SKILL_REMOVED,   //! 自分がスキル除去状態か

        IS_NECROMANCE,      //! 対象の行動がネクロマンスかどうか
    }

    /// <summary>
    /// DO_USE is 0, so a value left unset reads as DO_USE.
    /// </summary>
    public enum UseEvoPenaltyType
    {
        DO_USE,
        DO_NOT_USE,             //!< シミュレート時にごく稀に使う(次ターンのスパイダースコープとか）
        JUDGE_IN_VIRTUAL_FIELD, //!< 次ターンのアドバンテージ評価等に使用する。
    }
}
