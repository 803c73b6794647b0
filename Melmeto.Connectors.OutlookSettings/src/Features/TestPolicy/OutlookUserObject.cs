/*
 * Wraps one OutlookUser value in a policy-engine object, stored in a single property keyed by
 * PropertyName. The Modified override always reports false and ignores writes, so assigning a new
 * user never marks this object as modified.
 */
using System;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy
{
    public class OutlookUserObject : PPEObject
    {
        #region Constants

        public const String PropertyName = "OutlookUserObject.OutlookUser";

        #endregion

        #region Properties

        public override Boolean Modified
        {
            get
            {
                return false;
            }
            set
            {
                //Do not set 'Modify' State
            }
        }

        public OutlookUser OutlookUser
        {
            get
            {
                // The getter casts whatever is stored. Before any assignment it returns the null
                // default defined in DefineProperties.
                return (OutlookUser)Properties[PropertyName].Value;
            }
            set
            {
                Properties[PropertyName].Value = value;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Object constructor
        /// </summary>
        public OutlookUserObject()
            : base()
        {
        }

        /// <summary>
        /// Defines object's properties
        /// </summary>
        protected override void DefineProperties()
        {
            // The property is typed OutlookUser with no default value, so a fresh object holds no
            // user until the setter runs.
            DefineProperty(PropertyName, typeof(OutlookUser), null);
        }

        #endregion
    }
}
