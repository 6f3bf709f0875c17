/*
 * Builds the scrollable list of keyword and buff explanations shown in a battle dialog.
 * SetKeywordInfos and SetBuffInfos each turn their input into label pairs, and AddKeywordInfo
 * clones the SkillInfo prefab under the table for each pair and records it in m_skillInfoList.
 * Both then start RepositionTable, which waits a frame, lays out the table, scrolls to the top and
 * runs the optional finish callback. SetScrollView anchors the scroll panel inside a given dialog
 * window and should run before entries are laid out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using static Wizard.Data;

/// <summary>
/// バトル中の説明UIリスト管理クラス
/// </summary>
public class BattleKeywordInfoListMgr : MonoBehaviour {
	/// <summary>
	/// Indices into the prefab's labels array: the first label holds the keyword or card name, the
	/// second the wrapped description.
	/// </summary>
	private const int LABEL_KEYWORD 		= 0;
	private const int LABEL_DESC			= 1;

	[SerializeField] private UIScrollView	ScrollView;		// 説明文を入れるScrollView
	[SerializeField] private NguiObjs		SkillInfo;		// 説明表示のプレハブ
	[SerializeField] private UITable		_table;

	/// <summary>
	/// Optional callback run at the end of every RepositionTable; while it is null, nothing runs.
	/// </summary>
	private System.Action					ResetTableFinishAction;

	// このクラスで管理しているSkillInfoのリスト
	private IList<NguiObjs> m_skillInfoList = new List<NguiObjs>();

	/// <summary>
	/// A word with no description is skipped, so no entry appears for it. Example: with
	/// currentWords ["A","B"] and only "B" in keywords, one entry is added.
	/// </summary>
	public void SetKeywordInfos(IList<string> keywords, IList<string> currentWords) {
		for(int idx = 0; idx < currentWords.Count; idx++) {
			string desc = GetKeywordDesc(currentWords[idx], keywords);
			if(desc != string.Empty) {
				AddKeywordInfo(currentWords[idx], desc, LabelDefine.TEXT_COLOR_KEYWORD);
			}
		}
		StartCoroutine(RepositionTable());
	}

	/// <summary>
	/// baseCardID and buff are paired by index, so buff needs at least as many items as baseCardID.
	/// A card with a null or empty name is shown with a system-text fallback instead.
	/// </summary>
	public void SetBuffInfos(List<int> baseCardID, List<string> buff) {
		string cardName = string.Empty;
		for(int i = 0; i < baseCardID.Count; i++) {
			if(CardMaster.GetInstance().GetCardParameterFromId(baseCardID[i]).CardName == null || CardMaster.GetInstance().GetCardParameterFromId(baseCardID[i]).CardName == string.Empty) {
				cardName = Data.SystemText.Get("BattleLog_0097");
			} else {
				cardName = CardMaster.GetInstance().GetCardParameterFromId(baseCardID[i]).CardName;
			}
			AddKeywordInfo(cardName, buff[i], LabelDefine.TEXT_COLOR_NORMAL);
		}
		StartCoroutine(RepositionTable());
	}

	/// <summary>
	/// The one-frame wait gives the newly cloned entries a frame before Reposition lays them out.
	/// The scroll bar is reset after the layout, and only then does the callback run.
	/// </summary>
	private IEnumerator RepositionTable() {
		yield return null;
		_table.Reposition();
		ScrollView.verticalScrollBar.value = 0;		// ダイアログ生成後にスクロールバーの位置を一番上に戻す

		if(ResetTableFinishAction != null) {
			ResetTableFinishAction();
		}
	}

	/// <summary>
	/// SkillInfoを追加する
	/// </summary>
	public void AddKeywordInfo(string keyword, string desc, Color32 keywordColor) {
		// 新しくSkillInfoを作成
		NguiObjs skillInfo = UnityEngine.Object.Instantiate(SkillInfo) as NguiObjs;
		// The clone is parented under the table so that Reposition lays it out, and its scale is
		// set back to 1 after reparenting.
		skillInfo.transform.parent = _table.transform;
		skillInfo.labels[LABEL_KEYWORD].text = keyword;
		skillInfo.labels[LABEL_KEYWORD].color = keywordColor;
		skillInfo.labels[LABEL_DESC].SetWrapText(desc);
		skillInfo.transform.localScale = new Vector3(1, 1, 1);
		// The object name is the entry's index in the list, so the third entry added is named "2".
		skillInfo.gameObject.name = m_skillInfoList.Count.ToString();
		skillInfo.gameObject.SetActive(true);

		// Refreshes every child widget's anchors so they recompute against the new parent.
		foreach(var uiRect in skillInfo.gameObject.GetComponentsInChildren<UIRect>()) {
			uiRect.ResetAndUpdateAnchors();
		}

		m_skillInfoList.Add(skillInfo);
	}

	/// <summary>
	/// 設定されたウィンドウのサイズに合わせてscrollViewを調整する
	/// </summary>
	public void SetScrollView(DialogBase dia) {
		UIPanel uiPanel			= ScrollView.GetComponent<UIPanel>();
		GameObject windowSprite	= dia.WindowSprite.gameObject;
		GameObject titleLine	= dia.titleLine.gameObject;

		// Insets the panel 10 units below the title line, 25 units above the window's bottom and
		// 25 units in from its left and right edges.
		uiPanel.topAnchor.target	= titleLine.transform;
		uiPanel.topAnchor.relative	= 0.0f;
		uiPanel.topAnchor.absolute	= -10;
		uiPanel.bottomAnchor.target = windowSprite.transform;
		uiPanel.bottomAnchor.relative = 0.0f;
		uiPanel.bottomAnchor.absolute = 25;
		uiPanel.leftAnchor.target	= windowSprite.transform; 
		uiPanel.leftAnchor.relative = 0.0f;
		uiPanel.leftAnchor.absolute = 25;
		uiPanel.rightAnchor.target	= windowSprite.transform; 
		uiPanel.rightAnchor.relative = 1.0f;
		uiPanel.rightAnchor.absolute = -25;

		// Lets a drag on the window sprite scroll this list; the window sprite must carry a
		// UIDragScrollView.
		UIDragScrollView dragScrollView	= windowSprite.GetComponent<UIDragScrollView>();
		dragScrollView.scrollView		= ScrollView;
		
		uiPanel.UpdateAnchors();
	}

	/// <summary>
	/// スキル名からそのスキルの解説を取得する。
	/// </summary>
	private string GetKeywordDesc(string skill, IList<string> keywords) {
		string desc = string.Empty;
		// The word's position in keywords selects the master key: index 0 gives
		// "Battle_keyword_0001" and index 11 gives "Battle_keyword_0012". A word that is not found
		// returns string.Empty.
		int keywordIdx = keywords.IndexOf(skill);

		if(keywordIdx >= 0) {

			// KEYWORDに値がある場合
			string keyword	= "Battle_keyword_" + string.Format("{0:D4}", keywordIdx + 1);
			desc			= Data.Master.BattleKeyWordDic[keyword];
			desc			= desc.Trim();
		}

		return desc;
	}

	/// <summary>
	/// Names come back in the order the entries were added, read from their keyword labels.
	/// </summary>
	public List<string> GetKeyWordNameList() {
		List<string> names = new List<string>(m_skillInfoList.Count);
		for(int idx = 0; idx < m_skillInfoList.Count; idx++) {
			names.Add(m_skillInfoList[idx].labels[LABEL_KEYWORD].text);
		}
		return names;
	}

	/// <summary>
	/// Returns the live list rather than a copy, so changes a caller makes show up here.
	/// </summary>
	public IList<NguiObjs> GetSkillInfoList() {
		return m_skillInfoList;
	}

	public float GetScrollViewSizeY() {
		return ScrollView.GetComponent<UIPanel>().GetViewSize().y;
	}

	public void SetResetTableFinishAction(System.Action inAction) {
		ResetTableFinishAction = inAction;
	}

	/// <summary>
	/// Sets the scroll position directly; RepositionTable uses 0 for the top.
	/// </summary>
	public void SetKeyWordFocus(float inScrollBarValue) {
		ScrollView.verticalScrollBar.value = inScrollBarValue;
	}
}
