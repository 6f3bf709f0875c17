using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The home background behind my page's menus (UIManager.ViewScene.MyPage): the background
/// effect of the chosen background type and the magic circle, which shows on every menu but
/// home. The menus themselves are MyPageUINew (MyPageSub).
/// </summary>
public class MyPageUI : UIBase
{
	/// <summary>Kinds of home background.</summary>
	public enum BGType
	{
		Normal = 0
	}

	[SerializeField]
	private GameObject _magicCircle;

	[SerializeField]
	private GameObject _bgRoot;

	public BGType m_MyPageBGType;

	private readonly Dictionary<BGType, GameObject> _bgEffects = new Dictionary<BGType, GameObject>();

	private static MyPageUI _instance;

	public static MyPageUI GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
	}

	protected override void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
		base.OnDestroy();
	}

	public override void onFirstStart()
	{
		IsShowFooterMenu = true;
		GetBgEffectNow(m_MyPageBGType);
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		base.onOpen();
		Debug.Log(string.Format("[MyPage] {0} rank {1} crystals {2} rupies {3} red ether {4}", PlayerStaticData.UserName, PlayerStaticData.UserRank, PlayerStaticData.UserCrystalCount, PlayerStaticData.UserRupyCount, PlayerStaticData.UserRedEtherCount));
	}

	/// <summary>Shows or hides the magic circle.</summary>
	public void SetMagicCircle(bool isActive)
	{
		if (_magicCircle != null)
		{
			_magicCircle.SetActive(isActive);
		}
	}

	/// <summary>
	/// The background effect of the given type, created on first use. Its EffectSetUp reports when
	/// the effect is ready.
	/// </summary>
	public GameObject GetBgEffectNow(BGType type)
	{
		GameObject value;
		if (_bgEffects.TryGetValue(type, out value) && value != null)
		{
			return value;
		}
		value = new GameObject("BgEffect_" + type);
		value.transform.parent = ((_bgRoot != null) ? _bgRoot.transform : base.transform);
		value.transform.localPosition = Vector3.zero;
		value.transform.localScale = Vector3.one;
		value.AddComponent<EffectSetUp>();
		_bgEffects[type] = value;
		return value;
	}
}
