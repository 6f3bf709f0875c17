/*
 * Builds a horizontal row of match markers by cloning a template, spacing them evenly along a line
 * sprite, and then shows each match's result and a selector over the current match. Create runs
 * from Start when m_isCreateOnStart is set, or can be called by hand. SetMatch and SetCurrent do
 * nothing until Create has run, because they rely on m_matchArray and m_isCreated. Create calls
 * Destroy first, so building the row again replaces the old clones instead of adding more.
 */
using UnityEngine;

public class BattleChartUI : MonoBehaviour
{

	[System.Serializable]
	private class MatchStruct
	{
		[SerializeField] public GameObject Parent;
		[SerializeField] public UILabel    MatchCount; // N戦目
		[SerializeField] public UISprite   Orb;
		[SerializeField] public UILabel    WinLabel;
		[SerializeField] public UILabel    LoseLabel;
	}

	[System.Serializable]
	private class SelecterStruct
	{
		[SerializeField] public GameObject Parent;
	}

	public enum eRESULT
	{
		EMPTY,
		WIN,
		LOSE,
	}
	
	private const string SPRITE_NAME_ORB_WIN = "orb_win";
	private const string SPRITE_NAME_ORB_LOSE = "orb_lose";
	private const string SPRITE_NAME_ORB_EMPTY = "orb_empty";
	private const string SPRITE_NAME_RESULT_WIN = "result_win";
	private const string SPRITE_NAME_RESULT_LOSE = "result_lose";

	[SerializeField] private MatchStruct m_matchOriginal;
	[SerializeField] private SelecterStruct m_selecterOriginal;

	[SerializeField] private UISprite m_line;
	[SerializeField] private bool m_isCreateOnStart = true;

	[SerializeField] private int m_matchCount = 3;
	
	private MatchStruct[] m_matchArray;
	
	private bool m_isCreated = false;
	
	public int MatchCount
	{
		get
		{
			return m_matchCount;
		}
		set
		{
			this.m_matchCount = value;
		}
	}

	public void Create()
	{
		this.Destroy ();
		
		m_matchArray = new MatchStruct[MatchCount];
		
		var localPos = m_line.transform.localPosition;
		
		// Integer spacing between markers, so the first and last sit at the two ends of the line.
		// For example, width 300 and 3 matches give 150, placing markers at x, x+150 and x+300; a
		// width of 301 also gives 150 because the division truncates.
		int offset = (int)(m_line.width / (MatchCount - 1));
		
		// The template is switched on so that its clones start active, and it is switched off
		// again after the loop so that only the clones are visible.
		m_matchOriginal.Parent.SetActive(true);
		for(int i = 0; i < m_matchArray.Length; i++)
		{
			MatchStruct t = m_matchArray[i] = new MatchStruct();
			
			t.Parent = GameObject.Instantiate(m_matchOriginal.Parent) as GameObject;
			t.Parent.transform.parent = m_matchOriginal.Parent.transform.parent;
			t.Parent.transform.localPosition = localPos;
			t.Parent.transform.localRotation = m_matchOriginal.Parent.transform.localRotation;
			t.Parent.transform.localScale = m_matchOriginal.Parent.transform.localScale;
			
			// Each child is looked up in the clone by the name of the matching child in the
			// template, so a clone needs the same child names as the template.
			t.MatchCount = FindChildFromName<UILabel>(t.Parent, m_matchOriginal.MatchCount.name);
			t.Orb        = FindChildFromName<UISprite>(t.Parent, m_matchOriginal.Orb.name);
			t.WinLabel   = FindChildFromName<UILabel>(t.Parent, m_matchOriginal.WinLabel.name);
			t.LoseLabel  = FindChildFromName<UILabel>(t.Parent, m_matchOriginal.LoseLabel.name);
			
			// The label shows the 1-based match number, so index 0 is displayed as match 1.
			t.MatchCount.text = Wizard.Data.SystemText.Get("Battle_0209", new string[]{ (i + 1).ToString() });
			
			localPos.x += (float)offset;
		}
		m_matchOriginal.Parent.SetActive(false);

		m_selecterOriginal.Parent.SetActive(false);
		
		m_isCreated = true;
	}
	
	public void SetMatch(int matchNum, eRESULT result)
	{
		if (!m_isCreated)
			return;

		// matchNum is a 0-based index into the created markers; a value outside 0..MatchCount-1
		// throws.
		var m = m_matchArray[matchNum];

		m.WinLabel.gameObject.SetActive(result == eRESULT.WIN);
		m.LoseLabel.gameObject.SetActive(result == eRESULT.LOSE);

		switch (result)
		{
		case eRESULT.EMPTY: m.Orb.spriteName = SPRITE_NAME_ORB_EMPTY; break;
		case eRESULT.WIN:   m.Orb.spriteName = SPRITE_NAME_ORB_WIN;   break;
		case eRESULT.LOSE:  m.Orb.spriteName = SPRITE_NAME_ORB_LOSE;  break;
		}
	}
	
	public void SetCurrent(int matchNum)
	{
		if (!m_isCreated)
			return;

		// 全て非表示にする
		m_selecterOriginal.Parent.SetActive(false);

		for (int i = 0; i < m_matchArray.Length; i++)
		{
			var m = m_matchArray[i];

			// 現在位置を判定し、あれば表示
			bool isCurrent = (i == matchNum);
			if (isCurrent)
			{
				m_selecterOriginal.Parent.SetActive(true);
				// Only the world x is copied from the current marker; the selector keeps its own y
				// and z.
				var pos = m_selecterOriginal.Parent.transform.position;
				pos.x = m.Parent.transform.position.x;
				m_selecterOriginal.Parent.transform.position = pos;
			}
			
			// 何戦目以降なら勝敗不明なので消す
			if (i >= matchNum)
			{
				this.SetMatch (i, eRESULT.EMPTY);
				
				// 現在以降なら縮小して表示
				if (i > matchNum)
				{
					// Orbs for matches after the current one are shrunk to 0.32 of unit scale.
					// This method does not scale orbs back up for the current match or earlier
					// ones.
					m.Orb.transform.localScale = Vector3.one * 0.32f;
				}
			}
		}
	}
	
	public void Destroy()
	{
		if (m_matchArray != null)
		{
			for (int i = 0; i < m_matchArray.Length; i++)
			{
				if (m_matchArray[i].Parent != null)
				{
					// This call takes an argument, so it goes to UnityEngine.Object.Destroy and
					// not to this parameterless method.
					Destroy(m_matchArray[i].Parent);
				}
			}
			
			m_matchArray = null;
		}
		
		m_isCreated = false;
	}
	
	private T FindChildFromName<T>(GameObject parent, string name)
	{
		// The child is found by name under parent's transform; if no child has that name,
		// GetComponent is called on null and throws.
		return parent.transform.FindChild(name).GetComponent<T>();
	}

	void Start()
	{
		if (m_isCreateOnStart)
		{
			this.Create ();
		}
	}
}
