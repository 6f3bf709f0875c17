/*
 * Extends the label scale refresh by first recoloring the label. The text and outline colors come
 * from caller-supplied delegates given the base, new and max values. If the label getter returns
 * null, Exec returns early, so neither the color nor the scale step runs.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;
    using UI;

    /// <summary>カードパラメータのスケールを変化させるVFX</summary>
    public class RefreshCardParamScaleColor : RefreshCardParamScale
    {
        public delegate Color FuncGetTextColor(int baseParam, int newParam, int maxParam);
        public delegate Color FuncGetFrameColor(int baseParam, int newParam, int maxParam);

        private readonly int _maxParam;
        private readonly int _baseParam;
        private readonly FuncGetTextColor _funcGetTextColor;
        private readonly FuncGetFrameColor _funcGetFrameColor;

        public RefreshCardParamScaleColor(FuncGetLabel funcGetLabel, int newParam, int maxParam, int baseParam,
            bool isUpdateForce, FuncGetTextColor funcGetTextColor, FuncGetFrameColor funcGetFrameColor)
        : base(funcGetLabel, newParam, isUpdateForce)
        {
            this._maxParam = maxParam;
            this._baseParam = baseParam;
            this._funcGetTextColor = funcGetTextColor;
            this._funcGetFrameColor = funcGetFrameColor;
        }

        public override void Exec()
        {
            // A null label skips base.Exec too, so no scale change is applied.
            if (_funcGetLabel() == null)
            {
                return;
            }

            // Colors are set before base.Exec so the scale step works on a label that already has
            // its new colors.
            UpdateColor();

            base.Exec();
        }

        private void UpdateColor()
        {
            // The label getter is called again here; this relies on it returning the same label as
            // the null check in Exec.
            var label = this._funcGetLabel();
            label.color = this._funcGetTextColor(this._baseParam, this._newParam, this._maxParam);
            label.effectColor = this._funcGetFrameColor(this._baseParam, this._newParam, this._maxParam);
        }
    }
}
