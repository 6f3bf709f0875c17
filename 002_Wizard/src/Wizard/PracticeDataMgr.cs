/*
 * Builds a PracticeData for each element of a JSON array and lets callers filter them by class id.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 修行用データリストを管理
	/// </summary>
    public class PracticeDataMgr
    {
        private List<PracticeData> _dataList = new List<PracticeData>();
		
		public PracticeDataMgr(JsonData data)
		{
			if(data == null)
			{
				// nullになるのは該当ユーザデータが空であるので終了
				return;
			}
			
			// Elements are added in array order, so filtered results keep that order.
			for(int i = 0; i < data.Count; i++)
			{
				_dataList.Add(new PracticeData(data[i]));
			}
        }
        public List<PracticeData> GetClassDataList(int classId)
        {
            // Returns a new list on each call, empty when nothing matches.
            return _dataList.Where(data => data.ClassId == classId).ToList();
        }
    }
}
