using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Loads groups of asset bundles one group after another, in the order they were added. The
	/// queue can be paused and cleared; both take effect once the group being loaded is done,
	/// which IsChangingPause and IsClearing report.
	/// </summary>
	public class LoadQueue
	{
		/// <summary>Called with the id of a group.</summary>
		public delegate void Callback(string id);

		private class Entry
		{
			public string Id;
			public List<string> Paths;
			public Callback OnStart;
			public Callback OnEnd;
		}

		private readonly LinkedList<Entry> _entries = new LinkedList<Entry>();
		private bool _isRunning;
		private bool _isLoading;
		private bool _pauseRequested;
		private bool _clearRequested;

		/// <summary>
		/// Adds a group at the end: onStart runs before its bundles load, onEnd after. Null paths
		/// in the list are skipped.
		/// </summary>
		public void AddToLast(string id, List<string> paths, Callback onStart, Callback onEnd)
		{
			_entries.AddLast(new Entry() { Id = id, Paths = paths, OnStart = onStart, OnEnd = onEnd });
		}

		/// <summary>Starts or resumes loading.</summary>
		public void Start()
		{
			_pauseRequested = false;
			if (!_isRunning)
			{
				_isRunning = true;
				Cute.Toolbox.ResourcesManager.StartCoroutine(Run());
			}
		}

		/// <summary>Stops after the group being loaded.</summary>
		public void Pause()
		{
			if (_isRunning)
			{
				_pauseRequested = true;
			}
		}

		public bool IsChangingPause()
		{
			return _pauseRequested && _isLoading;
		}

		/// <summary>Drops every group not yet loaded and stops.</summary>
		public void Clear()
		{
			_entries.Clear();
			if (_isRunning)
			{
				_clearRequested = true;
			}
		}

		public bool IsClearing()
		{
			return _clearRequested && _isLoading;
		}

		private IEnumerator Run()
		{
			while (_entries.Count > 0 && !_pauseRequested && !_clearRequested)
			{
				Entry entry = _entries.First.Value;
				_entries.RemoveFirst();
				if (entry.OnStart != null)
				{
					entry.OnStart(entry.Id);
				}
				List<string> paths = new List<string>();
				if (entry.Paths != null)
				{
					paths.AddRange(entry.Paths.FindAll(path => path != null));
				}
				_isLoading = true;
				yield return Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(paths);
				_isLoading = false;
				if (_clearRequested)
				{
					break;
				}
				if (entry.OnEnd != null)
				{
					entry.OnEnd(entry.Id);
				}
			}
			_isRunning = false;
			_pauseRequested = false;
			_clearRequested = false;
		}
	}
}
