/*
 * Sets the defaults for two battle display toggles from the device's quality levels and saves
 * them. GetBattleQualityLevel looks up _tableQualityLevelSetting using the GPU and memory levels
 * from QualityManager. Start turns that level into default toggle values and writes them both to
 * the toggles and to PlayerPrefsWrapper. It then registers change handlers that play a toggle
 * sound and save each new value.
 */
using Cute;
using UnityEngine;
using Wizard;

namespace Wizard.Dialog.Setting
{
    public class SettingFirstBattle : MonoBehaviour
    {
        public SettingFirstBattle()
        {
        }

        /// <summary>
        /// 戦闘品質レベル設定テーブル
        /// </summary>
        private eBattleQualityLevel[][] _tableQualityLevelSetting = new eBattleQualityLevel[][]
        {
            /* Low    */    new eBattleQualityLevel[] { eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_1 },
            /* Medium    */    new eBattleQualityLevel[] { eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_1 },
            /* High    */    new eBattleQualityLevel[] { eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_1 },
            /* Ultra    */    new eBattleQualityLevel[] { eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_2 },
        };

        private enum eBattleQualityLevel
        {
            Level_1,
            Level_2,
        }

        private eBattleQualityLevel GetBattleQualityLevel()
        {
            QualityManager.GPUQualityLevel gpuQualityLevel = QualityManager.GetGPUQualityLevel();
            QualityManager.MemoryQualityLevel memoryQualityLevel = QualityManager.GetMemoryQualityLevel();

            // The row is the GPU level and the column is the memory level, both by enum ordinal.
            // Only [3][1] yields Level_2, so every other pair gives Level_1. An ordinal outside
            // the 4×2 table throws IndexOutOfRangeException.
            return _tableQualityLevelSetting[(int)gpuQualityLevel][(int)memoryQualityLevel];
        }

        [SerializeField] private UIToggle _toggleBattleEffectDisplay = default;
        [SerializeField] private UIToggle _toggleBattleLeaderAnimation = default;

        // Use this for initialization
        private void Start()
        {
            // レベルからデフォルトの設定を決める
            bool defaultValueLeaderAnimation = true;
            bool defaultValueBattleEffect = false;
            // Level_1 turns leader animation off and the battle effect on, and Level_2 does the
            // reverse. The initial values above are kept only for a value that neither case
            // covers.
            switch (GetBattleQualityLevel())
            {
                case eBattleQualityLevel.Level_1:
                    defaultValueLeaderAnimation = false;
                    defaultValueBattleEffect = true;
                    break;
                case eBattleQualityLevel.Level_2:
                    defaultValueLeaderAnimation = true;
                    defaultValueBattleEffect = false;
                    break;
            }

            // 戦闘エフェクト
            _toggleBattleEffectDisplay.value = defaultValueBattleEffect;
            // The defaults are saved every time Start runs, overwriting any values already stored
            // under these two keys.
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, defaultValueBattleEffect);
            _toggleBattleLeaderAnimation.value = defaultValueLeaderAnimation;
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, defaultValueLeaderAnimation);


            // 戦闘演出
            EventDelegate.Add(_toggleBattleEffectDisplay.onChange, () =>
            {
                // These handlers are registered after the defaults are set, so those assignments
                // play no sound. Each later change plays the toggle sound for the new value and
                // saves it.
                GameMgr.GetIns().GetSoundMgrIns().PlayToggleSe(_toggleBattleEffectDisplay.value);
                PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, _toggleBattleEffectDisplay.value);
            });
            // リーダー演出
            EventDelegate.Add(_toggleBattleLeaderAnimation.onChange, () =>
            {
                GameMgr.GetIns().GetSoundMgrIns().PlayToggleSe(_toggleBattleLeaderAnimation.value);
                PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, _toggleBattleLeaderAnimation.value);
            });
        }
    }
}
