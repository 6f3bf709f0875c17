/*
 * Maps a skin ID to an AI emote data file name from CSV rows of skin ID and file name, and keeps
 * the distinct file names in first-seen order. Lookups go through a key class with its own
 * comparer, so keys with equal skin IDs match.
 */
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// AI戦に使用するスキンに応じたエモートデータのファイル名を一元管理するクラス
    /// </summary>
    public class AIEmoteFileNameList
    {
        private const int SKIN_ID_INDEX   = 0;
        private const int FILE_NAME_INDEX = 1;

        private readonly Dictionary<MyKey, string> _dataTable = new Dictionary<MyKey, string>(new MyKeyComparer());
        private readonly List<string>              _fileNameList = new List<string>();

        public AIEmoteFileNameList(ArrayList csvData)
        {
            foreach (ArrayList t in csvData)
            {
                string[] args     = ((string[]) t.ToArray(typeof (string)));
                string fileName = args[FILE_NAME_INDEX];
                // A repeated skin ID makes Dictionary.Add throw; a non-numeric ID makes int.Parse
                // throw.
                _dataTable.Add(new MyKey(int.Parse(args[SKIN_ID_INDEX])), fileName);

                // Several skins may share a file, but each name is listed only once.
                if (!_fileNameList.Contains(fileName))
                {
                    _fileNameList.Add(fileName);
                }
            }
        }

        /// <summary>
        /// スキンIdから対応するエモートデータのファイ名を返す
        /// </summary>
        public string GetFileName(int skinId)
        {
            var key = new MyKey(skinId);

            // Unlike the deck list, the key is checked first, so an unknown skin yields
            // string.Empty instead of an exception.
            if(_dataTable.ContainsKey(key)) {
                return _dataTable[key];
            }

            // マスターになければデフォルトのエモートデータファイル名を返す
            return string.Empty;
        }

        public List<string> GetFileNameList()
        {
            return _fileNameList;
        }

        /// <summary>
        /// Dictionary参照用のキー
        /// </summary>
        private class MyKey
        {
            public MyKey(int skinId)
            {
                SkinID = skinId;
            }

            public int SkinID { get; private set; }
        }

        private class MyKeyComparer : IEqualityComparer<MyKey>
        {
            public bool Equals(MyKey x, MyKey y)
            {
                return x.SkinID == y.SkinID;
            }

            public int GetHashCode(MyKey obj)
            {
                // The skin ID itself serves as the hash, which stays consistent with Equals.
                return obj.SkinID;
            }
        }
    }
}
