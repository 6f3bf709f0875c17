/*
 * Builds a lookup from a class ID and deck level pair to an AI deck file name out of CSV rows,
 * plus a list of the distinct file names. Each row is an ArrayList of strings read by fixed column
 * index; the key class and its comparer make two keys with the same pair equal inside the
 * dictionary.
 */
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// AI戦に使用するデッキ情報を一元管理するクラス
    /// </summary>
    public class AIDeckFileNameList
    {
        private const int CLASS_ID_INDEX  = 0;
        private const int DECK_LEVEL_INDEX = 1;
        private const int FILE_NAME_INDEX = 2;

        private readonly Dictionary<MyKey, string> _dataTable = new Dictionary<MyKey, string>( new MyKeyComparer() );
        private readonly List<string>              _fileNameList = new List<string>();

        public AIDeckFileNameList( ArrayList csvData )
        {
            foreach ( ArrayList t in csvData )
            {
                string[] args     = ((string[])t.ToArray( typeof( string ) ));
                string fileName = args[ FILE_NAME_INDEX];
                // int.Parse throws on non-numeric columns, and Dictionary.Add throws when the same
                // class and level appear twice.
                _dataTable.Add(new MyKey(int.Parse(args[CLASS_ID_INDEX]), int.Parse(args[DECK_LEVEL_INDEX])), fileName);

                // Keeps each file name once, in first-seen order, even when several rows share it.
                if (!_fileNameList.Contains(fileName))
                {
                    _fileNameList.Add(fileName);
                }
            }
        }

        /// <summary>
        /// クラスTypeとデッキレベルから対応するデッキデータのファイル名を返す
        /// </summary>
        public string GetFileName(int classId, int deckLevel)
        {
            var key = new MyKey(classId, deckLevel);
            // The indexer throws KeyNotFoundException when the pair was not in the CSV.
            return _dataTable[key];
        }

        public List<string> GetFileNameList()
        {
            // Returns the internal list, not a copy.
            return _fileNameList;
        }

        /// <summary>
        /// Dictionary参照用のキー
        /// </summary>
        private class MyKey
        {
            public MyKey(int classId, int deckLevel)
            {
                ClassId   = classId;
                DeckLevel = deckLevel;
            }

            public int ClassId   { get; private set; }
            public int DeckLevel { get; private set; }
        }

        private class MyKeyComparer : IEqualityComparer<MyKey>
        {
            public bool Equals(MyKey x, MyKey y)
            {
                return x.ClassId == y.ClassId &&
                       x.DeckLevel == y.DeckLevel;
            }

            /// <summary>
            /// Example: class 3, level 2 gives 3002; equal keys always give equal hashes, as Equals
            /// requires.
            /// </summary>
            public int GetHashCode(MyKey obj)
            {
                // あまり突き詰めてテストしていないが、同じ値にはならなさそうなロジック
                return obj.ClassId * 1000 + obj.DeckLevel;
            }
        }
    }
}
