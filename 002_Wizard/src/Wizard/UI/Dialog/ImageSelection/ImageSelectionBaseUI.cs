namespace Wizard.UI.Dialog.ImageSelection
{
    using UnityEngine;

    /// <summary>
    /// 画像一覧表示ダイアログのUI - 基礎部
    /// </summary>
    public class ImageSelectionBaseUI : MonoBehaviour
    {
        /// <summary>
        /// Panel that both receives the children added by AddChildToPanel and takes the drag
        /// callbacks from SetPanelCallback.
        /// </summary>
        [SerializeField]
        /// <summary> コールバック入力受付用パネル </summary>
        private GameObject _obj_panel;

        [SerializeField]
        /// <summary> ページ送りボタン(prev) </summary>
        private GameObject _obj_toPrevPageBtn;

        [SerializeField]
        /// <summary> ページ送りボタン(next) </summary>
        private GameObject _obj_toNextPageBtn;

        [SerializeField]
        /// <summary> メインタイトル </summary>
        private UILabel _label_category;

        [SerializeField]
        /// <summary> ページ数表示ラベル </summary>
        private UILabel _label_headline_page;

        [SerializeField]
        /// <summary> ページ数表示 </summary>
        private UILabel _label_page;

        /// <summary>
        /// This and the timing and drag values below are public and serialized, so the values set
        /// on the prefab override these defaults.
        /// </summary>
        [SerializeField]
        /// <summary>
        /// ページ描画時の移動距離
        /// </summary>
        public float _pageAppearMovingDist = 1100f;

        [SerializeField]
        /// <summary>
        /// ページ退避時の移動距離
        /// </summary>
        public float _pageDisappearMovingDist = 1100f;

        [SerializeField]
        /// <summary> ページ描画時の演出時間 </summary>
        public float _pageAppearTime = 0.4f;

        [SerializeField]
        /// <summary> ページ退避時の演出時間 </summary>
        public float _pageDisappearTime = 0.15f;

        [SerializeField]
        /// <summary>
        /// ページ遷移に必要なドラッグ距離
        /// </summary>
        public float _dragDistForChangePage = 30f;

        [SerializeField]
        /// <summary> ページ遷移可能判定に必要な長押し時間 </summary>
        public float _pressTimeForChangePage = 0.4f;

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Awake()
        {
            // The headline text comes from the system text table, so it follows the active
            // language rather than prefab text.
            _label_headline_page.text = Data.SystemText.Get("Profile_0016");
        }

        /// <summary>
        /// コンテンツパネルへオブジェクト追加
        /// </summary>
        /// <param name="child">追加するGameObject</param>
        /// <returns>NGUIに登録するオブジェクト</returns>
        public GameObject AddChildToPanel(GameObject child)
        {
            // NGUITools.AddChild instantiates the given object under the panel and returns the new
            // instance, not the object passed in.
            return NGUITools.AddChild(_obj_panel, child);
        }

        /// <summary>
        /// コンテンツパネルのコールバックを設定
        /// </summary>
        /// <param name="onDragStart">ドラッグ開始時のコールバック</param>
        /// <param name="onDrag">ドラッグ中のコールバック</param>
        public void SetPanelCallback(UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag)
        {
            // Plain assignment replaces any earlier drag handlers, so calling this again drops the
            // previous pair.
            var listener = UIEventListener.Get(_obj_panel);

            listener.onDragStart = onDragStart;
            listener.onDrag      = onDrag;
        }

        /// <summary>
        /// 絵柄の前ページ遷移ボタンの表示有無を設定
        /// </summary>
        /// <param name="isActive">表示する場合はtrue</param>
        public void SetActivePrevPageBtn(bool isActive)
        {
            _obj_toPrevPageBtn.SetActive(isActive);
        }

        /// <summary>
        /// 絵柄の前ページ遷移ボタンのコールバック設定
        /// </summary>
        /// <param name="onPress">ボタン押下時のコールバック</param>
        public void SetPrevPageBtnCallback(UIEventListener.BoolDelegate onPress)
        {
            // Assigned rather than added, so only the last handler set stays on the button.
            UIEventListener.Get(_obj_toPrevPageBtn).onPress = onPress;
        }

        /// <summary>
        /// 絵柄の次ページ遷移ボタンの表示有無を設定
        /// </summary>
        /// <param name="isActive">表示する場合はtrue</param>
        public void SetActiveNextPageBtn(bool isActive)
        {
            _obj_toNextPageBtn.SetActive(isActive);
        }

        /// <summary>
        /// 絵柄の次ページ遷移ボタンのコールバック設定
        /// </summary>
        /// <param name="onPress">ボタン押下時のコールバック</param>
        public void SetNextPageBtnCallback(UIEventListener.BoolDelegate onPress)
        {
            UIEventListener.Get(_obj_toNextPageBtn).onPress = onPress;
        }

        /// <summary>
        /// カテゴリ名の文言を設定
        /// </summary>
        /// <param name="text">設定する文言</param>
        public void SetCategoryLabel(string text)
        {
            // Only the category label is null-checked, so it may be left unassigned; the page
            // labels and buttons must be set.
            if (_label_category != null)
            {
                _label_category.text = text;
            }
        }

        /// <summary>
        /// ページ数表示の文言を設定
        /// </summary>
        /// <param name="text">設定する文言</param>
        public void SetPageLabel(string text)
        {
            _label_page.text = text;
        }
    }
}
