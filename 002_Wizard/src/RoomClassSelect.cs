/*
 * Adapts the two-pick class selection screen to room matches. A chosen class is sent through the
 * room's own player controller, and the caller's message is forwarded only after that send
 * completes; watchers skip the send. GotoCardSelect reads the chosen class from Data.TwoPickInfo
 * and finds its slot among the room's candidate classes. It then fades out every other class
 * object and calls ClassDecideStart. When watching, character parameters come from the three
 * character ids in the shared class info instead of the base lookup.
 */
using Cute;
using System.Collections.Generic;
using Wizard;
using Wizard.RoomMatch;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.UI;

public class RoomClassSelect : TwoPickClassSelectBase
{
    public bool isWatch { get; set; }
    public UIBase UIBase { get; set; }


    protected override UnityEngine.GameObject GetUIBaseGameObject()
    {
        return ParentObject;
    }
    protected override List<string> GetLoadAssetList()
    {
        return LoadAssetList;
    }
    protected override CandidateClass GetClassInfo()
    {
        return null;
    }

    // 親UIのバックボタン制御
    protected override void SetBackButton()
    {
        // コールバック設定
        UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
        changeViewSceneParam.MyPageMenuIndex = 2;//ルーム選択画面を開く
        changeViewSceneParam.IsCutCardMotion = true;//アニメーションキャンセル
        changeViewSceneParam.OnFinishChangeView = () => {
            var myPageUINew = MyPageUINew.GetInstance();
            myPageUINew.GoToRoomMatch();//アニメーション抜けたらルーム画面開く
        };
        // Registers the default MyPage back event with no callback first, then attaches the
        // parameters so the change opens menu index 2 and runs the room-match callback.
        UIManager.GetInstance().SetBackButtonEvent(UIBase.gameObject, UIManager.ViewScene.MyPage, null);//デフォルトのコールバック登録
        UIManager.GetInstance().SetBackButtonParameter(changeViewSceneParam);
    }

    protected override void ConnectTask(UnityEngine.GameObject sendObj, string msg, int classId)
    {
        // Without a connect controller nothing is sent and only the loading overlay closes, so
        // sendObj never receives msg.
        if (RoomBase.ConnectController != null)
        {
            if (!isWatch)
            {
                var room = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                // msg is sent from the completion callback, so the receiver runs only after the
                // class selection round trip finishes.
                room.SetSelectClass(classId, () => { sendObj.SendMessage(msg); });
            }
            else
            {
                sendObj.SendMessage(msg);
            }
        }
        else
        {
            UIManager.GetInstance().closeInSceneLoading();
        }
    }

    public void GotoCardSelect()
    {
        // 送信時に選択クラスIDが決まる
        _selectClassId = Data.TwoPickInfo.classInfo.selectedClassId;

        // 対戦相手のクラスが見てるクラスの位置
        for (int i = 0; i < Data.RoomTwoPickInfo.candidateClassIds.Length; i++)
        {
            if (_selectClassId == Data.RoomTwoPickInfo.candidateClassIds[i])
            {
                // If the selected id is not among the candidates, _selectClassIndex keeps whatever
                // value it already had.
                _selectClassIndex = i;
                break;
            }
        }

        // 選択されなかったクラスを下へ
        for (int i = 0; i < classIds.Length; i++)
        {
            // classIds and _viewData.ClassObjs are indexed together, so each non-selected class
            // fades to alpha 0 over 0.5 seconds and its panel depth is set to 10.
            if (classIds[i] != _selectClassId)
            {
                TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, 0.5f, 0);
                _viewData.ClassObjs[i].gameObject.GetComponent<UIPanel>().depth = 10;
            }
        }

        ClassDecideStart();
    }

    public void TitleObjectEnable(bool inEnable)
    {
        _viewData.TitleObj.gameObject.SetActive(inEnable);
    }


    protected override ClassCharacterMasterData GetCharacterParameter(int inClassId)
    {
        if (isWatch == false)
        {
            return base.GetCharacterParameter(inClassId);
        }

        // Entries follow the candidate order, so a class found at candidateClassIds[2] uses
        // charaId3; an id not found leaves the index at 0 and uses charaId1.
        int[] charaIdList = { Data.TwoPickInfo.classInfo.charaId1, Data.TwoPickInfo.classInfo.charaId2, Data.TwoPickInfo.classInfo.charaId3 };

        int inputDengerIndex = 0;
        for (int i = 0; i < Data.RoomTwoPickInfo.candidateClassIds.Length; i++)
        {
            if (Data.RoomTwoPickInfo.candidateClassIds[i] == inClassId)
            {
                inputDengerIndex = i;
                break;
            }
        }

        return GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByCharaId(charaIdList[inputDengerIndex]);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Closes any in-scene loading still open after the base teardown, for example one left by
        // a send that never completed.
        UIManager.GetInstance().closeInSceneLoading();
    }
}
