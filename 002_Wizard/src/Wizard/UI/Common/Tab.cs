/*
 * A single tab button that swaps between an _on and an _off sprite and slides vertically with a
 * TweenPosition when its selected state changes. Init must run before SetSelected, because it
 * wires the click handler and stores the sprite names and the two Y heights. Only Y changes; X and
 * Z keep the current local position.
 */
using UnityEngine;

namespace Wizard.UI.Common
{
    /// <summary>
    /// 一つタブ。
    /// </summary>
    public class Tab : MonoBehaviour
    {
        [SerializeField]
        private UISprite _sprite;

        [SerializeField]
        private TweenPosition _tweenPos;

        private string _offSpriteName;
        private string _onSpriteName;
        private float _posY_tabOff;
        private float _posY_tabOn;

        public bool IsSelected { get; private set; }

        /// <summary>
        /// 初期化。
        /// </summary>
        /// <param name="onClick"></param>
        public void Init(UIEventListener.VoidDelegate onClick, string spriteBaseName, float posY_tabOff, float posY_tabOn)
        {
            // Assigning the field replaces any click handler already on the listener.
            UIEventListener.Get(this.gameObject).onClick = onClick;

            // For example, the base name tab_a gives the sprites tab_a_off and tab_a_on.
            this._offSpriteName = spriteBaseName + "_off";
            this._onSpriteName = spriteBaseName + "_on";
            this._posY_tabOff = posY_tabOff;
            this._posY_tabOn = posY_tabOn;

        }

        /// <summary>
        /// 選択状態をセットする。
        /// </summary>
        /// <param name="isSelected"></param>
        /// <param name="isForceSet"></param>
        public void SetSelected(bool isSelected, bool isForceSet)
        {
            if (!isForceSet)
            {
                // Without force, a repeat call for the current state does nothing, so a running
                // tween is not restarted.
                if (this.IsSelected == isSelected) return;
            }

            this.IsSelected = isSelected;
            this._sprite.spriteName = isSelected ? this._onSpriteName : this._offSpriteName;

            var posY_tabOn = _posY_tabOn;
            var posY_tabOff = _posY_tabOff;

            var t = this._tweenPos;
            var localPos = this.transform.localPosition;

            var fooPos = localPos;
            fooPos.y = posY_tabOn;

            var barPos = localPos;
            barPos.y = posY_tabOff;

            // 強制セットの場合はfrom、toの設定を__する。(timeをゼロにしても、fromの状態が一瞬表示されてしまう為。)
            if (isForceSet)
            {
                // From and to are equal, so the tab lands at its final height with no visible
                // movement.
                t.from = t.to = isSelected ? fooPos : barPos;
            }
            else
            {
                // A normal change slides from the opposite height to the new one; selecting, for
                // example, moves the tab from the off Y to the on Y.
                t.from = isSelected ? barPos : fooPos;
                t.to = isSelected ? fooPos : barPos;
            }

            t.ResetToBeginning();
            t.PlayForward();
        }
    }
}
