/*
 * Posts the user's birth date string. On success it records the server time from the response
 * headers, together with Unity's real time since startup, on CreateItemList.
 */
using UnityEngine;

namespace Cute
{
    public class UpdateBirthTask : NetworkTask
    {
        private CuteNetworkDefine.ApiType apiType = 
            CuteNetworkDefine.ApiType.BirthUpdate;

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

        public void SetParameter(string birth)
        {
            UpdateBirthPostParams Params = new UpdateBirthPostParams();
            Params.birth = birth;

            this.Params = Params;
        }

        protected override int Parse()
        {
            int resultCode = base.Parse();
            if (resultCode != 1)
            {
                return resultCode;
            }

            // Stored as a pair so the server clock can be related to local elapsed time.
            // Time.realtimeSinceStartup is not affected by Time.timeScale.
            CreateItemList.BirthDayUpdateServerTime = ResponseData["data_headers"]["servertime"].ToInt();
            CreateItemList.BirthDayUpdateRealTime = Time.realtimeSinceStartup;
            
            return resultCode;
        }
        
        private class UpdateBirthPostParams : PostParams
        {
            public string birth = string.Empty;
        }
    }


}
