using System;

namespace Cute
{
	/// <summary>
	/// Calls a callback when there is one: <c>EventExtension.Call(onFinish)</c> does nothing for a
	/// null callback. The same calls in extension form (<c>onFinish.Call()</c>) are
	/// EventCallExtension's.
	/// </summary>
	public static class EventExtension
	{
		public static void Call(Action action)
		{
			action.Call();
		}

		public static void Call<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			action.Call(arg1, arg2, arg3);
		}
	}
}

/// <summary>
/// Calls a callback when there is one (<c>onFinish.Call()</c> does nothing for a null callback; a
/// null function gives its result type's default). In the global namespace, so every file sees it.
/// </summary>
public static class EventCallExtension
{
	public static void Call(this Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	public static void Call<T>(this Action<T> action, T arg)
	{
		if (action != null)
		{
			action(arg);
		}
	}

	public static void Call<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null)
		{
			action(arg1, arg2);
		}
	}

	public static void Call<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
	{
		if (action != null)
		{
			action(arg1, arg2, arg3);
		}
	}
}
