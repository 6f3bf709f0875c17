/*
 * A settings row keeps its slider value mirrored in _value. Each frame Update compares the two,
 * and only a difference runs the change callbacks; letting go of the slider runs a second,
 * separate list. SetValue writes both at once, so changes made from code stay silent, and callers
 * read the last value through GetValue.
 */
namespace Wizard.Dialog.Setting
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Item の項目がスライダーの場合
    ///
    /// A title, a slider from 0 to 1 and a separator line.
    /// </summary>
    public class ItemSlider : Item
    {
        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UISlider _slider;

        [SerializeField]
        private GameObject _separatorLineObj;

        private readonly List<EventDelegate.Callback> _callbacks = new List<EventDelegate.Callback>();

        private readonly List<EventDelegate.Callback> _dragFinishedCallbacks = new List<EventDelegate.Callback>();

        private UIScrollView _scrollView;

        private float _value;

        private void Awake()
        {
            // The separator starts hidden until SetActive_SeparatorLine turns it on.
            _separatorLineObj.SetActive(false);
            // onDragEnd is assigned rather than added to, so it replaces any drag-end handler
            // already on the slider's object.
            UIEventListener.Get(_slider.gameObject).onDragEnd = delegate(GameObject go)
            {
                OnDragFinished();
            };
        }

        /// <summary>Runs the change callbacks when the player has moved the slider.</summary>
        private void Update()
        {
            // Approximately ignores float noise, so a move smaller than Unity's tolerance does not
            // count as a change and runs no callbacks.
            if (Mathf.Approximately(_slider.value, _value))
            {
                return;
            }
            _value = _slider.value;
            for (int i = 0; i < _callbacks.Count; i++)
            {
                _callbacks[i]();
            }
        }

        private void OnDragFinished()
        {
            for (int i = 0; i < _dragFinishedCallbacks.Count; i++)
            {
                _dragFinishedCallbacks[i]();
            }
        }

        public override void AddChangeCallback(EventDelegate.Callback callback)
        {
            _callbacks.Add(callback);
        }

        /// <summary>Runs once the player lets go of the slider.</summary>
        public void AddDragFinishedCallback(EventDelegate.Callback callback)
        {
            _dragFinishedCallbacks.Add(callback);
        }

        public override void SetActive_SeparatorLine(bool isActive)
        {
            _separatorLineObj.SetActive(isActive);
        }

        public float GetValue()
        {
            return _value;
        }

        /// <summary>Sets the slider without running the change callbacks.</summary>
        public void SetValue(float value)
        {
            // Out-of-range input is clamped first, so 1.3 becomes 1 and -0.2 becomes 0. Because
            // _value now equals the slider, the next Update sees no difference.
            _value = Mathf.Clamp(value, 0f, 1f);
            _slider.value = _value;
        }

        public void SetTitleLabel(string text)
        {
            _titleLabel.text = text;
        }

        public void SetScrollView(UIScrollView scrollView)
        {
            _scrollView = scrollView;
        }

        /// <summary>Normal or greyed (unusable) look.</summary>
        public void SetLooks(bool isNormal)
        {
            _titleLabel.color = isNormal ? Color.white : Color.gray;
            // Only the slider component is switched off; the row and its registered callbacks stay
            // in place.
            _slider.enabled = isNormal;
        }
    }
}
