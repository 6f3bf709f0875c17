using UnityEngine;

namespace Wizard
{
	/// 計算対象属性の指定
	public enum AIScriptTokenArgType
	{
		/// <summary>
		/// NONE is 0 and is the default. Values are implicit, so inserting a member shifts every
		/// later one; TARGET_ID at the end is 69.
		/// </summary>
		NONE,
		LEGION,      //!< LEGION
		LORD,        //!< LORD
		WHITE_RITUAL,//!< WRだけのIDにする
		ALL,         //!< 上の3つ全部を対象
		UNIT,        //!< ユニットだけ
		OTHER_UNIT,  //!< 対象以外のユニット
		SPELL,       //!< 呪文だけ
		ALL_SPELLBOOST,	//!< 全部の呪文ブースト

		FIELD, //!< 設置
		CHANT_FIELD, //!< チャントの設置

		ALLY_CLASS,
		ENEMY_CLASS,

		TAG_TARGET, //!< タグの対象
		TAG_OWNER,  //!< タグを持っているユニットの対象

		KILLER,  //!< killerが付いているユニットだけ
		SNEAK,   //!< Sneak
		MEDUSA,  //!< Medusa
		QUICK,   //!< Quick
		RUSH,    //!< Rush
		DRAIN,   //!< Drain

		GUARD,   //!< Guradアビリティを持っている
		ELF,     //!< エルフ
		ROYAL,   //!< ロイヤル
		WITCH,   //!< ウィッチ
		DRAGON,  //!< ドラゴン
		NECROMANCER, //!< ネクロマンサー
		VAMPIRE, //!< ヴァンパイア
		BISHOP,  //!< ビショップ

		WHEN_PLAY,   //!< ３行動前
		WHEN_TURN_END,  //!< ターンエンド時
		WHEN_ATTACK, //!< 攻撃時
		WHEN_DESTROY,//!< 破壊時
		WHEN_EVOLVE,//!< 自身の進化時
		WHEN_CLASH, //!< 交戦時（対教師交戦も含む)
		FIRST_TURN, //!< 最初のターン中

		EVOLVED, //!< 自身が進化済み
		ALLY,    //!< AとDの属性を利用し対象が自身か味方のみ
		OPPONENT,//!< AとDの属性を利用し対象が敵のみ
		BOTH,    //!< AとDの属性を利用し対象が自身と敵
		ALLY_FOLLOWER,    //!< AとDの属性を利用し対象が自軍フォロワー
		ENEMY_FOLLOWER,    //!< AとDの属性を利用し対象が敵軍フォロワー
		BOTH_FOLLOWER,    //!< AとDの属性を利用し対象が自軍・敵軍フォロワー
		ALLY_AMULET,    //!< AとDの属性を利用し対象が自軍フォロワー・アミュレット
		FOLLOWER_AND_AMULET,    //!< AとDの属性を利用し対象が両軍フォロワー・アミュレット

		LIFE_INF, //!< const使用していた時の記述防止（無限）
		ATK_INF,
		COST_INF,
		LIFE_SUP, //!< 上記と同様（0がデフォルトな場合）
		ATK_SUP,
		COST_SUP,

		CLASH_TARGET,   //!< 攻撃するユニット

        SELF,           //!< 関数の対象は自身

        FOLLOWER,
        AMULET,

        DAMAGED_FOLLOWER,   //!< 傷ついたフォロワー（相手の回復対象用）
        EVOLVED_FOLLOWER,       //!< 進化済みフォロワー

        NEUTRAL_FOLLOWER,   //!< 中立フォロワー

        ROYAL_FOLLOWER,     //!< ロイヤルフォロワー（司祭のスキル用）
        DRAGON_FOLLOWER,    //!< ドラゴンフォロワー（騎士のスキル用）
        NEUTRAL,    //!< 中立
        ENEMY_NEUTRAL_FOLLOWER, //!< 中立フォロワー（敵用）
        RANDOM_SELECT,          //!< ランダム選択で所得した数値でダメージを与える（戦慄スピアー）
        ALL_SELECT,             //!< 指定した条件の全員に与える（聖剣クルセイド（ダメージ））
        DESTROY,    //!< 相手を対象にする印
        TEMP,       //!< ターン終了時に消えるバフ
        PERM,       //!< 永続バフ

        ATTACKER_TOTAL_ATTACK, //!< プレイアウト時の攻撃ユニットの攻撃力

        SELF_ID,    //!< 自身のカードIDで判斷
        /// <summary>
        /// This shares its name with AIScriptTokenVariableType.TARGET_ID (49 there), but the two
        /// are unrelated numbers of different types.
        /// </summary>
        TARGET_ID,  //!< 指定したカードIDで判断
    }

	/// 算術・論理演算子
	public enum AIScriptTokenType
    {
		/// <summary>
		/// NUMERIC is 0, so a token left at its default reads as a numeric literal.
		/// </summary>
		NUMERIC, //!<数値
		PLUS, //!< +
		MINUS, //!< -
		MULTI, //!< *
		DIV, //!< /
		LEFT_BLACKET, //!< （
		RIGHT_BLACKET, //!< ）
		COMMA, //!< ，
		/// <summary>
		/// MORE_THAN and LESS_THAN are strict; MORE_EQUAL and LESS_EQUAL also hold on equality. For
		/// example, 3 MORE_EQUAL 3 holds but 3 MORE_THAN 3 does not.
		/// </summary>
		MORE_THAN, //!< より大きい
		LESS_THAN, //!< より小さい
		MORE_EQUAL, //!< 等しい、もしくは大きい
		LESS_EQUAL, //!< 等しい、もしくは小さい
		EQUAL, //!< 等しい
		MAX, //!< 比較して最大のものを取得
		MIN, //!< 比較して最小のものを取得
		FUNC, //!< 関数形式トークン
		ARG, //!< 引数形式トークン
		ID, //!< カードIDトークン
		VARIABLE, //!< 数値属性型トークン
		OR, //!< OR処理用
    }

    /// 関数属性定義
    public enum AIScriptTokenFuncType
    {
        /// <summary>
        /// NONE is last here, unlike in the argument and variable enums. So
        /// default(AIScriptTokenFuncType) is MEMBER_COUNT, not NONE.
        /// </summary>
        MEMBER_COUNT,   //!< 味方の場に出ている数
        HAND_COUNT,     //!< 手札の数
        DECK_COUNT, //!< 山札の枚数
        INPLAY_COUNT,   //!< 場に出でいる数
        INPLAY_COUNT_E, //!< 敵が場に出している数
        INPLAY_ATTACKABLE_COUNT,    //!< 場に出ている攻撃可能ユニット数
        PLAYOUT_ATTACKER_COUNT, //!< プレイアウトに加味されるアタッカー数
        BEFORE_PLAYPTN_COUNT,   //!< プレイアウトで行動前に場に出ているユニット数

        EVAL_DAMAGE,        //!< ダメージを与えてユニットを破壊する数
        EVAL_TARGETING_DAMAGE, //!< 対象指定して与えるダメージ
        EVAL_TARGETING_DESTROY, //!< 対象指定して与えた破壊数
        EVAL_ECHO_DAMAGE,   //!< エコー付きのダメージ
        EVAL_ALL_DAMAGE,    //!< 全員に与えた場合のユニット破壊数合計
        EVAL_ALL_DESTROY,   //!< 全員に与えた場合の破壊ユニット数
        EVAL_LEADER_DAMAGE, //!< 敵の教師へのダメージ記述
        EVAL_LEADER_HEAL,   //!< 味方教師の回復量記述

        EVAL_RANDOM_MULTI_DAMAGE,   //!< ランダムに対象を選んでダメージを与える（ダメージ）
        EVAL_RANDOM_MULTI_SELECT_DAMAGE,    //!< ランダムに対象を選んでダメージを与える（ダメージ）（戦慄の双星）
        EVAL_INSTANT_ATTACK,    //!< *a：a/*a の割合で与える（トレインオブリブ）

        FORCED_EXCHANGE,      //!< 相討ち

        LIFE,               //!< LIFE
        ATTACK,             //!< ATTACK

        FACTORIAL,  //!< 階乗計算（ツヴァイテスターク用)
        POW,        //!< べき乗計算（クラッシュクレイドル用）

		EVAL_CHANT_COUNT_CHANGE,	//!< チャント上昇量を評価 idで指定した対象のみ評価する
		EVAL_CHANT_COUNT_CHANGE_ALL,//!< チャント上昇量を評価 す。実質ファントムのみ(全倍率としての判定のみ)

		IS_ENEMY_CLASS,     //!< 行動の目的が敵の教師かどうか
		IS_CLASH_TARGET,            //! 行動の結果交戦対象と戦闘するか
		/// <summary>
		/// COST is 28 here and 40 in AIScriptTokenVariableType; the two share a name only.
		/// </summary>
		COST,    //!< コスト
		NONE,
    };
}
