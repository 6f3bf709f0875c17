using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

/// <summary>
/// The class choice of a two pick draft: three candidate classes are shown (ClassObj0..2 under
/// this object, each a button named by its class); the chosen one is sent (ConnectTask), the
/// others fade, and DecideAction gets the class id.
/// </summary>
public abstract class TwoPickClassSelectBase : MonoBehaviour
{
	private const int CLASS_COUNT = 3;
	private const string CLASS_OBJECT_NAME = "ClassObj";
	private const string TITLE_OBJECT_NAME = "TitleObj";
	private const string CONNECT_END_MESSAGE = "OnClassConnectEnd";

	/// <summary>The parts of the class choice's view.</summary>
	[Serializable]
	public class ViewData
	{
		public GameObject[] ClassObjs;
		public GameObject TitleObj;
	}

	protected ViewData _viewData;
	protected int[] classIds = new int[0];
	protected int _selectClassId;
	protected int _selectClassIndex;
	private bool _isConnecting;

	/// <summary>The screen this choice sits on.</summary>
	public GameObject ParentObject { get; set; }

	/// <summary>The screen's loaded assets; this choice adds the leaders it loads.</summary>
	public List<string> LoadAssetList { get; set; }

	/// <summary>Gets the chosen class id once the choice is made.</summary>
	public Action<int> DecideAction { get; set; }

	/// <summary>The classes can be chosen (watchers only look).</summary>
	public bool IsButtonEnable { get; set; }

	protected virtual void Awake()
	{
		IsButtonEnable = true;
		_viewData = new ViewData();
		_viewData.ClassObjs = new GameObject[CLASS_COUNT];
		for (int i = 0; i < CLASS_COUNT; i++)
		{
			int index = i;
			GameObject classObj = FindOrCreateChild(CLASS_OBJECT_NAME + i);
			if (classObj.GetComponent<UIPanel>() == null)
			{
				classObj.AddComponent<UIPanel>();
			}
			UIButton button = classObj.GetComponent<UIButton>() ?? classObj.AddComponent<UIButton>();
			button.onClick.Clear();
			button.onClick.Add(new EventDelegate(() => OnClickClass(index)));
			_viewData.ClassObjs[i] = classObj;
		}
		_viewData.TitleObj = FindOrCreateChild(TITLE_OBJECT_NAME);
	}

	private GameObject FindOrCreateChild(string name)
	{
		Transform child = transform.Find(name);
		if (child != null)
		{
			return child.gameObject;
		}
		var obj = new GameObject(name);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	/// <summary>Makes the choice ready to show: all classes visible, the server's choice (if any) kept.</summary>
	public void Init()
	{
		CandidateClass classInfo = GetClassInfo();
		_selectClassId = classInfo != null ? classInfo.selectedClassId : 0;
		_selectClassIndex = 0;
		_isConnecting = false;
		foreach (GameObject classObj in _viewData.ClassObjs)
		{
			classObj.SetActive(true);
			UIPanel panel = classObj.GetComponent<UIPanel>();
			panel.alpha = 1f;
		}
		SetBackButton();
	}

	/// <summary>The three candidate classes; their leaders are loaded.</summary>
	public void setClass(int[] ids)
	{
		classIds = ids == null ? new int[0] : (int[])ids.Clone();
		var loadList = new List<string>();
		for (int i = 0; i < _viewData.ClassObjs.Length; i++)
		{
			bool isCandidate = i < classIds.Length;
			_viewData.ClassObjs[i].SetActive(isCandidate);
			if (!isCandidate)
			{
				continue;
			}
			UILabel label = _viewData.ClassObjs[i].GetComponent<UILabel>() ?? _viewData.ClassObjs[i].AddComponent<UILabel>();
			label.text = GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(classIds[i]);
			ClassCharacterMasterData chara = GetCharacterParameter(classIds[i]);
			if (chara != null)
			{
				loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(chara.skin_id.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, false));
			}
		}
		List<string> assets = GetLoadAssetList();
		if (assets != null)
		{
			assets.AddRange(loadList);
		}
		StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
	}

	private void OnClickClass(int index)
	{
		if (!IsButtonEnable || _isConnecting || index >= classIds.Length)
		{
			return;
		}
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		_isConnecting = true;
		_selectClassIndex = index;
		_selectClassId = classIds[index];
		UIManager.GetInstance().createInSceneLoading();
		ConnectTask(gameObject, CONNECT_END_MESSAGE, _selectClassId);
	}

	/// <summary>The choice was accepted (ConnectTask's message).</summary>
	private void OnClassConnectEnd()
	{
		UIManager.GetInstance().closeInSceneLoading();
		ClassDecideStart();
	}

	/// <summary>The other classes fade; the chosen class goes to DecideAction.</summary>
	protected void ClassDecideStart()
	{
		_isConnecting = false;
		for (int i = 0; i < classIds.Length && i < _viewData.ClassObjs.Length; i++)
		{
			if (i != _selectClassIndex)
			{
				TweenAlpha.Begin(_viewData.ClassObjs[i], 0.5f, 0f);
			}
		}
		DecideAction.Call(_selectClassId);
	}

	/// <summary>A class's leader as this choice shows it.</summary>
	protected virtual ClassCharacterMasterData GetCharacterParameter(int inClassId)
	{
		return GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(inClassId, true);
	}

	protected virtual void OnDestroy()
	{
	}

	protected abstract GameObject GetUIBaseGameObject();

	protected abstract List<string> GetLoadAssetList();

	/// <summary>The candidates and the choice as the server keeps them (null when the choice is only shown).</summary>
	protected abstract CandidateClass GetClassInfo();

	protected abstract void SetBackButton();

	/// <summary>Sends the chosen class; msg is sent to sendObj once it is accepted.</summary>
	protected abstract void ConnectTask(GameObject sendObj, string msg, int classId);
}
