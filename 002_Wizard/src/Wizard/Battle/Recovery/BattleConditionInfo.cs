/*
 * Splits a recorded battle-condition JSON object into its "player" and "enemy" sections and parses
 * each with its own info type, passing the same in-play default flag to both.
 */
using LitJson;
using Wizard.Battle.Skill;

namespace Wizard.Battle.Recovery
{
    public class BattleConditionInfo
    {
        public BattleConditionInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
        {
            PlayerInfo = new BattleConditionPlayerInfo(jsonData["player"], useDefaultInPlayCardValue);
            EnemyInfo = new BattleConditionEnemyInfo(jsonData["enemy"], useDefaultInPlayCardValue);
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public BattleConditionPlayerInfo PlayerInfo
        {
            get;
            private set;
        }

        public BattleConditionEnemyInfo EnemyInfo
        {
            get;
            private set;
        }
    }
}
