/*
 * Registers this device with the server. SetParameter gathers model, device type, OS, app and
 * resource versions. Parse accepts the returned viewer id and short UDID only when the echoed UDID
 * equals Certification.Udid. On a match it stores the ids, empties the session id, and sends a
 * conversion through the OmotePlugin object if one is found.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
    public class SignUpTask : NetworkTask
    {
        /// <summary>
        /// Has no initializer, so the enum's default value selects the path looked up in
        /// ApiUrlList.
        /// </summary>
        private CuteNetworkDefine.ApiType apiType;
        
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
        
        public void SetParameter()
        {
            LoginPostParams Params = new LoginPostParams();
            Params.device_name      = Toolbox.DeviceManager.GetModelName();
            Params.client_type      = Toolbox.DeviceManager.GetDeviceType().ToString();
            Params.os_version       = Toolbox.DeviceManager.GetOsVersion();
            Params.app_version      = Toolbox.DeviceManager.GetAppVersionName();
            Params.resource_version = CustomPreference.GetVersionFolderName();
            this.Params = Params;
        }

        protected override int Parse()
        {
            // Everything this task reads, including the ids, comes from data_headers rather than
            // data.
            JsonData response = ResponseData["data_headers"];

            resultCode = response["result_code"].ToInt();
            if (resultCode != 1)
            {
                return resultCode;
            }

            int    viewerId = response["viewer_id"].ToInt();
            int    shortUdid = response["short_udid"].ToInt();
            string udid = response["udid"].ToString();

            // On a mismatch the error is logged and the success code is still returned, but no
            // Certification value changes.
            if (Certification.Udid != udid) {
                Debug.LogError("udid一致しません。不正のアクセスです。");
                return resultCode;
            }

            Certification.ViewerId = viewerId;
            Certification.ShortUdid = shortUdid;
            Certification.SessionId = string.Empty;

            // Found by GameObject name, so if no object has that exact name the conversion is
            // skipped without any error.
            GameObject ompl = GameObject.Find("OmotePlugin");

            if(ompl != null) {
                OmotePlugin om = ompl.GetComponent<OmotePlugin>();

                if(om != null) {
                    om.SendConversion(udid);
                }
            }

            return resultCode;
        }

        private class LoginPostParams : PostParams
        {
            public string device_name      = string.Empty;
            public string client_type      = string.Empty;
            public string os_version       = string.Empty;
            public string app_version      = string.Empty;
            public string resource_version = string.Empty;
        }
    }
}
