namespace Wizard.Dialog.Setting
{
    using UnityEngine;

    /// <summary>
    /// Item の基底クラス
    /// </summary>
    public abstract class Item : MonoBehaviour
    {
        /// <summary>
        /// 変更があった際のコールバックを設定する
        /// </summary>
        /// <param name="callback">設定するコールバック</param>
        public abstract void AddChangeCallback(EventDelegate.Callback callback);

        /// <summary>
        /// 区切り線の Active 情報を設定する
        /// </summary>
        /// <param name="isActive">指定 Active 情報</param>
        public abstract void SetActive_SeparatorLine(bool isActive);
    }
}
