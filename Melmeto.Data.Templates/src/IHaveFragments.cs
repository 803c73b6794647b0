/*
 * Declares one method for removing unsupported fragments, given a designer, a part type and
 * specified types.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.Data.Templates
{
    public interface IHaveFragments
    {
        ///<summary>
        /// Removes any unsupported fragments.
        ///</summary>
        void RemoveUnsupportedFragments(TemplateDesigner designer, PartType partType, List<Type> specifiedTypes);
    }
}
