/*
 * Plain holder for a tag's raw type, argument and condition strings, which
 * AIPlayTag.InitFromTextAsset reads.
 */
using System;
using UnityEngine;
using Wizard;

namespace Wizard
{
    //データ作成用生タグ情報記載クラス
    public class AIPlayTagAsset
    {
        public AIPlayTagAsset() {
        }

        public string Type { get; set; }
        
        public string Arg { get; set; }

        public string Condition { get; set; }
    }
}
