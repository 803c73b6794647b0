using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melmeto.Data.Templates.Components;
using System.Xml.Serialization;
using DOM = Melmeto.Data.DOM;
using System.Linq;

namespace Melmeto.Data.Templates.Utilities
{
    /// <summary>
    /// Class to hold advanced creteria or content for specific conditions for a <c cref="PartBase">PartBase</c> 
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ExpandableField))]
    public class AdvancedConditionCollection : List<AdvancedCondition>, ICloneable, IDisposable
    {
        /// <summary>
        /// Owner part, pushed down to the default content and to every condition whenever it is
        /// set.
        /// </summary>
        private PartBase _partBase;
        private ExpandableField _defaultContent;

        /// <summary>
        /// Initialize an empty instance of <c cref="AdvancedConditionCollection">AdvancedConditionCollection</c>.
        /// </summary>
        public AdvancedConditionCollection()
        {
        }

        /// <summary>
        /// Initialize a new instance of <c cref="AdvancedConditionCollection">AdvancedConditionCollection</c> for a specific <c cref="PartBase">PartBase</c>.
        /// </summary>
        public AdvancedConditionCollection(PartBase part)
        {
            this.Part = part;
        }

        /// <summary>
        /// The <c cref="PartBase">PartBase</c> that own this collection.
        /// </summary>
        [XmlIgnore]
        public PartBase Part
        {
            get { return _partBase; }
            // Setting Part later, after deserialisation for example, rewires the default content
            // and every condition already present.
            set
            {
                _partBase = value;
                if(_defaultContent != null)
                {
                    _defaultContent.Part = _partBase;
                }

                foreach (AdvancedCondition cond in this)
                {
                    cond.Part = _partBase;
                }
            }
        }

        /// <summary>
        /// Default Content for the <c cref="AdvancedCondition">AdvancedCondition</c>, incase no condition is met.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableField DefaultContent
        {
            get { return _defaultContent; }
            set
            {
                _defaultContent = value;
                // Only fills in a missing owner and never replaces one the content already has.
                if (_defaultContent != null && _defaultContent.Part == null)
                {
                    _defaultContent.Part = this.Part;
                }
            }
        }

        #region [ ICloneable Members ]

        /// <summary>
        /// Returns a deep-clone of <c cref="AdvancedConditionCollection">AdvancedConditionCollection</c>.
        /// </summary>
        /// <returns>AdvancedConditionCollection</returns>
        public object Clone()
        {
            // The clone shares the same owning part. Only the default content and the conditions
            // are cloned.
            AdvancedConditionCollection clone = new AdvancedConditionCollection(this.Part);
            if (this.DefaultContent != null)
            {
                clone.DefaultContent = this.DefaultContent.Clone() as ExpandableField;
            }
            // A condition whose Clone does not return an AdvancedCondition is added as null.
            clone.AddRange(this.Select(condition => condition.Clone() as AdvancedCondition));
            return clone;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose all the AdvancedConditions in this collection.
        /// </summary>
        public void Dispose()
        {
            // Clearing DefaultContent means a second Dispose call does not dispose it again.
            if (this.DefaultContent != null)
            {
                DefaultContent.Dispose();
                this.DefaultContent = null;
            }

            foreach (AdvancedCondition arg in this)
            {
                if (arg != null)
                {
                    arg.Dispose();
                }
            }
        }

        #endregion
    }
}
