using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Loads a group of assets when played and ends once the group has loaded; the optional
	/// callback runs then.
	/// </summary>
	public class WaitLoadResourceVfx : VfxBase
	{
		private readonly List<string> _paths;
		private readonly Action _onLoaded;

		public WaitLoadResourceVfx(string path, Action onLoaded = null) : this(new[] { path }, onLoaded)
		{
		}

		public WaitLoadResourceVfx(IEnumerable<string> paths, Action onLoaded = null)
		{
			_paths = paths.Where(p => !string.IsNullOrEmpty(p)).ToList();
			_onLoaded = onLoaded;
		}

		public override void Play()
		{
			base.Play();
			if (_paths.Count == 0)
			{
				OnLoaded();
				return;
			}
			Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(_paths, OnLoaded, true);
		}

		private void OnLoaded()
		{
			if (_onLoaded != null)
			{
				_onLoaded();
			}
			IsEnd = true;
		}
	}
}
