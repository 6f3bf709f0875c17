/*
 * Builds one AreaSelectUI.ChapterData for each quest master row that belongs to the class selected
 * in the data manager, in master-list order, and hands the finished list out through
 * GetChapterData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャプター情報の作成クラス
/// </summary>
public class ChapterInfoCreater
{
    private List<AreaSelectUI.ChapterData> _chapterDataList;

    public ChapterInfoCreater()
    {
		_chapterDataList = new List<AreaSelectUI.ChapterData>(8);
		int selectedClassId			= GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID;
		AreaSelectUI.ChapterData cd	= null;

		foreach (QuestMaster mst in Wizard.Data.QuestInfo.data.quest_master) {
			if (selectedClassId != mst.quest_id)
				continue;

			cd							= new AreaSelectUI.ChapterData ();
			cd.ChapterID				= mst.chapter_id;
			cd.Battle3DFieldID			= mst.battle3dfield_id;
			// int.Parse and float.Parse throw FormatException on non-numeric master text, which
			// aborts the whole constructor.
			cd.ChapterBGID				= int.Parse (mst.bg_file_name);
			cd.ChapterEffectPath		= mst.chapter_effect_path;
			cd.MapIconPos.x				= float.Parse (mst.x_coordinate);
			cd.MapIconPos.y				= float.Parse (mst.y_coordinate);
			cd.Reward					= mst.reward;
			cd.IsUnderMaintenance		= !mst.is_available_deck;
			cd._isExistStoryBattle		= mst._isExistBattle;
			cd.IsOpen					= false;
			cd.IsClear					= false;

			// Both flags were reset just above and are overwritten here from the user quest list:
			// open when a record exists, cleared when it is finished.
			AreaSelectUtility.CheckChapterCleared(mst.quest_id, mst.chapter_id, ref cd.IsOpen, ref cd.IsClear);
			_chapterDataList.Add(cd);
		}
    }

    /// <summary>
    /// チャプター情報を取得する
    /// </summary>
    public List<AreaSelectUI.ChapterData> GetChapterData()
    {
        // Returns the field itself, so changes the caller makes to the list affect this instance.
        return _chapterDataList;
    }
}
