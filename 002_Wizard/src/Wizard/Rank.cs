/*
 * Parses one master row into rank id, name and path, in that column order.
 */
namespace Wizard
{
	/* **********************************************
	* 階級＋キャリア
	* ****************************************** */
    public class Rank
    {
        public int rank_id;
		public string rank_name;
		public string rank_path;
		
		private int index;

		public Rank(string[] columns)
		{
			// int.Parse throws if the first column is not an integer.
			rank_id = int.Parse(columns[index++]);
			rank_name = columns[index++];
			rank_path = columns[index++];
		}
    }

}
