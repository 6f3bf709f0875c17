namespace Wizard.Dialog.Setting
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Item の項目がトグル（オン/オフ）の場合
    ///
    /// A title, an on/off toggle with an optional state text beside it, and a separator line.
    /// </summary>
    public class ItemToggle : Item
    {
        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UIToggle _toggle;

        [SerializeField]
        private UISprite _toggleSprite;

        [SerializeField]
        private UIButton _button;

        [SerializeField]
        private UILabel _stateLabel;

        [SerializeField]
        private GameObject _separatorLineObj;

        private readonly List<EventDelegate.Callback> _callbacks = new List<EventDelegate.Callback>();

        private UIScrollView _scrollView;

        private string _stateTextOn = string.Empty;

        private string _stateTextOff = string.Empty;

        private string _spriteOnName;

        private string _spriteOffName;

        private bool _value;

        private bool _started;

        private bool _forceActionOnStart;

        private void Awake()
        {
            _stateLabel.gameObject.SetActive(false);
            _separatorLineObj.SetActive(false);
            EventDelegate.Add(_toggle.onChange, OnToggleChange);
        }

        /// <summary>
        /// Runs a forced action set before the first frame, as NGUI's UIToggle notifies at Start:
        /// it reaches the change callbacks attached right after the value was set.
        /// </summary>
        private void Start()
        {
            _started = true;
            if (_forceActionOnStart)
            {
                InvokeCallbacks();
            }
        }

        /// <summary>Runs when the player flips the toggle.</summary>
        private void OnToggleChange()
        {
            if (_toggle.value == _value)
            {
                return;
            }
            _value = _toggle.value;
            UpdateLooks();
            InvokeCallbacks();
        }

        private void InvokeCallbacks()
        {
            for (int i = 0; i < _callbacks.Count; i++)
            {
                _callbacks[i]();
            }
        }

        public override void AddChangeCallback(EventDelegate.Callback callback)
        {
            _callbacks.Add(callback);
        }

        public override void SetActive_SeparatorLine(bool isActive)
        {
            _separatorLineObj.SetActive(isActive);
        }

        public bool GetValue()
        {
            return _value;
        }

        /// <summary>
        /// Sets the toggle; forceAction runs the change callbacks even when the value stays (at Start
        /// when set before it).
        /// </summary>
        public void SetValue(bool value, bool forceAction = false)
        {
            bool changed = value != _value;
            _value = value;
            _toggle.value = value;
            UpdateLooks();
            if (forceAction && !_started)
            {
                _forceActionOnStart = true;
            }
            else if (changed || forceAction)
            {
                InvokeCallbacks();
            }
        }

        private void UpdateLooks()
        {
            _stateLabel.text = _value ? _stateTextOn : _stateTextOff;
            string spriteName = _value ? _spriteOnName : _spriteOffName;
            if (!string.IsNullOrEmpty(spriteName))
            {
                _toggleSprite.spriteName = spriteName;
            }
        }

        public void SetTitleLabel(string text)
        {
            _titleLabel.text = text;
        }

        public void SetTitleTextLocalPos(Vector3 localPos)
        {
            _titleLabel.transform.localPosition = localPos;
        }

        public void SetScrollView(UIScrollView scrollView)
        {
            _scrollView = scrollView;
        }

        /// <summary>The texts shown beside the toggle when it is on and off.</summary>
        public void SetStateText(string onText, string offText)
        {
            _stateTextOn = onText;
            _stateTextOff = offText;
            UpdateLooks();
        }

        public void SetActive_StateText(bool isActive)
        {
            _stateLabel.gameObject.SetActive(isActive);
        }

        public void SetStateTextLocalPos(Vector3 localPos)
        {
            _stateLabel.transform.localPosition = localPos;
        }

        public void SetToggleLocalPos(Vector3 localPos)
        {
            _toggle.transform.localPosition = localPos;
        }

        public void SetSpriteONName(string spriteName, bool update = false)
        {
            _spriteOnName = spriteName;
            if (update)
            {
                UpdateLooks();
            }
        }

        public void SetSpriteOFFName(string spriteName, bool update = false)
        {
            _spriteOffName = spriteName;
            if (update)
            {
                UpdateLooks();
            }
        }

        /// <summary>Whether the item's button works; the toggle itself stays (SetToggleEnable switches it).</summary>
        public void SetButtonEnable(bool isEnable)
        {
            _button.isEnabled = isEnable;
        }

        public void SetToggleEnable(bool isEnable)
        {
            _toggle.enabled = isEnable;
        }

        /// <summary>Normal or greyed look of the title.</summary>
        public void SetLabelLooks(bool isNormal)
        {
            _titleLabel.color = isNormal ? Color.white : Color.gray;
        }

        /// <summary>Normal or greyed look of the toggle.</summary>
        public void SetToggleLooks(bool isNormal)
        {
            _toggleSprite.color = isNormal ? Color.white : Color.gray;
        }
    }
}
