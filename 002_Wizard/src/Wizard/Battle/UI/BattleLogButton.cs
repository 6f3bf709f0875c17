/*
 * Wires the battle log button. A click first cancels any spell target selection in progress, then
 * shows the log window. Start also attaches the UI atlas to this object.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// バトルログボタンの処理クラス.
    /// </summary>
    public class BattleLogButton : MonoBehaviour
    {
        /// <summary>
        /// 表示ボタン.
        /// </summary>
        [SerializeField]
        private UIButton _button = null;

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            // ボタン初期化
            _button.onClick.Add(new EventDelegate(() =>
            {
                CancelUserSelect();

                BattleLogManager.GetInstance().ShowLog();
            }));

            UIManager.GetInstance().AttachAtlas(gameObject, true);
        }

        //
        // ②ログウィンドウ生成時 ⑥ログウィンドウクローズ時に、ユーザ選択中のキャンセルを行う。
        // [挙動について]
        // ターゲット選択中にログウィンドウを開いた時、ターゲット選択を「なかったこと」にして、
        // ターゲットを記憶しない挙動を仕様とする。
        //
        void CancelUserSelect()
        {
            // Each guard returns quietly: no battle manager, no player, or no spell selection
            // means there is nothing to cancel.
            BattleMgrBase battleMgr = BattleMgrBase.GetIns();
            if (battleMgr == null)
            {
                return;
            }

            BattlePlayer player = battleMgr.BattlePlayer;
            if (player == null)
            {
                return;
            }

            // スペル選択中でなければ振り返る。
            if (player.PlayerBattleView.isSpellSelect() == false)
            {
                return;
            }

            // The cancel targets the card that the touch control holds as the owner's selected
            // card.
            battleMgr.OperateMgr.SelectCancel(battleMgr.TouchControl._ownerSelectCard, false);
        }
    }
}
