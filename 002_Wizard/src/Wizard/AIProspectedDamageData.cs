/*
 * Typed copy of an execute-damage row, with the category string turned into an AICategory.
 * AIExecuteLineData keys these entries by that category together with MaxPp.
 */
namespace Wizard
{
    public class AIProspectedDamageData
    {
        public AIProspectedDamageData(AIExecuteDamageDataAsset asset)
        {
            ID = asset.ID;
            Category = AIPolicyData.ConvertStringToCategory(asset.Category);
            MaxPp = asset.MaxPp;
            Damage = asset.Damage;
            VengeanceDamage = asset.VengeanceDamage;
        }

        public int ID { get; private set; }
        public AICategory Category { get; private set; }
        public int MaxPp { get; private set; }
        public int Damage { get; private set; }
        public int VengeanceDamage { get; private set; }
    }
}
