/*
 * Base for updating a number on a card label. It holds a delegate that fetches the label on each
 * use and the value to write. Subclasses implement writing (Exec) and animation reset (InitAnim).
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public abstract class RefreshCardParamBase
	{
		public delegate UILabel FuncGetLabel();
		protected readonly FuncGetLabel _funcGetLabel;
		/// <summary>
		/// Set by the constructor or SetNewParam and written out by Exec.
		/// </summary>
		protected int _newParam;

		public RefreshCardParamBase(FuncGetLabel funcGetLabel, int newParam)
		{
			_funcGetLabel = funcGetLabel;
			_newParam = newParam;
		}

		public abstract void Exec();

		public void SetNewParam(int newParam)
		{
			_newParam = newParam;
		}

		public abstract void InitAnim();
	}
}
