namespace Wizard.Dialog.Setting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Item の項目が選択式の場合
    ///
    /// A title and a value chosen from a list with previous/next buttons, and a separator line.
    /// The values are the shown texts.
    /// </summary>
    public class ItemSelect : Item
    {
        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _valueLabel;

        [SerializeField]
        private UIButton _prevButton;

        [SerializeField]
        private UIButton _nextButton;

        [SerializeField]
        private GameObject _separatorLineObj;

        private readonly List<EventDelegate.Callback> _callbacks = new List<EventDelegate.Callback>();

        private UIScrollView _scrollView;

        private int _index;

        /// <summary>The texts that can be chosen, in order.</summary>
        public List<string> PossibleValues { get; private set; }

        private void Awake()
        {
            PossibleValues = PossibleValues ?? new List<string>();
            _separatorLineObj.SetActive(false);
            EventDelegate.Set(_prevButton.onClick, () => Step(-1));
            EventDelegate.Set(_nextButton.onClick, () => Step(1));
        }

        private void Step(int delta)
        {
            if (PossibleValues.Count == 0)
            {
                return;
            }
            _index = (_index + delta + PossibleValues.Count) % PossibleValues.Count;
            _valueLabel.text = PossibleValues[_index];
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

        /// <summary>
        /// Sets the values; converter turns each into its shown text (null keeps it). The callers
        /// read a value's position as the setting, so even with needSort the given order is kept.
        /// A shown value still in the list stays shown (a rebuilt list keeps its setting).
        /// </summary>
        public void SetPossibleValues(List<string> values, bool needSort, Func<string, string> converter)
        {
            IEnumerable<string> texts = values.Select(v => (converter != null) ? converter(v) : v);
            PossibleValues = texts.ToList();
            _index = Math.Max(PossibleValues.IndexOf(_valueLabel.text), 0);
            _valueLabel.text = (PossibleValues.Count > 0) ? PossibleValues[_index] : string.Empty;
        }

        /// <summary>Values given as system text ids.</summary>
        public void SetPossibleIdValues(List<string> ids, bool needSort)
        {
            SetPossibleValues(ids, needSort, id => Data.SystemText.Get(id));
        }

        /// <summary>Screen sizes such as "1280×720", sorted by width and height when asked.</summary>
        public void SetPossibleResolutionValues(List<string> values, bool needSort)
        {
            PossibleValues = new List<string>(values);
            if (needSort)
            {
                PossibleValues = PossibleValues.OrderBy(v => ResolutionKey(v, 0)).ThenBy(v => ResolutionKey(v, 1)).ToList();
            }
            _index = 0;
            _valueLabel.text = (PossibleValues.Count > 0) ? PossibleValues[0] : string.Empty;
        }

        private static int ResolutionKey(string value, int part)
        {
            string[] array = value.Split('×');
            int result;
            return (array.Length > part && int.TryParse(array[part], out result)) ? result : 0;
        }

        /// <summary>Shows a screen size; one not in the list is added to it.</summary>
        public void SetResolutionValue(string value)
        {
            if (!PossibleValues.Contains(value))
            {
                PossibleValues.Add(value);
            }
            SetValue(value);
        }

        /// <summary>Shows the given value without running the change callbacks.</summary>
        public void SetValue(string value)
        {
            int num = PossibleValues.IndexOf(value);
            if (num >= 0)
            {
                _index = num;
            }
            _valueLabel.text = value;
        }

        public string GetValue()
        {
            return _valueLabel.text;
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

        /// <summary>Greys the item out and makes it unusable, or back.</summary>
        public void SetToGrey(bool isGrey)
        {
            UIManager.SetObjectToGrey(gameObject, isGrey);
            _prevButton.isEnabled = !isGrey;
            _nextButton.isEnabled = !isGrey;
        }
    }
}
