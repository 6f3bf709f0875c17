/*
 * Starts a Steam micro-transaction on the server. It posts the user's Steam id, app id, currency,
 * IP address and item id, and adds nothing to the base result handling.
 */
using Steamworks;

namespace Cute
{
    public class SteamMicroTxnInitTask : NetworkTask
    {
        private CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.SteamMicroTxnInit;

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

        public void SetParameter(string item_id)
        {
            MicroTxtInitPost Params = new MicroTxtInitPost();

            // If the Steamworks calls throw, the error is logged and steam_id and app_id remain
            // empty strings. The body is still assigned below, so the request can be sent without
            // them.
            try
            {
                Params.steam_id = SteamUser.GetSteamID().ToString();
                Params.app_id = SteamUtils.GetAppID().ToString();
            }
            catch (System.Exception ex) 
            {
                UnityEngine.Debug.LogError(ex.Message);
                UnityEngine.Debug.LogError(ex.StackTrace);
                UnityEngine.Debug.LogError("steam client を起動してください。");
            }
            // Taken from the static value recorded by PCPlatformSTEAM.Parse, which is null until a
            // start response has been parsed.
            Params.currency = PCPlatformSTEAM.Currency;
            Params.ip_address = Toolbox.DeviceManager.GetIpAddress();

            Params.item_id = item_id;
            this.Params = Params;
        }

        /// <summary>
        /// Returns the base result unchanged, whether or not it is 1.
        /// </summary>
        protected override int Parse()
        {
            int resultCode = base.Parse();
            if (resultCode != 1)
            {
                return resultCode;
            }
            return resultCode;
        }

        private class MicroTxtInitPost : PostParams
        {
            public string steam_id = string.Empty;
            public string app_id = string.Empty;
            public string currency = string.Empty;
            public string ip_address = string.Empty;
            public string item_id = string.Empty;
        }

    }
}
