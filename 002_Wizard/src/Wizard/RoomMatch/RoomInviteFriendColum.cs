using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
	using Wizard.UIFriend.Friend;

	/// <summary>One friend's row of the invitation list: name, rank and a button to pick it.</summary>
	public class RoomInviteFriendColum : MonoBehaviour
	{
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _rankLabel;
		[SerializeField] private UIButton _buttonObject;
		[SerializeField] private GameObject _underLineObject;

		public UIButton ButtonObject
		{
			get { return _buttonObject; }
		}

		public GameObject UnderLineObject
		{
			get { return _underLineObject; }
		}

		/// <summary>Shows the friend; loadedList names the friends' assets already loaded.</summary>
		public void SetPlayerData(Wizard.UIFriend.Friend.PlayerData player, List<string> loadedList)
		{
			_nameLabel.text = player.Name;
			_rankLabel.text = player.Rank.ToString();
		}
	}
}
