namespace Wizard.Dialog.Setting
{
    using UnityEngine;

    /// <summary>
    /// Item の項目がボタンの場合
    /// 
    /// ボタン、画像、ラベル、区切り線が存在する
    /// </summary>
    public class ItemButton : Item
    {
        [SerializeField]
        private UISprite _sprite;

        [SerializeField]
        private UIButton _button;

        [SerializeField]
        private UILabel _label;

        [SerializeField]
        private UISprite _spriteOnButton;

        [SerializeField]
        private BoxCollider _collider;

        [SerializeField]
        private GameObject _separatorLineObj;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // Prefab text is cleared and the separator hidden until the caller sets them.
            _label.text = string.Empty;
            _separatorLineObj.SetActive(false);
        }

        /// <summary>
        /// Label 座標情報を設定
        /// </summary>
        /// <param name="localPos">座標情報</param>
        public void SetLabelPos(Vector3 localPos)
        {
            _label.transform.localPosition = localPos;
        }

        /// <summary>
        /// Label 文章情報を設定
        /// </summary>
        /// <param name="text">文章情報</param>
        public void SetValue(string text)
        {
            _label.text = text;
        }

        /// <summary>
        /// Label 文章情報を取得
        /// </summary>
        public string GetValue()
        {
            return _label.text;
        }
        
        /// <summary>
        /// SetSpriteName の参照先を設定
        ///
        /// NOTE
        /// _button と _sprite を同一にすると上手くボタンが動かない。
        /// 参照先を _sprite にし、Button として設定する為に必要な処理を行う
        /// </summary>
        /// <param name="spriteName">sprite の画像</param>
        /// <param name="isMakePixelPerfect">画像サイズをピクセルパーフェクトに変更するか</param>
        /// <param name="isCollisionResize">BoxCollider を sprite に合わせるか</param>
        public void SetSpriteName(string spriteName, bool isMakePixelPerfect, bool isCollisionResize)
        {
            _sprite.spriteName = spriteName;
            // UIButton swaps its sprite back to normalSprite on state changes, so both must name
            // the same sprite or the old image returns.
            _button.normalSprite = spriteName;

            if (isMakePixelPerfect)
            {
                // Runs before the collider resize so the collider takes the new pixel-perfect
                // size.
                _sprite.MakePixelPerfect();
            }

            if (isCollisionResize)
            {
                // The two-argument Vector3 leaves the collider depth at zero.
                _collider.size = new Vector3(_sprite.width, _sprite.height);
            }
        }

        /// <summary>
        /// Button が押された時の画像を指定
        /// </summary>
        /// <param name="spriteName">sprite の画像</param>
        public void SetSpriteNameOnPress(string spriteName)
        {
            _button.pressedSprite = spriteName;
        }

        /// <summary>
        /// ボタンの状態を表す sprite を指定
        ///
        /// 「ON」「OFF」 などの事を指すが、「ON」「OFF」ではなく、「True」「False」
        /// 「表示」「隠す」などの文言を使用する場合もある
        /// </summary>
        /// <param name="spriteName">sprite の画像</param>
        /// <param name="isMakePixelPerfect">画像サイズをピクセルパーフェクトに変更するか</param>
        public void SetSpriteOnButtonName(string spriteName, bool isMakePixelPerfect)
        {
            _spriteOnButton.spriteName = spriteName;

            if (isMakePixelPerfect)
            {
                _spriteOnButton.MakePixelPerfect();
            }
        }

        /// <summary>
        /// ボタンの状態を表す sprite の位置を指定
        ///
        /// 「ON」「OFF」 などの事を指すが、「ON」「OFF」ではなく、「True」「False」
        /// 「表示」「隠す」などの文言を使用する場合もある
        /// </summary>
        public void SetSpriteOnButtonPos(Vector3 localPos)
        {
            _spriteOnButton.transform.localPosition = localPos;
        }

        /// <summary>
        /// ボタンの状態を表す sprite の Active 情報を指定
        ///
        /// 「ON」「OFF」 などの事を指すが、「ON」「OFF」ではなく、「True」「False」
        /// 「表示」「隠す」などの文言を使用する場合もある
        /// </summary>
        public void SetActive_SpriteOnButton(bool isActive)
        {
            // Compared first so a matching state skips SetActive and its enable or disable events.
            if (_spriteOnButton.gameObject.activeSelf != isActive)
            {
                _spriteOnButton.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// クリック時のコールバックを設定
        /// </summary>
        /// <param name="callback">設定するコールバック</param>
        public override void AddChangeCallback(EventDelegate.Callback callback)
        {
            // Adds to the existing onClick list rather than replacing it, so each call attaches
            // another handler.
            EventDelegate.Add(_button.onClick, callback);
        }

        /// <summary>
        /// 区切り線の Activeを設定
        /// </summary>
        /// <param name="isActive">指定する区切り線の Active 情報</param>
        public override void SetActive_SeparatorLine(bool isActive)
        {
            _separatorLineObj.SetActive(isActive);
        }
    }
}
