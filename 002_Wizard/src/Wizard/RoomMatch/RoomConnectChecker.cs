/*
 * Links a Matching_Room's alive-check callbacks to the room UI and connect controller. StartAlive
 * starts the check and installs the handlers. Each side's disconnect indicator is shown or hidden
 * on the RoomBase. When the opponent drops, an owner kicks and a visitor force-closes, and the
 * check then stops. When this player drops, the handler waits for dialog permission and then
 * leaves by role. _isAliveCheck keeps StartAlive and StopAlive from acting twice in a row.
 */
using Cute;
using System.Collections;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
    public class RoomConnectChecker
    {
        RoomBase _roomUI;
        Matching_Room _matching_Room;
        RoomConnectController _roomConnectController;
        bool _isAliveCheck;

        public RoomConnectChecker(RoomBase roomUI, RoomConnectController room, Matching_Room matching)
        {
            _roomUI = roomUI;
            _matching_Room = matching;
            _roomConnectController = room;
        }

        /// <summary>
        /// Both properties read false when no Matching_Room was given.
        /// </summary>
        public bool IsDispOpponentDisconnect { get { return _matching_Room != null && _matching_Room.IsDispOpponentDisconnect; } }
        public bool IsSelfOpponentDisconnect { get { return _matching_Room != null && _matching_Room.IsSelfOpponentDisconnect; } }

        public void StartAlive()
        {
            if (!_isAliveCheck)
            {
                _matching_Room.RoomStartAliveCheck();
                _matching_Room.OnOpponentDispDisconnect = () => {
                    _roomUI.SetOpponentAliveCheckDisp(true);
                };
                _matching_Room.OnOpponentDispDisconnectErase = () => {
                    _roomUI.SetOpponentAliveCheckDisp(false);
                };
                _matching_Room.OnSelfDispDisconnect = () => {
                    _roomUI.SetPlayerAliveCheckDisp(true);
                };
                _matching_Room.OnSelfDispDisconnectErase = () => {
                    _roomUI.SetPlayerAliveCheckDisp(false);
                };
                _matching_Room.OnOpponentDisconnect = () =>
                {
                    // A watcher takes neither branch and only stops the check.
                    switch (_roomConnectController.Mode)
                    {
                        case RoomConnectController.eMODE.OWNER:
                            _roomConnectController.OwnCtrl.KickRoom();
                            break;
                        case RoomConnectController.eMODE.VISITOR:
                            _roomConnectController.OwnCtrl.ForceCloseRoom();
                            break;
                    }
                    StopAlive();
                };
                _matching_Room.OnSelfDisconnect = () =>
                {
                    _roomUI.StartCoroutine(SelefDisconnectCoroutine());
                };
                // Acts only while the check is stopped: if the own controller had force-closed,
                // the check restarts and the flag is cleared.
                _matching_Room.OnReceiveAliveRoom = () =>
                {
                    if (!_isAliveCheck)
                    {
                        // 復帰処理
                        var ownCtrl = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                        if (ownCtrl.IsDoneForceClose)
                        {
                            StartAlive();
                            ownCtrl.IsDoneForceClose = false;
                        }
                    }
                };

                // Set after every handler is assigned, so a repeat call does not reinstall them.
                _isAliveCheck = true;
            }
        }

        private IEnumerator SelefDisconnectCoroutine()
        {
            // Polls each frame until RoomDialog allows a dialog to be created, then picks the
            // guest or owner exit.
            yield return new WaitWhile(() => { return !RoomConnectController.RoomDialog.PermissionDialogCreate; });

            if (!_roomConnectController.IsOwner)
            {
                _roomUI.GuestSelfDisconnectExitRoom();
            }
            else
            {
                _roomUI.OwnerExitDialog();
            }
        }

        public void StopAlive()
        {
            if (_isAliveCheck)
            {
                _isAliveCheck = false;
                _matching_Room.RoomStopAliveCheck();
            }
        }
    }
}
