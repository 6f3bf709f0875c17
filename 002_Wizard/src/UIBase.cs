using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen (UIManager.ViewScene) and of a few screen parts. The first Start runs
/// onFirstStart and then onOpen; later opens through UIManager.ViewOpen run Open, which runs onOpen
/// again. onMove runs once a frame while the view is open. Once UIManager has loaded the scene's
/// atlas set, assetBundleEnd runs once.
/// </summary>
public class UIBase : MonoBehaviour
{
	private bool _isStarted;

	private bool _isOpen;

	private bool _isAssetBundleEnd;

	private UIManager.ViewScene _backScene;

	/// <summary>
	/// Whether the footer menu shows while this view is the current scene's view. Set it in
	/// onFirstStart; it is applied before each onOpen.
	/// </summary>
	public bool IsShowFooterMenu { get; set; }

	/// <summary>The framework's scene manager, for scene changes from a view.</summary>
	protected Cute.SceneManager SceneManager
	{
		get { return Cute.Toolbox.SceneManager; }
	}

	protected virtual void Start()
	{
		if (_isStarted)
		{
			return;
		}
		_isStarted = true;
		onFirstStart();
		_isOpen = true;
		ApplyFooterMenu();
		onOpen();
		StartCoroutine(WaitAssetBundleEnd());
	}

	private void LateUpdate()
	{
		if (_isStarted && _isOpen)
		{
			onMove();
		}
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>
	/// Waits until UIManager has loaded the atlas set of the current scene, then runs
	/// assetBundleEnd once.
	/// </summary>
	private IEnumerator WaitAssetBundleEnd()
	{
		UIManager uIManager = UIManager.GetInstance();
		while (uIManager != null && !uIManager.getAssetBundleEnd())
		{
			yield return null;
		}
		if (!_isAssetBundleEnd)
		{
			_isAssetBundleEnd = true;
			assetBundleEnd();
		}
	}

	/// <summary>Runs once, on the first Start, before the first onOpen.</summary>
	public virtual void onFirstStart()
	{
	}

	protected virtual void onOpen()
	{
	}

	protected virtual void onClose()
	{
	}

	/// <summary>Runs once a frame while the view is open.</summary>
	public virtual void onMove()
	{
	}

	/// <summary>Runs once UIManager's atlas set for the scene is loaded.</summary>
	public virtual void assetBundleEnd()
	{
	}

	/// <summary>Runs before UIManager.DestroyView closes and destroys the view.</summary>
	public virtual void deleteAction()
	{
	}

	/// <summary>
	/// Reopens a view that was shown before. A view that has not started yet opens from its Start.
	/// </summary>
	public void Open()
	{
		if (!_isStarted)
		{
			return;
		}
		_isOpen = true;
		ApplyFooterMenu();
		onOpen();
	}

	private void ApplyFooterMenu()
	{
		UIManager uIManager = UIManager.GetInstance();
		if (uIManager != null && uIManager.GetUiBaseOfCurrentScene() == this)
		{
			uIManager.ShowFooterMenu(IsShowFooterMenu);
		}
	}

	public void Close()
	{
		if (!_isOpen)
		{
			return;
		}
		_isOpen = false;
		onClose();
	}

	/// <summary>
	/// Gives the loaded atlases to the sprites of this view that have none yet, once UIManager has
	/// finished loading them.
	/// </summary>
	public IEnumerator assetSetting()
	{
		UIManager uIManager = UIManager.GetInstance();
		while (!uIManager.getAssetBundleEnd())
		{
			yield return null;
		}
		uIManager.AttachAtlas(gameObject);
	}

	/// <summary>
	/// Asked before the top bar's back button leaves the scene. Returning false keeps the action;
	/// the view then runs it itself when it may leave.
	/// </summary>
	public virtual bool IsGetOutOfScene(Action backupExec)
	{
		return true;
	}

	/// <summary>Views that show the common background also reopen MyPage behind them.</summary>
	public virtual bool IsUseCommonBackground()
	{
		return false;
	}

	/// <summary>The button groups that MaintenanceView greys out; null when the view has none.</summary>
	public virtual List<NguiObjs> GetButtonList()
	{
		return null;
	}

	public void setBackScene(UIManager.ViewScene backScene)
	{
		_backScene = backScene;
	}

	public UIManager.ViewScene getBackScene()
	{
		return _backScene;
	}

	/// <summary>
	/// The top bar's back button of a view that has no back scene: returns to my page.
	/// </summary>
	public virtual void PushTurnButton()
	{
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
	}
}
