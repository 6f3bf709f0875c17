using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
	/// <summary>
	/// Calls every handler of an event that returns a value: the steps they return play one after
	/// another, and plain values come back in handler order. No handler gives no step or values.
	/// </summary>
	public static class FuncResultExtension
	{
		public static VfxBase GetAllFuncVfxResults(this Func<VfxBase> func)
		{
			return func == null ? NullVfx.GetInstance() : SequentialVfxPlayer.Create(func.GetInvocationList().Cast<Func<VfxBase>>().Select(f => f()));
		}

		public static VfxBase GetAllFuncVfxResults<T>(this Func<T, VfxBase> func, T arg)
		{
			return func == null ? NullVfx.GetInstance() : SequentialVfxPlayer.Create(func.GetInvocationList().Cast<Func<T, VfxBase>>().Select(f => f(arg)));
		}

		public static VfxBase GetAllFuncVfxResults<T1, T2>(this Func<T1, T2, VfxBase> func, T1 arg1, T2 arg2)
		{
			return func == null ? NullVfx.GetInstance() : SequentialVfxPlayer.Create(func.GetInvocationList().Cast<Func<T1, T2, VfxBase>>().Select(f => f(arg1, arg2)));
		}

		/// <summary>Calls a callback that returns a value; no callback gives the default value.</summary>
		public static TResult Call<T, TResult>(this Func<T, TResult> func, T arg)
		{
			return func == null ? default(TResult) : func(arg);
		}

		public static IEnumerable<TResult> GetAllFuncCallResults<TResult>(this Func<TResult> func)
		{
			return func == null ? Enumerable.Empty<TResult>() : func.GetInvocationList().Cast<Func<TResult>>().Select(f => f()).ToList();
		}

		public static IEnumerable<TResult> GetAllFuncCallResults<T, TResult>(this Func<T, TResult> func, T arg)
		{
			return func == null ? Enumerable.Empty<TResult>() : func.GetInvocationList().Cast<Func<T, TResult>>().Select(f => f(arg)).ToList();
		}
	}
}
