// Stand-in for NGUI's EventDelegate: a callback held in a list (button clicks, tween ends,
// toggle and input changes). It wraps either a C# delegate or a method found by name on a
// MonoBehaviour, whose arguments come from its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of a method bound by name.</summary>
	public class Parameter
	{
		internal Type expectedType = typeof(void);
		object mValue;

		public Parameter() { }

		public object value
		{
			get { return mValue; }
			set { mValue = value; }
		}
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	Callback mCallback;
	MethodInfo mMethod;

	/// <summary>Removed from its list after it runs once.</summary>
	public bool oneShot;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		if (target != null && !string.IsNullOrEmpty(methodName))
		{
			for (Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
			{
				mMethod = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			}
		}
		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + methodName + "' on " + (target != null ? target.GetType().Name : "null"));
			mParameters = new Parameter[0];
			return;
		}
		ParameterInfo[] infos = mMethod.GetParameters();
		mParameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			mParameters[i] = new Parameter { expectedType = infos[i].ParameterType };
		}
	}

	public Parameter[] parameters
	{
		get { return mParameters ?? (mParameters = new Parameter[0]); }
	}

	/// <summary>Calls the delegate or the bound method; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mMethod == null || mTarget == null)
		{
			return false;
		}
		object[] args = null;
		if (mParameters.Length > 0)
		{
			args = new object[mParameters.Length];
			for (int i = 0; i < args.Length; i++)
			{
				object v = mParameters[i].value;
				Type type = mParameters[i].expectedType;
				args[i] = v == null && type.IsValueType ? Activator.CreateInstance(type) : v;
			}
		}
		mMethod.Invoke(mMethod.IsStatic ? null : mTarget, args);
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return mCallback == null && mMethod == null;
		}
		if (obj is Callback cb)
		{
			return mCallback != null && mCallback.Equals(cb);
		}
		if (obj is EventDelegate del)
		{
			if (mCallback != null || del.mCallback != null)
			{
				return mCallback != null && mCallback.Equals(del.mCallback);
			}
			return ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? string.Empty).GetHashCode();
	}

	public override string ToString()
	{
		if (mCallback != null)
		{
			return mCallback.Method.DeclaringType?.Name + "/" + mCallback.Method.Name;
		}
		return (mTarget != null ? mTarget.GetType().Name : "null") + "/" + mMethodName;
	}

	/// <summary>Runs each delegate of the list in order; one-shot ones are removed as they run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				continue;
			}
			del.Execute();
			// The callback may have changed the list.
			if (i >= list.Count)
			{
				break;
			}
			if (list[i] != del)
			{
				continue;
			}
			if (del.oneShot)
			{
				list.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>Replaces the list's contents with this callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(callback))
			{
				return existing;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}
