/*
 * Parses a 2Pick entry response by copying candidate_class_ids into candidateClassIds, one int per
 * element, in order.
 */
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// エントリー情報
	/// CardList API
	/// </summary>
	public class Entry : HeaderData
	{
		/// <summary>
		/// エントリ者に送られる候補アレキサンドリアID
		/// ※現在は3つ送られる
		/// </summary>
		public int[] candidateClassIds;

		public Entry()
		{
		}

		public Entry(JsonData data)
		{
			JsonData classIdsJsonData = data["candidate_class_ids"];
			// Sized from the JSON count, so any number of IDs is accepted, not only three.
			candidateClassIds = new int[classIdsJsonData.Count];
			for(int i = 0; i < classIdsJsonData.Count; i++)
			{
				int candidateClassId = classIdsJsonData[i].ToInt();
				candidateClassIds[i] = candidateClassId;
			}
		}
	}
}
