/*
 * Holds the shared state of a card skill used in the AI simulation, and uses the select type to
 * decide which hook-up method runs.
 */
using UnityEngine;

namespace Wizard
{
    public class AISkillBase {

        protected AIPlayTagType _skillType;
        protected AIScriptTokenArgType _range;
        protected AIScriptTokenArgType _selectType;
        protected AIVirtualCard _baseCard;
        
        public AISkillBase(AIPlayTagType type, AIScriptTokenArgType range, 
            AIScriptTokenArgType selectType, AIVirtualCard baseCard)
        {
            _skillType = type;
            _range = range;
            _selectType = selectType;
            _baseCard = baseCard;
            // This runs inside the base constructor, so a subclass override executes before that
            // subclass's constructor body has set its own fields. Overrides should only register
            // handlers that read those fields later, when the events fire. Other select types
            // register nothing.
            switch (selectType)
            {
                case AIScriptTokenArgType.ALL_SELECT:
                    CreateAllSelectSkill();
                    break;
                case AIScriptTokenArgType.RANDOM_SELECT:
                    CreateRandomSelectSkill();
                    break;
                default:
                    break;
            }
        }

        protected virtual void CreateAllSelectSkill()
        {

        }

        protected virtual void CreateRandomSelectSkill()
        {

        }
    }
}
