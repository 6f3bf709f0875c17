/*
 * Sends a user-entered serial code and returns base.Parse's state unchanged; nothing is read from
 * a successful reply.
 */
using System;


namespace Wizard
{
    public class MyPageCodeInputTask : BaseTask
    {

        public MyPageCodeInputTask()
            : base()
        {
            type = ApiType.Type.MyPageCodeInput;
        }

        public void SetParameter(string inCode)
        {
            MyPageCodeInputTaskParam p = new MyPageCodeInputTaskParam();

            // The code is sent exactly as given; no trimming or checking happens here.
            p.serial_code = inCode;

            Params = p;
        }

        protected override int Parse()
        {
            //--------------------------------------
            // パース
            //--------------------------------------
            int state = base.Parse();
            // Both branches return the same state, so success and failure differ only in the value
            // returned.
            if (state != (int)DataMgrBase.State.OK)
            {
                return state;
            }

            return state;
        }

        public class MyPageCodeInputTaskParam : BaseParam
        {

            public string serial_code;

        }
    }
}
