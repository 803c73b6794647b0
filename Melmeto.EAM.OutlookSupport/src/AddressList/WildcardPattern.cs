using System.Text.RegularExpressions;

namespace Melmeto.EAM.OutlookSupport.AddressList
{
    /// <summary>
    /// An address pattern of the include/exclude settings: a wildcard ('*' any run of characters, '?' one character)
    /// matching the whole address, or, when isRegex is set, a regular expression found anywhere in it; case is ignored.
    /// </summary>
    public sealed class WildcardPattern
    {
        private readonly Regex _regex;

        public WildcardPattern(string pattern, bool isRegex)
        {
            var expression = isRegex
                                 ? pattern
                                 : @"\A" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + @"\z";
            _regex = new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        public bool IsMatch(string address)
        {
            return address != null && _regex.IsMatch(address);
        }
    }
}
