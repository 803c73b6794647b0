/*
 * Lists the layouts a contact block can use, with each preset tied to a localized description
 * resource key.
 */
using Melmeto.Common;

namespace Melmeto.Data.Templates.Components
{
    public enum ContactBlockLayout
    {
        [LocalizedDescription(typeof (ContactBlockLayout), "ContactBlockLayout_SingleLine_Description")] SingleLine = 0,
        [LocalizedDescription(typeof (ContactBlockLayout), "ContactBlockLayout_TwoLine_Description")] TwoLine = 1,
        [LocalizedDescription(typeof (ContactBlockLayout), "ContactBlockLayout_MultiLine_Description")] MultiLine = 2,
        /// <summary>
        /// Custom has no localized description, unlike the three presets.
        /// </summary>
        Custom = 9999
    }
}
