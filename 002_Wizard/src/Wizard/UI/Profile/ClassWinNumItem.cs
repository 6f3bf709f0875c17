/*
 * One row of the class win-count list, whose setters push a win count into the label, a class icon
 * name into the sprite and a fill fraction into the progress bar.
 */
using UnityEngine;


using Cute;

namespace Wizard.UI.Profile
{
    public class ClassWinNumItem : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private UILabel _label_winNum;

        [SerializeField]
        private UISprite _sprite_class;

        [SerializeField]
        private UIProgressBar _bar_winNum;

        public void SetWinNumLabel(int num)
        {
            this._label_winNum.text = num.ToString();
        }

        public void SetSprite(string spriteName)
        {
            this._sprite_class.spriteName = spriteName;
        }

        public void SetWinNumBar(float value)
        {
            // ClassWinNumList passes wins divided by the top win count.
            this._bar_winNum.value = value;
        }
    }
}
