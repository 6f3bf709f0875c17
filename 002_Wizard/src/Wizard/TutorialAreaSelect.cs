/*
 * Parses one row into a tutorial step, an x/y position and a background file name, read in that
 * order.
 */
namespace Wizard
{
	/* **********************************************
	* チュートリアルエリア選択矢印
	* ****************************************** */
    public class TutorialAreaSelect
    {
        public int _tutorialStep;
		/// <summary>
		/// Always overwritten by the fourth column in the constructor.
		/// </summary>
		public string _bg_file_name = string.Empty;
		public float _x_coordinate;
		public float _y_coordinate;
		
		private int _index;

		public TutorialAreaSelect(string[] columns)
		{
			_tutorialStep = int.Parse(columns[_index++]);
			// float.Parse uses the current culture's decimal separator.
			_x_coordinate = float.Parse(columns[_index++]);
			_y_coordinate = float.Parse(columns[_index++]);
			_bg_file_name = columns[_index++];
		}

    }

}
