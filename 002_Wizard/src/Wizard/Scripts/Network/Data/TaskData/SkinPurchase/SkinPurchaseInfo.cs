/*
 * Holds the skin series purchase list, allocated empty at construction and exposed only through a
 * getter, so it is filled in place rather than replaced.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
    public class SkinPurchaseInfo
    {
        private List<SkinSeriesPurchaseInfo> _SeriesList = new List<SkinSeriesPurchaseInfo>();
        public List<SkinSeriesPurchaseInfo> seriesList
        {
            get
            {
                return _SeriesList;
            }
        }
    }
}
