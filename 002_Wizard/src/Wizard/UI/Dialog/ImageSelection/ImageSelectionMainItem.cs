/*
 * Drives one tile in the image selection list. It forwards click and drag input from its collider
 * to supplied callbacks. It shows a texture, an optional sprite, a name and multi-line texts, and
 * toggles a blinking selection mark and an animated NEW mark. Awake caches the tween components on
 * the two mark objects, so the mark setters rely on Awake having run first. Most setters return
 * quietly when their serialized reference is unset, which lets a prefab leave those parts out.
 */
namespace Wizard.UI.Dialog.ImageSelection
{
    using UnityEngine;

    /// <summary>
    /// 画像一覧表示ダイアログ用 各アイテム表示クラス
    /// </summary>
    public class ImageSelectionMainItem : MonoBehaviour
    {
        [SerializeField]
        /// <summary> メインのコリジョン(コールバック用) </summary>
        private GameObject _obj_collider;

        [SerializeField]
        /// <summary> メインの画像 </summary>
        private UITexture _tex_main;

        [SerializeField]
        /// <summary> メインのスプライト </summary>
        private UISprite _sprite_main;

        [SerializeField]
        /// <summary> メインの文言 </summary>
        private UILabel _label_name;

        [SerializeField]
        /// <summary> メインの文言 多段表示用 </summary>
        private UILabel[] _textLabels;

        [SerializeField]
        /// <summary> 選択項目演出用ゲームオブジェクト </summary>
        private GameObject _obj_selectMark;

        [SerializeField]
        /// <summary> NEW 演出用ゲームオブジェクト </summary>
        private GameObject _obj_newMark;

        /// <summary> 選択項目演出用アルファトゥイン </summary>
        private TweenAlpha _tweenAlpha_selectMark;

        /// <summary> NEW 演出用ポジショントゥイン </summary>
        private TweenPosition _tweenPos_newMark;

        /// <summary> NEW 演出用アルファトゥイン </summary>
        private TweenAlpha _tweenAlpha_newMark;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // Tweens are looked up only when the mark object is assigned. The mark setters return
            // early in the same case, so a missing object never leads to its tween field being
            // used.
            if (_obj_selectMark != null)
            {
                _tweenAlpha_selectMark = _obj_selectMark.GetComponent<TweenAlpha>();
            }

            if (_obj_newMark != null)
            {
                _tweenPos_newMark = _obj_newMark.GetComponent<TweenPosition>();
                _tweenAlpha_newMark = _obj_newMark.GetComponent<TweenAlpha>();
            }
        }

        /// <summary>
        /// メインコリジョンにコールバック設定
        /// </summary>
        /// <param name="onClick">クリック時のコールバック</param>
        /// <param name="onDragStart">ドラッグ開始時のコールバック</param>
        /// <param name="onDrag">ドラッグ中のコールバック</param>
        public void SetColliderCallback(UIEventListener.VoidDelegate onClick, UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag)
        {
            if (_obj_collider == null)
            {
                return;
            }

            // UIEventListener.Get adds a listener component when the collider lacks one. Assigning
            // instead of adding replaces earlier handlers, so calling this again swaps them rather
            // than stacking them.
            var listener = UIEventListener.Get(_obj_collider);

            listener.onClick     = onClick;
            listener.onDragStart = onDragStart;
            listener.onDrag      = onDrag;
        }

        /// <summary>
        /// メインの画像を設定
        /// リソース読み込みは他で行う
        /// </summary>
        /// <param name="texture">設定対象テクスチャ</param>
        public void SetMainTexture(Texture texture)
        {
            if (_tex_main != null)
            {
                _tex_main.mainTexture = texture;
            }
        }

        /// <summary>
        /// メイン画像用スプライトの表示を設定
        /// </summary>
        /// <param name="isActive">表示する場合はtrue</param>
        public void SetActiveMainSprite(bool isActive)
        {
            if (_sprite_main == null)
            {
                return;
            }

            // The state is toggled only when it differs, so repeated calls with the same value do
            // nothing.
            if (_sprite_main.gameObject.activeSelf != isActive)
            {
                _sprite_main.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// 絵柄の名称を設定
        /// </summary>
        /// <param name="name">設定する名称</param>
        public void SetName(string name)
        {
            if (_label_name != null)
            {
                _label_name.SetWrapText(name);
            }
        }

        /// <summary>
        /// 対象枠の文言を一括で設定
        /// </summary>
        /// <param name="texts">設定する文言コンテナ</param>
        public void SetTexts(string[] texts)
        {
            // A null array clears every label. A non-null array writes only its own entries, so
            // labels beyond texts.Length keep their earlier text. texts must not be longer than
            // _textLabels, or the index runs past the label array.
            if (texts == null)
            {
                ClearTexts();
                return;
            }

            for (var i = 0; i < texts.Length; i++)
            {
                _textLabels[i].text = texts[i];
            }
        }

        /// <summary>
        /// 文言のクリア処理
        /// </summary>
        private void ClearTexts()
        {
            // Sets every label to empty, whatever count the caller last wrote.
            for (var i = 0; i < _textLabels.Length; i++)
            {
                _textLabels[i].text = string.Empty;
            }
        }

        /// <summary>
        /// 選択中演出部の表示を設定する
        /// 演出内容はゲームオブジェクトにアタッチされている為、ここでは表示の制御のみを行うと共に
        /// 表示する場合，点滅演出を再生する
        /// </summary>
        /// <param name="isActive">表示する場合はtrue</param>
        public void SetActiveSelectMark(bool isActive)
        {
            if (_obj_selectMark == null)
            {
                return;
            }

            if (_obj_selectMark.activeSelf != isActive)
            {
                _obj_selectMark.SetActive(isActive);
            }

            // The ping-pong blink is started on every call with true, even when the mark was
            // already visible.
            if (isActive)
            {
                _tweenAlpha_selectMark.PlayPingPong(false);
            }
        }

        /// <summary>
        /// NEW表示を設定する
        /// 演出内容はゲームオブジェクトにアタッチされている為、ここでは表示の制御のみを行うと共に
        /// 表示する場合，座標及びアルファ演出の初期化，再生を行う
        /// </summary>
        /// <param name="isActive">表示する場合はtrue</param>
        public void SetActiveNewMark(bool isActive)
        {
            if (_obj_newMark == null)
            {
                return;
            }

            if (_obj_newMark.activeSelf != isActive)
            {
                _obj_newMark.SetActive(isActive);
            }

            if (isActive)
            {
                // Resetting before PlayForward replays the slide from its start each time the mark
                // is shown, instead of leaving a finished tween at its end.
                _tweenPos_newMark.ResetToBeginning();
                _tweenPos_newMark.PlayForward();

                // The fade is reset and played alongside the slide, so position and alpha start
                // together.
                _tweenAlpha_newMark.ResetToBeginning();
                _tweenAlpha_newMark.PlayForward();
            }
        }
    }
}
