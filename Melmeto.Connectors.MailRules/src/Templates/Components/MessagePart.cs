/*
 * Defines an abstract template component for message parts in mail rules, grouping them under the
 * "Message" category with sort key "000". It keeps the base constructors and state, but hides
 * character styling and smart tags from designers, property grids and editor listings. Styling
 * reports false, both smart tag flags report false, and both ShowSmartTag overloads throw
 * NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	[Serializable]
	public abstract class MessagePart : InsertableComponent, IFragmentEditor
	{
		public MessagePart() { }
		public MessagePart(IInsertableObject insertableObject, PartBase part) : base(insertableObject, part) { }
        /// <summary>
        /// Copies state through the base copy constructor; this class adds no fields of its own.
        /// </summary>
        public MessagePart(MessagePart other) : base(other) { }

		public override string Category
		{
			get { return "Message"; }
		}

		public override string CategorySort
		{
			get { return "000"; }
		}

        #region Not supported - Character styling

        /// <summary>
        /// The new modifier only hides the property from browsing, while get and set still pass
        /// through to the base, so a stored style survives.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable( EditorBrowsableState.Never)]
        public new FragmentStyle CharacterStyle
        {
            get { return base.CharacterStyle; }
            set { base.CharacterStyle = value; }
        }
		
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public override bool IsStyleable
        {
            get { return false; }
        }

        #endregion
		
        #region Not supported - Smart tag

        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsable( EditorBrowsableState.Never)]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
        public bool HasSmartTag{ get { return false; } }
		
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        /// <summary>
        /// Throws whatever the position, so callers should test HasSmartTag, which is always false
        /// here, before calling either overload.
        /// </summary>
        public DialogResult ShowSmartTag(int top, int left)
        {
            throw new NotSupportedException();
        }
        
        public DialogResult ShowSmartTag()
        {
            throw new NotSupportedException();
        }
        
        #endregion
    }
}
