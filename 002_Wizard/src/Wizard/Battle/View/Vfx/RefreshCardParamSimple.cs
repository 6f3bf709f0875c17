/*
 * Writes the new value into the label as plain text without animation. It does nothing when the
 * label delegate returns null.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class RefreshCardParamSimple : RefreshCardParamBase
	{
		public RefreshCardParamSimple(FuncGetLabel funcGetLabel, int newParam)
			: base(funcGetLabel, newParam)
		{
		}
		
		public override void Exec()
		{
			if(_funcGetLabel() == null)
			{
				return;
			}
			_funcGetLabel().text = _newParam.ToString();
		}

		/// <summary>
		/// Nothing is animated, so there is nothing to reset.
		/// </summary>
		public override void InitAnim()
		{}
	}
}
