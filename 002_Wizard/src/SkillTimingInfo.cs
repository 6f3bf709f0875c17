/*
 * Summarises, as one bit mask, which trigger timings the skills in a list hook into, so callers
 * can cheaply ask whether a card reacts at play, destruction, attack, turn start or end and
 * similar moments. The constructor walks the list once and ORs in the bit for each non-null start
 * handler, and each property then tests a single bit. The mask is readonly, so it reflects the
 * skills' handlers only as they stood at construction and never updates.
 */
using System.Collections.Generic;

public struct SkillTimingInfo
{
    /// <summary>
    /// Each timing owns one distinct bit from 1 &lt;&lt; 0 to 1 &lt;&lt; 18, so nineteen flags fit
    /// in the uint with room to spare; TIMING_NULL is both the empty mask and the zero every
    /// property compares against.
    /// </summary>
    private const uint TIMING_NULL = 0;//何もない
    private const uint TIMING_WHEN_PLAY = 1;// 出したとき
    private const uint TIMING_WHEN_DESTROY = 1 << 1;// 壊れたとき
    private const uint TIMING_WHEN_DESTROY_OTHER = 1 << 2;// 誰かが壊れたとき
    private const uint TIMING_WHEN_NECROMANCE = 1 << 3; // ネクロマンサー
    private const uint TIMING_RESIDENT = 1 << 4;// 常時
    private const uint TIMING_HAND_RESIDENT = 1 << 5;// 常時(手札)
    private const uint TIMING_BEFORE_ATTACK = 1 << 6;//attack前
    private const uint TIMING_AFTER_ATTACK = 1 << 7;//attack後
    private const uint TIMING_SELF_TURN_START = 1 << 8;//自分のターンの「始め」
    private const uint TIMING_SELF_TURN_END = 1 << 9;//自分のターンの「終わり」
    private const uint TIMING_OPPONENT_TURN_START = 1 << 10;//相手のターンの「始め」
    private const uint TIMING_OPPONENT_TURN_END = 1 << 11;//相手のターンの「終わり」
    private const uint TIMING_DISCARD = 1 << 12;//捨てたとき
    private const uint TIMING_WHEN_EVOLVE = 1 << 13; // 進化
    private const uint TIMING_WHEN_PLAY_OTHER = 1 << 14; // 相手が出したとき.
    private const uint TIMING_WHEN_SUMMON_OTHER = 1 << 15; // 相手がマーク生成時.
    private const uint TIMING_WHEN_SPELL_CHARGE = 1 << 16; // スペルチャージ時.
    private const uint TIMING_SELF_INHAND = 1 << 17;// 自分が手札にあるときだけ適用されるタイミング
    private const uint TIMING_WHEN_FIGHT = 1 << 18;// バトル時
    /// <summary>
    /// Union of timing bits over all skills; being readonly, it can only be set in the constructor.
    /// </summary>
    private readonly uint _timingFlags;

    /// <summary>
    /// A null list throws on Count, and so does a null entry when its handlers are read. An empty
    /// list leaves the mask at TIMING_NULL, so every property is false. Timings repeated across
    /// skills just set the same bit again.
    /// </summary>
    public SkillTimingInfo(List<SkillBase> skillList)
    {
        // A struct constructor must assign every field, and the |= steps below read the field, so
        // the mask has to start empty here.
        _timingFlags = TIMING_NULL;

        SkillBase skill = null;
        for (int i = 0; i < skillList.Count; i++)
        {
            skill = skillList[i];
            // The checks are independent rather than else-if, so one skill with several handlers
            // adds several bits; play and destroy handlers together give 1 | 2 = 3.
            if (skill.OnWhenPlayStart != null)
            {
                _timingFlags |= TIMING_WHEN_PLAY;
            }
            if (skill.OnWhenDestroyStart != null)
            {
                _timingFlags |= TIMING_WHEN_DESTROY;
            }
            if (skill.OnWhenDestroyOtherStart != null)
            {
                _timingFlags |= TIMING_WHEN_DESTROY_OTHER;
            }
            if (skill.OnWhenNecromance != null)
            {
                _timingFlags |= TIMING_WHEN_NECROMANCE;
            }
            if (skill.OnResidentStart != null)
            {
                _timingFlags |= TIMING_RESIDENT;
            }
            if (skill.OnHandResidentStart != null)
            {
                _timingFlags |= TIMING_HAND_RESIDENT;
            }
            if (skill.OnBeforeAttackStart != null)
            {
                _timingFlags |= TIMING_BEFORE_ATTACK;
            }
            if (skill.OnAfterAttackStart != null)
            {
                _timingFlags |= TIMING_AFTER_ATTACK;
            }
            if (skill.OnSelfTurnStartStart != null)
            {
                _timingFlags |= TIMING_SELF_TURN_START;
            }
            if (skill.OnSelfTurnEndStart != null)
            {
                _timingFlags |= TIMING_SELF_TURN_END;
            }
            if (skill.OnOpponentTurnStartStart != null)
            {
                _timingFlags |= TIMING_OPPONENT_TURN_START;
            }
            if (skill.OnOpponentTurnEndStart != null)
            {
                _timingFlags |= TIMING_OPPONENT_TURN_END;
            }
            if (skill.OnDisCardStart != null)
            {
                _timingFlags |= TIMING_DISCARD;
            }
            if (skill.OnWhenEvolveStart != null)
            {
                _timingFlags |= TIMING_WHEN_EVOLVE;
            }
            if (skill.OnWhenPlayOtherStart != null)
            {
                _timingFlags |= TIMING_WHEN_PLAY_OTHER;
            }
            if (skill.OnWhenSummonOtherStart != null)
            {
                _timingFlags |= TIMING_WHEN_SUMMON_OTHER;
            }
            if (skill.OnWhenSpellChargeStart != null)
            {
                _timingFlags |= TIMING_WHEN_SPELL_CHARGE;
            }
            // OnInHandStart sets TIMING_SELF_INHAND, a bit separate from the hand-resident one set
            // above.
            if (skill.OnInHandStart != null)
            {
                _timingFlags |= TIMING_SELF_INHAND;
            }
            if (skill.OnWhenFightStart != null)
            {
                _timingFlags |= TIMING_WHEN_FIGHT;
            }
        }
    }

    /// <summary>
    /// プレイ時
    /// </summary>
    public bool IsWhenPlay
    {
        get
        {
            // Masking isolates one bit: with flags 3, 3 & 1 = 1, which is not zero, so the result
            // is true.
            return TIMING_NULL != (_timingFlags & TIMING_WHEN_PLAY);
        }
    }
    /// <summary>
    /// 破壊時
    /// </summary>
    public bool IsWhenDestroy
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_WHEN_DESTROY);
        }
    }
    /// <summary>
    /// 誰かが破壊時
    /// </summary>
    public bool IsWhenDestroyOther
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_WHEN_DESTROY_OTHER);
        }
    }
    /// <summary>
    /// ネクロマンス
    /// </summary>
    public bool IsWhenNecromance
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_WHEN_NECROMANCE);
        }
    }
    /// <summary>
    /// 常時
    /// </summary>
    public bool IsResident
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_RESIDENT);
        }
    }
    /// <summary>
    /// True when any skill has an OnHandResidentStart handler.
    /// </summary>
    public bool IsHandResident
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_HAND_RESIDENT);
        }
    }
    /// <summary>
    /// 攻撃前
    /// </summary>
    public bool IsBeforeAttack
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_BEFORE_ATTACK);
        }
    }
    /// <summary>
    /// 攻撃後
    /// </summary>
    public bool IsAfterAttack
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_AFTER_ATTACK);
        }
    }
    /// <summary>
    /// True when any skill defines OnSelfTurnStartStart; the opponent turn properties below read
    /// bits 10 and 11 the same way.
    /// </summary>
    public bool IsSelfTurnStart
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_SELF_TURN_START);
        }
    }
    public bool IsSelfTurnEnd
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_SELF_TURN_END);
        }
    }
    public bool IsOpponentTurnStart
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_OPPONENT_TURN_START);
        }
    }
    public bool IsOpponentTurnEnd
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_OPPONENT_TURN_END);
        }
    }
    /// <summary>
    /// Same bit test with the operands swapped; the order of the comparison does not change the
    /// result.
    /// </summary>
    public bool IsDisCard
    {
        get { return (_timingFlags & TIMING_DISCARD) != TIMING_NULL; }
    }

    /// <summary>
    /// 進化時
    /// </summary>
    public bool IsWhenEvolve
    {
        get { return (_timingFlags & TIMING_WHEN_EVOLVE) != TIMING_NULL; }
    }

    /// <summary>
    /// 相手がプレイしたとき
    /// </summary>
    public bool IsWhenPlayOther
    {
        get { return (_timingFlags & TIMING_WHEN_PLAY_OTHER) != TIMING_NULL; }
    }

    /// <summary>
    /// マーク生成時
    /// </summary>
    public bool IsWhenSummonOther
    {
        get { return (_timingFlags & TIMING_WHEN_SUMMON_OTHER) != TIMING_NULL; }
    }

    /// <summary>
    /// Tests bit 16, which is set when a skill has OnWhenSpellChargeStart.
    /// </summary>
    public bool IsWhenSpellCharge
    {
        get
        {
            return TIMING_NULL != (_timingFlags & TIMING_WHEN_SPELL_CHARGE);
        }
    }

    /// <summary>
    /// True only if a skill has OnInHandStart, independent of IsHandResident.
    /// </summary>
    public bool IsSelfInHand
    {
        get { return (_timingFlags & TIMING_SELF_INHAND) != TIMING_NULL; }
    }

    /// <summary>
    /// Reads the highest bit in use, 1 &lt;&lt; 18; a new timing would take the next free bit and
    /// need its own check in the constructor loop.
    /// </summary>
    public bool IsWhenFight
    {
        get { return (_timingFlags & TIMING_WHEN_FIGHT) != TIMING_NULL; }
    }
}
