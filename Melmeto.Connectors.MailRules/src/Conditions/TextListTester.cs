using System;
using System.Text;
using System.Text.RegularExpressions;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions
{
    /// <summary>
    /// Tests a text against a candidate list with AND/OR logic and can strip a matched candidate
    /// from the text.
    /// </summary>
    class TextListTester
    {
        /// <summary>
        /// Removes the trigger at the given position and trims the result
        /// </summary>
        private static string RemoveTrigger(string text, string trigger, int startPos)
        {
            // -1 means not found. The text then comes back unchanged and untrimmed.
            if (startPos == -1)
                return text;

            var removedText = text.Remove(startPos, trigger.Length);

            // Removing "URGENT" at 0 from "URGENT Report" leaves " Report", and the trim gives
            // "Report". Interior double spaces stay.
            return removedText.Trim();
        }

        /// <summary>
        /// For callers that need only the verdict. The rewritten text is discarded.
        /// </summary>
        public static bool Test(string sample, MailRulesTextListConditionConfiguration configuration)
        {
            string updatedSample;
            return TextListTester.Test(sample, configuration, out updatedSample);
        }

        /// <summary>
        /// Anchors a word boundary at the start, and at the end when the candidate ends in a letter
        /// or digit, so "cat" does not match inside "catalog".
        /// </summary>
        private static string ConvertCandidateToRegExPattern(string candidate, bool ignoreCase)
        {
            var builder = new StringBuilder();

            if (ignoreCase)
                builder.Append("(?i)");

            builder.Append(@"\b");

            foreach (var c in candidate)
            {
                if (char.IsLetterOrDigit(c))
                {
                    builder.Append(c);
                }
                else if (c == ' ')
                {
                    // A space matches any run of whitespace or punctuation, so "new year" matches
                    // "new, year".
                    builder.Append(@"[\s\p{P}]+");
                }
                else
                {
                    builder.AppendFormat(@"\u{0:X4}", (int)c);
                }
            }

            if (candidate.Length > 0 && char.IsLetterOrDigit(candidate[candidate.Length - 1]))
                builder.Append(@"\b");

            return builder.ToString();
        }

        public static bool Test(string sample, MailRulesTextListConditionConfiguration configuration, out string updatedSample)
        {
            var isAND = configuration.Logic == Logic.And;

            //initially the resulting string doesn't change
            updatedSample = sample;

            // Used only by the plain-substring path. The regex path handles case through (?i).
            var compareType = (configuration.IgnoreCase) ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;

            // An empty list skips the loop: AND then yields true and OR false.
            foreach (var candidate in configuration.List)
            {
                var candidatePosition = -1;
                var matchedText = candidate;

                if (configuration.OnlyMatchWholeWordsOrPhrases)
                {
                    var match = Regex.Match(sample, TextListTester.ConvertCandidateToRegExPattern(candidate, configuration.IgnoreCase));

                    if (match.Success)
                    {
                        candidatePosition = match.Index;
                        matchedText = match.Value;
                    }
                }
                else
                {
                    candidatePosition = sample.IndexOf(candidate, compareType);
                }

                if (candidatePosition != -1) //match found!
                {
                    // Any logic other than OR keeps scanning after a match. Only AND returns false
                    // on a miss, so any other logic value ends with false.
                    if (configuration.Logic != Logic.Or)
                        continue; //because all must match. so keep looking

                    // Under OR, only the first matching candidate is removed, at the position that
                    // was found.
                    if (configuration.RemoveTrigger)
                        updatedSample = RemoveTrigger(sample, matchedText, candidatePosition);

                    return true; //because we don't need ALL to match
                }
                else //match not found
                {
                    if (isAND)
                        return false; //because all must match
                }
            }

            //we have reached the end of the list without hitting a positive match or abort.
            //if we required ALL to match, then success
            if (isAND)
            {
                // Removal re-locates each candidate with the same matching mode in the text already
                // shortened by earlier removals. A candidate no longer found is skipped.
                if (configuration.RemoveTrigger)
                {
                    updatedSample = sample;
                    foreach (var candidate in configuration.List)
                    {
                        if (configuration.OnlyMatchWholeWordsOrPhrases)
                        {
                            var match = Regex.Match(updatedSample, TextListTester.ConvertCandidateToRegExPattern(candidate, configuration.IgnoreCase));
                            updatedSample = RemoveTrigger(updatedSample, match.Value, match.Success ? match.Index : -1);
                        }
                        else
                            updatedSample = RemoveTrigger(updatedSample, candidate, updatedSample.IndexOf(candidate, compareType));
                    }
                }

                return true;
            }

            //we didn't encounter any positives, so don't return true
            return false;
        }
    }
}
