namespace Wizard.Dialog.Setting
{
    using UnityEngine;

    /// <summary>
    /// Item の項目がラベルの場合
    /// 
    /// ラベルと区切り線が存在する
    /// </summary>
    public class ItemLabel : Item
    {
        [SerializeField]
        private SettingBase _parant;

        [SerializeField]
        private UILabel _label;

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
        /// ラベルなのでボタン系統はないため処理は空
        /// </summary>
        public override void AddChangeCallback(EventDelegate.Callback callback) { }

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
