/*
 * Writes a card number to its label with a short pulse: scale up 1.43x over 0.1s, then back over
 * the next 0.1s. The default scale is cached once so pulses always return to the real size.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class RefreshCardParamScale : RefreshCardParamSimple
	{
		private readonly bool _isUpdateForce;
		private const float SCALEUP_TIME = 0.1f;
		private const float SCALEDOWN_TIME = 0.1f;
		private const float SCALE = 1.43f;
		
		private bool _isScaleCached;
		private Vector3 _scaleDefault = Vector3.one;
		
		public RefreshCardParamScale(FuncGetLabel funcGetLabel, 
		                                   int newParam, 
		                                   bool isUpdateForce)
			: base(funcGetLabel, newParam)
		{
			_isUpdateForce = isUpdateForce;
		}
		
		public override void Exec()
		{
			if(_funcGetLabel() == null)
			{
				return;
			}
			// The pulse must run before base.Exec, because IsNeedScale compares the old text with
			// the new value and would always see them equal afterwards.
			UpdateScale();
			base.Exec();
		}
		
		private void UpdateScale()
		{
			UILabel label = _funcGetLabel();
			if(IsNeedScale(label))
			{
				CacheDefaultScaleIfNeeded();
				// Stops any running pulse so the new one starts cleanly.
				iTween.Stop(label.gameObject);
				iTween.ScaleTo(label.gameObject,
				               iTween.Hash(
					"scale", _scaleDefault * SCALE,
					"time", SCALEUP_TIME,
					"islocal", true,
					"easetype", iTween.EaseType.easeOutQuad));
				
				// Delayed by SCALEUP_TIME so the shrink starts when the grow ends, returning to
				// the cached scale after 0.2s in total.
				iTween.ScaleTo(label.gameObject,
				               iTween.Hash(
					"scale", _scaleDefault,
					"time", SCALEDOWN_TIME,
					"islocal", true,
					"easetype", iTween.EaseType.easeInQuad,
					"delay", SCALEUP_TIME));
			}
		}
		
		private bool IsNeedScale(UILabel label)
		{
			if(BattleMgrBase.GetIns().IsRecovery)
			{
				return false;
			}
			if(null == label)
			{
				return false;
			}
			// A forced update pulses even when the shown number is unchanged. For example, label
			// "3" with new value 3 pulses only when forced.
			if(true == _isUpdateForce)
			{
				return true;
			}
			if(label.text == _newParam.ToString())
			{
				return false;
			}
			return true;
		}
		
		private void CacheDefaultScaleIfNeeded()
		{
			// Caching only the first time keeps a scale read mid-pulse from being taken as the
			// default.
			if(_isScaleCached)
			{
				return;
			}
			
			UILabel label = _funcGetLabel();
			_scaleDefault = label.transform.localScale;
			_isScaleCached = true;
		}
		
		public override void InitAnim()
		{
			// Stops any pulse and snaps the label back to its cached default scale.
			CacheDefaultScaleIfNeeded();
			UILabel label = _funcGetLabel();
			iTween.Stop(label.gameObject);
			label.transform.localScale = _scaleDefault;
		}
	}
}
