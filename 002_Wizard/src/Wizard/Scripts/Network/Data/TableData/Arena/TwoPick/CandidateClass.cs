using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// The three classes (and their leaders) offered at the start of a two pick draft, and the one
	/// chosen. Reply keys: class_id_1..3, chara_id_1..3, selected_class_id, selected_chara_id.
	/// </summary>
	public class CandidateClass
	{
		public int classId1;
		public int classId2;
		public int classId3;
		public int charaId1;
		public int charaId2;
		public int charaId3;
		/// <summary>0 until a class is chosen.</summary>
		public int selectedClassId;
		public int selectedCharacterId;

		public CandidateClass()
		{
		}

		public CandidateClass(JsonData data)
		{
			classId1 = data["class_id_1"].ToInt();
			classId2 = data["class_id_2"].ToInt();
			classId3 = data["class_id_3"].ToInt();
			charaId1 = data["chara_id_1"].ToInt();
			charaId2 = data["chara_id_2"].ToInt();
			charaId3 = data["chara_id_3"].ToInt();
			selectedClassId = data["selected_class_id"].ToInt();
			selectedCharacterId = data["selected_chara_id"].ToInt();
		}
	}
}
