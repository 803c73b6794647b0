/*
 * Evaluates the "Anyone" condition: every user matches and the affected set is the full standard
 * user query.
 */
using System;
using System.Collections.Specialized;
using Melmeto.DirectoryServices;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Anyone
{
    [Serializable]
    public class Implementation : OutlookSettingsConditionImplementation
    {
        /// <summary>
        /// Ignores the user argument, so a null user also matches.
        /// </summary>
        protected override bool DoEvaluation(OutlookUser user, ref string summary)
        {
            summary = "The condition 'Outlook User is anyone' is always met.";
            return true;
        }

        protected override void DefineProperties()
        {
            // This implementation of OutlookSettingsConditionImplementation has
            // no configured properties.
        }

        public override LocalDirectoryEntrySet GetAffectedSet(StringCollection requiredProperties)
        {
            // Selects every entry returned by StandardQueries.SignatureManagerUser, with null as
            // the third argument instead of an extra filter value.
            return LocalDirectoryEntrySet.Create(StandardQueries.SignatureManagerUser, requiredProperties, null);
        }
    }
}
