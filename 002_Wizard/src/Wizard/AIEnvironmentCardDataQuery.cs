/*
 * Adapts one card's environment data to the IAICard interface that the thinking engine reads. Most
 * properties are forwarded straight to IAIEnvironmentCardData, and a few are derived from the
 * underlying BattleCardBase. The constructor stores the data and the field and then builds the
 * attached tag list, so AttachedTags is filled once and not refreshed afterwards. The evolution
 * stats, the destroy-on-attack check and the attack-target check combine the data with the base
 * card's parameters, its skills and the AI's param query.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard
{
	/// <summary>
	/// 思考エンジン上でカードの情報を参照する
	/// </summary>
    public class AIEnvironmentCardDataQuery : IAICard
    {
        private IAIEnvironmentCardData _data;
        private IAIField _field;

        public AIEnvironmentCardDataQuery(IAIEnvironmentCardData data, IAIField field)
		{
			_data = data;
            // _field must be set before AttachTag runs, because AttachTag reads Field.AI to
            // resolve tags.
            _field = field;
			AttachTag();
		}
		
		public BattleCardBase BaseCard {
			get {
				return _data.CardBase;
			}
		}
		
		public int CardIndex {
			get {
				return _data.Index;
			}
		}

        public int BaseId
        {
            get
            {
                return _data.BaseId;
            }
        }

        public bool IsUnit {
			get {
				return _data.IsUnit;
			}
		}
		
		public bool IsSpell {
			get {
				return _data.IsSpell;
			}
		}
		
		public bool IsAmulet {
			get {
				return _data.IsField;
			}
		}
		
		public bool IsCountdownAmulet {
			get {
				return _data.IsChantField;
			}
		}
		
		public bool IsAlly {
			get {
				return _data.IsAlly;
			}
		}
		
		public int Attack {
			get {
				return _data.Atk;
			}
		}
		
		public int EvolutionAttack {
			get {
				// Keeps any change applied on top of the base attack and moves it onto the evolved
				// base value: current 5, base 2 and evolved base 4 give 5 - 2 + 4 = 7.
				return _data.Atk - BaseCard.BaseParameter.Atk + BaseCard.BaseParameter.EvoAtk;
			}
		}
		
		public int Life {
			get {
				return _data.Life;
			}
		}
		
		public int EvolutionLife {
			get {
				// Same rule for life: current 3, base 3 and evolved base 5 give 3 - 3 + 5 = 5, and
				// a buff of +1 would carry over to 6.
				return _data.Life - BaseCard.BaseParameter.Life + BaseCard.BaseParameter.EvoLife;
			}
		}

        public int ChantCount
        {
            get
            {
                return _data.ChantCount;      
            }
        }

        public int SpellChargeCount
        {
            get
            {
                return _data.SpellChargeCount;
            }
        }

		public CardBasePrm.TribeType Tribe {
			get {
				return _data.Tribe;
			}
		}
		
		public CardBasePrm.ClanType Clan {
			get {
				return _data.Clan;
			}
		}
        public bool IsSneak {
            get {
                return _data.IsSneak;
            }
        }

        public bool IsKiller
        {
            get
            {
                return _data.IsKiller;
            }
        }

        public bool IsDestroyWhenAttack
        {
            get
            {
                // True only for units that carry a Skill_destroy whose OnBeforeAttackStart handler
                // is set; non-units always give false without the skills being scanned.
                return _data.IsUnit && BaseCard.Skills.Any( skill => skill is Skill_destroy && skill.OnBeforeAttackStart != null );
            }
        }

		public bool IsGuard {
			get {
				return _data.IsGuard;
			}
		}
		
		public bool Attackable {
			get {
				return _data.Attackable;
			}
		}
		
		public bool IsCantAttackClass {
			get {
				return _data.IsCantAttackClass;
			}
		}
		
		public bool IsToEvolving {
			get {
				// NOTE: AIから進化させ、かつ召喚したターンに進化できる、というカードがいないのでfalseとしている
				return false;
			}
		}
		
		public bool IsEvolution {
			get {
				return _data.IsEvolution;
			}
		}
		
		public bool IsFirstTurn {
			get {
				return _data.IsFirstTurn;
			}
		}
		
		public bool IsSkillLosed {
			get {
				return _data.IsSkillLosed;
			}
		}
		
		public bool IsOnField {
			get {
				return _data.IsOnField;
			}
		}
		
		public IAIField Field {
			get {
				return _field;
			}
		}

        public List<AIPlayTag> AttachedTags
        {
            get;
            private set;
        }

		public float EvaluateClashBonus(AIParamQuery query)
		{
			// The clash bonus is fixed at zero here, whatever query is passed.
			return 0.0f;
		}

        // 憑依スキルのアタッチ
        private void AttachTag()
        {
            // The list is created before any check, so AttachedTags is empty rather than null when
            // the card has no attached skills.
            AttachedTags = new List<AIPlayTag>();

            // このデータ、到達する前に備考スキル付けられちゃう
            AttachedSkillInformation skillInfo = _data.CardBase.SkillApplyInformation.AttachedSkillsInfo;
            if (skillInfo.AttachedSkills.Any())
            {
                // ここを見てる時点では、この枚数最大2
                // 既に付いてるスキル元のカードID
                List<string> uniqueOwnerNames = new List<string>();
                // OwnerIDからID型化したもの
                List<int> uniqueOwnerIds = new List<int>();

                // Owners are deduplicated by name, and the ID kept for each name is the one at the
                // first index where that name appears; OwnerCardIdList is read at the same index,
                // so the two lists must stay aligned.
                for (int i = 0, count = skillInfo.OwnerCardNameList.Count; i < count; i++)
                {
                    string ownerName = skillInfo.OwnerCardNameList[i];
                    if (!uniqueOwnerNames.Contains(ownerName))
                    {
                        int ownerId = skillInfo.OwnerCardIdList[i];
                        uniqueOwnerNames.Add(ownerName);
                        uniqueOwnerIds.Add(ownerId);
                    }
                }

                for(int i = 0; i < uniqueOwnerIds.Count ; i++)
                {
                    int ownerId = uniqueOwnerIds[i];
                    // held is true when the flag taken from the owner name's first character ('p'
                    // or not) agrees with whether the AI's ALLY side is the player.
                    bool isPlayer = uniqueOwnerNames[i].First () == 'p';

                    bool held = isPlayer == Field.AI.ALLY.IsPlayer;
                    List<AIPlayTag> tags = Field.AI.ParamQuery.GetAttachTags(this, ownerId, held);

                    // A null result from GetAttachTags adds nothing for that owner.
                    if (tags != null)
                    {
                        AttachedTags.AddRange(tags);
                    }
                }
            }
        }

        public bool IsCantUnderAttack(AIParamQuery query, IAICard attacker, List<int> playPtn)
        {
            // 憑依制攻撃先
            if (query.Tag_CantBeAttacked(this, attacker, playPtn))
            {
                // When a tag says this card cannot be attacked, the answer is false before the
                // card's own CanBeFocusedAttack flag is consulted.
                return false;
            }

            // 主人制攻撃先
            return _data.CanBeFocusedAttack;
        }
    }
}
