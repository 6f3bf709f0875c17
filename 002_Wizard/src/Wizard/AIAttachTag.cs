/*
 * Parses one attach-tag line into an AIPlayTag. The text is split into three pieces, which become
 * the type, argument and condition of an AIPlayTagAsset. That asset is then handed to the new tag.
 */
using System.Text.RegularExpressions;

namespace Wizard
{
    public class AIAttachTag : AIScriptArgumentExpressions
    {
        public AIAttachTag(string text)
            : base(text)
        {
        }

        public AIPlayTag Tag { get; private set; }

        protected override void InitExpressions(string text)
        {
            // The text must yield at least three pieces, or the indexing below throws.
            var strings = SplitTextToWords(text);

            var asset = new AIPlayTagAsset();
            // Braces and spaces are trimmed from both ends only. For example, "{A} ; {B} ; {C}"
            // splits into "{A}", "{B}" and "{C}", which become A, B and C.
            var separator = new[] { '{', '}', ' ' };
            asset.Type = strings[0].Trim(separator);
            asset.Arg = strings[1].Trim(separator);
            asset.Condition = strings[2].Trim(separator);

            Tag = new AIPlayTag();
            Tag.InitFromTextAsset(asset);
        }

        private string[] SplitTextToWords(string text)
        {
            // The text splits on one whitespace, a semicolon and one whitespace, but only where a
            // '{' follows. The lookahead keeps that brace in the next piece.
            string pattern = @"\s\;\s(?=\{)";
            var words = Regex.Split(text, pattern);
            return words;
        }
    }
}
