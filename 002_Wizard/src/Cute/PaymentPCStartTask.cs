/*
 * Starts a PC purchase through a platform object that the constructor always creates as
 * PCPlatformSTEAM. SetParameter hands the building of the post body to it. Parse passes a
 * non-empty data object back to it so it can record the user's store details.
 */
using UnityEngine;

namespace Cute
{
    public class PaymentPCStartTask : NetworkTask
    {
        protected PCPlatform _platform;

        protected CuteNetworkDefine.ApiType _apiType =
            CuteNetworkDefine.ApiType.PaymentPCStart;

        public PaymentPCStartTask()
        {
            _platform = new PCPlatformSTEAM();
        }

        public override string Url
        {
            get
            {
                string url = string.Format("{0}{1}",
                    CustomPreference.GetApplicationServerURL(),
                    CuteNetworkDefine.ApiUrlList[_apiType]
                );

                return url;
            }
        }

        public void SetParameter(string ProductId)
        {
            this.Params = _platform.SetParameter(ProductId);
        }

        protected override int Parse()
        {
            int resultCode = base.Parse();
            if (resultCode != 1)
            {
                return resultCode;
            }

            // An empty data object leaves the platform's static values from any earlier parse
            // unchanged.
            if (ResponseData["data"].Count > 0)
            {
                _platform.Parse(ResponseData["data"]);
            }
            return resultCode;
        }

        //for steam.
        public PCPlatform getPCPlatform()
        {
            return _platform;
        }
    }
}
