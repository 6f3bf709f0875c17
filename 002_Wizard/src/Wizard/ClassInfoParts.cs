using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The small class plate: the leader's name and class, from a class character of the master.
	/// </summary>
	public class ClassInfoParts : MonoBehaviour
	{
		[SerializeField]
		public UILabel _charaNameLabel;
		[SerializeField]
		public UILabel _clanNameLabel;

		/// <summary>The class character shown, or null before Init.</summary>
		public ClassCharacterMasterData CharaData { get; private set; }

		public void InitByCharaId(int charaId)
		{
			InitByCharaPrm(GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByCharaId(charaId));
		}

		public void InitByCharaPrm(ClassCharacterMasterData charaData)
		{
			CharaData = charaData;
			if (charaData == null)
			{
				return;
			}
			if (_charaNameLabel != null)
			{
				_charaNameLabel.text = charaData.chara_name;
			}
			if (_clanNameLabel != null)
			{
				_clanNameLabel.text = GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey((int)charaData.clan);
			}
		}
	}
}
