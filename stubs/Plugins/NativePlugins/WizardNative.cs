// Stands in for the game's own native plug-in that reports the device battery. This machine has no
// battery to read, so it reports a full one, not charging. Objects that want battery news register
// themselves; the battery never changes, so none is sent.
using System.Collections.Generic;
using UnityEngine;

public class WizardNative
{
	private static WizardNative s_instance;
	private readonly List<GameObject> _listeners = new List<GameObject>();

	public static WizardNative Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new WizardNative();
			}
			return s_instance;
		}
	}

	public bool m_IsCharging;
	public int m_BatteryLevel = 100;
	public int m_BatteryScale = 100;

	public void AddList(GameObject listener)
	{
		if (!_listeners.Contains(listener))
		{
			_listeners.Add(listener);
		}
	}

	public void RemoveList(GameObject listener)
	{
		_listeners.Remove(listener);
	}
}
