/*
 * Holds the settings of an OtherUsersField: which source identifies the other user, the GUID or
 * the pair of attribute descriptions used to find that user, and the nested expandable content to
 * render. The owning part is held through a weak reference that is excluded from serialization,
 * and setting it also hands the part down to the content. Cloning deep-copies the content but
 * shares the two attribute description objects with the original.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates.Components
{
    [Serializable]
    [XmlInclude(typeof(SerializableAdFieldPropertyInfo))]
    public class OtherUsersFieldContent : ICloneable, IDisposable
    {
        /// <summary>
        /// Null after deserialization; OtherUsersField's content getter assigns the part again.
        /// </summary>
        [NonSerialized]
        private WeakReference _part;

        /// <summary>
        /// Parameterless form for XML serialization; Part stays unset until assigned. New content
        /// defaults to the Manager source.
        /// </summary>
        public OtherUsersFieldContent()
        {
            UserGuid = Guid.Empty;
            Content = new ExpandableField();
            QueryFindByField = null;
            QuerySenderField = null;
            UserSource = OtherUserSource.Manager;
        }

        public OtherUsersFieldContent(PartBase part)
        {
            UserGuid = Guid.Empty;
            Content = new ExpandableField(part);
            QueryFindByField = null;
            QuerySenderField = null;
            UserSource = OtherUserSource.Manager;
            Part = part;
        }

        public OtherUsersFieldContent(OtherUsersFieldContent other)
        {
            UserGuid = other.UserGuid;
            Content = (ExpandableField)other.Content.Clone();
            // Plain reference assignment, so the clone and the original share these attribute
            // description objects.
            QueryFindByField = other.QueryFindByField;
            QuerySenderField = other.QuerySenderField;
            UserSource = other.UserSource;
            Part = other.Part;
        }

        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PartBase Part
        {
            // Returns null when no part was assigned or the referenced part has been collected.
            get { return _part != null ? _part.Target as PartBase : null; }
            set
            {
                _part = new WeakReference(value);
                // The null check covers content already cleared by Dispose.
                if (Content != null)
                {
                    Content.Part = value;
                }
            }
        }

        public Guid UserGuid { get; set; }

        public ExpandableField Content { get; set; }

        public SerializableAdFieldPropertyInfo QuerySenderField { get; set; }

        public SerializableAdFieldPropertyInfo QueryFindByField { get; set; }

        public OtherUserSource UserSource { get; set; }

        public enum OtherUserSource
        {
            Manager,
            User,
            Field,
            SentOnBehalfOf
        }

        public object Clone()
        {
            return new OtherUsersFieldContent(this);
        }

        public void Dispose()
        {
            if (Content != null)
            {
                Content.Dispose();
                Content = null;
            }

            QuerySenderField = null;
            QueryFindByField = null;
        }
    }
}
