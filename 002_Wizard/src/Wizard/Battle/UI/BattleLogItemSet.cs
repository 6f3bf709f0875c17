/*
 * Holds a batch of log rows so they can be removed together: AddLogItem appends rows, and
 * DestroyAddedLogItem hides, unparents and passes each non-null row to
 * BattleLogManager.DestroyLogItem, then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

namespace Wizard.Battle.UI
{        
    public class BattleLogItemSet
    {
        public List<BattleLogItem> _logItemList = new List<BattleLogItem>();

        public void AddLogItem(List<BattleLogItem> logItemList)
        {
            _logItemList.AddRange(logItemList);
        }

        public void DestroyAddedLogItem()
        {
            for (int i = 0, max = _logItemList.Count; i < max; i++)
            {
                if (null == _logItemList[i]) { continue; }

                _logItemList[i].gameObject.SetActive(false);
                _logItemList[i].transform.parent = null;
                BattleLogManager.DestroyLogItem(_logItemList[i]);
            }
            _logItemList.Clear();
        }
    }
}
