/*
 * Subclasses NewADField without adding state or changing any display text. It only retargets
 * construction, cloning and copying, so that CreateFragment and Clone return NewSenderADField
 * instances. Unlike its base, it carries no attributes of its own.
 */
using System;
using Melmeto.Common;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;

namespace Melmeto.Data.Templates.Components
{
    public class NewSenderADField : NewADField, ICopy<NewSenderADField>
    {
        #region Constructors

        public NewSenderADField() : base()
        {
        }

        public NewSenderADField(PartBase part) : base(part)
        {
        }

        public NewSenderADField(NewSenderADField other) : base(other)
        {
        }

        /// <summary>
        /// An argument that is not a NewSenderADField becomes null and is passed to CopyFrom.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as NewSenderADField);
        }

        #endregion Constructors

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewSenderADField(part);
        }
        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new NewSenderADField(this);
        }
        #endregion ICloneable Members

        #region Implementation of ICopy<NewSenderADField>

        /// <summary>
        /// base.CopyFrom resolves to NewADField's CopyFrom, because a NewSenderADField converts to
        /// NewADField. That method in turn calls ADFieldBase's CopyFrom.
        /// </summary>
        public void CopyFrom(NewSenderADField other)
        {
            base.CopyFrom(other);
        }

        #endregion
    }
}
