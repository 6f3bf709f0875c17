/*
 * Migrates an account with a transition code. SetParameter posts the connect type, the viewer id
 * the user typed and the password. A successful Parse switches Certification.ViewerId to the
 * chained_viewer_id returned by the server.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
    public class UpdateTransitionCodeTask : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.TransitionCodeMigration;

        public override string Url
        {
            get
            {
                string url = string.Format("{0}{1}",
                    CustomPreference.GetApplicationServerURL(),
                    CuteNetworkDefine.ApiUrlList[apiType]
                );

                return url;
            }
        }

        public void SetParameter(int type, string input_viewer_id, string password)
        {
            TransitionCodeParams Params = new TransitionCodeParams();
            Params.connect_type = type;
            // The typed viewer id is sent as a string, exactly as entered, without conversion to a
            // number.
            Params.input_viewer_id = input_viewer_id;
            Params.password = password;
            this.Params = Params;
        }

        protected override int Parse()
        {
            int resultCode = base.Parse();
            if(resultCode != 1)
            {
                return resultCode;
            }
            JsonData response = ResponseData["data"];

            // Applied on every success without the emptiness check the social account task makes,
            // so a successful response needs to carry chained_viewer_id.
            Certification.ViewerId = response["chained_viewer_id"].ToInt();

            return resultCode;
        }

        private class TransitionCodeParams : PostParams
        {
            public int connect_type;
            public string input_viewer_id = string.Empty;
            public string password = string.Empty;
        }
    }
}
