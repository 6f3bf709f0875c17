/*
 * Hosts the room screen by creating one RoomBase prefab for the current rule: the tournament
 * prefab for offline tournaments under the multi-deck rule, the multi-deck prefab for other
 * multi-deck rooms, and the single-deck prefab otherwise. Screen lifecycle calls and scene-change
 * requests are passed on to that child.
 */
using System;
using UnityEngine;

using Cute;
using Tellalin.Extensions;


namespace Wizard.RoomMatch
{
	public class RoomRoot : UIBase
	{
		[SerializeField]
		private GameObject _roomSingleDeckPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckPrefab;
		[SerializeField]
		private GameObject _roomTournamentPrefab;

		private RoomBase _childRoom;

		/// <summary>
		/// Runs before onFirstStart, so the child exists and knows its root before Initialize is
		/// called on it.
		/// </summary>
		private void Awake()
		{
			GameObject childObj = null;
			if (RoomBase.ConnectController.IsMultiDeckRule)
			{
				if(RoomBase.ConnectController.IsOfflineTournament)
				{
					childObj = NGUITools.AddChild(gameObject, _roomTournamentPrefab);
				}
				else
				{
					childObj = NGUITools.AddChild(gameObject, _roomMultiDeckPrefab);
				}
			}
			else
			{
				childObj = NGUITools.AddChild(gameObject, _roomSingleDeckPrefab);
			}
			_childRoom = childObj.GetComponent<RoomBase>();
			_childRoom.InitializeRoot(this);
		}

		public override void onFirstStart()
		{
			this.IsShowFooterMenu = true;
			base.onFirstStart();
			_childRoom.Initialize();
		}
		protected override void onOpen()
		{
			base.onOpen();
		}
		/// <summary>
		/// The child is closed before its RoomBase component is destroyed.
		/// </summary>
		protected override void onClose()
		{
			base.onClose();
			_childRoom.onClose();
			GameObject.Destroy(_childRoom);
		}

		public void CreateChangeSceneDialog(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param = null, System.Action moveCallBack = null)
		{
			_childRoom.CreateChangeSceneDialog(nextScene, param, moveCallBack);
		}
	}
}
