/*
 * Shows the ending scroll. onFirstStart fills nine labels from system text, starts the end-roll
 * position tween, and routes both the tween's finish and the skip button to one end path.
 * isFinished lets only the first of those two triggers start WaitToEnding. WaitToEnding waits 5 s
 * after the roll finishes, or no time on skip, then switches the view to AreaSelect and destroys
 * this one.
 */
using UnityEngine;
using Cute;
using System.Collections;

namespace Wizard
{
    public class Ending : UIBase
    {
        [SerializeField]
        UILabel[] m_PrologueLabel;
        [SerializeField]
        TweenPosition EndRollTweenPos;
        [SerializeField]
        NguiObjs m_BtnSkip;

        bool isFinished;

        public override void onFirstStart()
        {
            isFinished = false;

            var SysText = Data.SystemText;

            // m_PrologueLabel needs at least nine elements; indexes 0 to 8 get Story_Ending_0001
            // to Story_Ending_0009.
            m_PrologueLabel[0].text = SysText.Get("Story_Ending_0001");
            m_PrologueLabel[1].text = SysText.Get("Story_Ending_0002");
            m_PrologueLabel[2].text = SysText.Get("Story_Ending_0003");
            m_PrologueLabel[3].text = SysText.Get("Story_Ending_0004");
            m_PrologueLabel[4].text = SysText.Get("Story_Ending_0005");
            m_PrologueLabel[5].text = SysText.Get("Story_Ending_0006");
            m_PrologueLabel[6].text = SysText.Get("Story_Ending_0007");
            m_PrologueLabel[7].text = SysText.Get("Story_Ending_0008");
            m_PrologueLabel[8].text = SysText.Get("Story_Ending_0009");

            m_BtnSkip.labels[0].text = "Skip";

            EndRollTweenPos.PlayForward();
            // EventDelegate.Set replaces any handlers already on these events instead of adding to
            // them.
            EventDelegate.Set(EndRollTweenPos.onFinished, OnFinishEnding);
            EventDelegate.Set(m_BtnSkip.buttons[0].onClick, OnSkipEnding);

            // Tells UIManager the view is ready once the roll has started.
            UIManager.GetInstance().OnReadyViewScene();
        }

        void OnFinishEnding()
        {
            //既にスキップしていたら何もしない
            if (isFinished)
            {
                return;
            }
            // The flag is set before the coroutine starts, so a skip during the 5 s wait cannot
            // start a second transition.
            isFinished = true;

            //終了処理
            StartCoroutine(WaitToEnding());
        }

        void OnSkipEnding()
        {
            //既にスキップしていたら何もしない
            if (isFinished)
            {
                return;
            }
            isFinished = true;

            //終了処理
            StartCoroutine(WaitToEnding(0f));
        }

        IEnumerator WaitToEnding(float waittime = 5f)
        {
            //終了演出まで
            yield return new WaitForSeconds(waittime);

            //遷移工程
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            // The ending view is destroyed as part of the change.
            param.IsDestroy_CurrentView = true;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect, param);
        }
    }
}
