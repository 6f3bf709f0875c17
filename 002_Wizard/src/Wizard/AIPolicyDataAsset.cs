/*
 * Holds one policy table row, read from six string columns: ID, category, priority, type, argument
 * and condition. Only ID and priority are parsed to numbers. The row needs at least six columns.
 */
namespace Wizard
{
    public class AIPolicyDataAsset
    {
        public AIPolicyDataAsset(string[] columns)
        {
            int index = 0;
            ID = AIScriptParser.ParseInt(columns[index++]);
            Category = columns[index++];
            Priority = AIScriptParser.ParseInt(columns[index++]);
            Type = columns[index++];
            Arg = columns[index++];
            Cond = columns[index++];
        }

        public int ID { get; private set; }
        public string Category { get; private set; }
        public int Priority { get; private set; }
        public string Type { get; private set; }
        public string Arg { get; private set; }
        public string Cond { get; private set; }
    }
}
