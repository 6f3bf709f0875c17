/*
 * Parses one tutorial popup row of nine columns: popup id, tutorial id, title, type,
 * comma-separated effect paths and positions, then three texts. Columns are consumed strictly in
 * this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/* **********************************************
	* チュートリアル用データ
	* ****************************************** */
    public class TutorialData
    {
        /// <summary>
        /// Parsed from an integer column; values start at 0 and step by one.
        /// </summary>
        public enum POPUP_TYPE
        {
			TutorialPopupTypeA = 0,
			TutorialPopupTypeB,
			TutorialPopupTypeC,
			TutorialPopupTypeD,
        }

        public int popup_id;
        public int tutorial_id;
        public string popup_title;

        public POPUP_TYPE popup_type;
		/// <summary>
		/// Both list initializers are replaced in the constructor.
		/// </summary>
		public List<string> effect_path = new List<string> ();
		public List<string> effect_position = new List<string> ();

        public string text1;
        public string text2;
        public string text3;

		private int index;

		public TutorialData(string[] columns)
		{
			popup_id = int.Parse(columns[index++]);
			tutorial_id = int.Parse(columns[index++]);
			popup_title = columns[index++];
			// The cast does not check range, so "7" gives an undefined POPUP_TYPE value, not an
			// exception.
			popup_type = (POPUP_TYPE)int.Parse(columns[index++]);
			// "a,b" becomes ["a","b"]; a column without commas yields a one-element list.
			var pathPath = columns[index++].Split(',');
			effect_path = pathPath.ToList();
			// Split independently of paths, so the two list lengths are never checked against each
			// other.
			var positionArr = columns[index++].Split(',');
			effect_position = positionArr.ToList();
			text1 = columns[index++];
			text2 = columns[index++];
			text3 = columns[index++];
		}
    }
}
