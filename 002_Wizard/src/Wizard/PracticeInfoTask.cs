/*
 * Fetches practice data. On a normal status it replaces Data.PracticeDataMgr with a new
 * PracticeDataMgr built from the whole data object.
 */
using LitJson;

namespace Wizard
{
    /// <summary>
    ///     お試しデータ情報を一括で取得する
    /// </summary>
    public class PracticeInfoTask : BaseTask
    {
        public PracticeInfoTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.PracticeInfo;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            //データを整形して格納
            Data.PracticeDataMgr = new PracticeDataMgr(ResponseData["data"]);

            return ret;
        }
    }
}
