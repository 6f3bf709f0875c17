/*
 * Holds one execute-damage table row, read from string columns in this order: ID, category, max
 * PP, damage and vengeance damage. The category stays a raw string here. AIProspectedDamageData
 * converts it later.
 */
namespace Wizard
{
    public class AIExecuteDamageDataAsset
    {
        public AIExecuteDamageDataAsset(string[] columns)
        {
            // The row needs at least five columns. Any extra columns are ignored.
            int index = 0;
            ID = AIScriptParser.ParseInt(columns[index++]);
            Category = columns[index++];
            MaxPp = AIScriptParser.ParseInt(columns[index++]);
            Damage = AIScriptParser.ParseInt(columns[index++]);
            VengeanceDamage = AIScriptParser.ParseInt(columns[index++]);
        }

        public int ID { get; private set; }
        public string Category { get; private set; }
        public int MaxPp { get; private set; }
        public int Damage { get; private set; }
        public int VengeanceDamage { get; private set; }
    }
}
