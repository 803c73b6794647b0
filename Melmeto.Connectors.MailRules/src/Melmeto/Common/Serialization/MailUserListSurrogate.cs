/*
 * Serializes a MailUserList through a surrogate that stores a single DeserializationHelper in
 * place of the list itself. The helper writes the container, address type, count and items. On the
 * way back in, its private constructor creates an empty list with the same container and address
 * type and holds on to the SerializationInfo. The items are added later in the helper's
 * OnDeserialized callback, once the formatter has completed the object graph, and SetObjectData
 * returns the helper's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;
using Melmeto.Messaging;

namespace Melmeto.Common.Serialization
{
    public sealed class MailUserListSurrogate : ISerializationSurrogate
    {
        private const string propertyHelper = "Helper";

        public MailUserListSurrogate()
        {
        }

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            var list = (MailUserList)obj;

            // The list is wrapped rather than written directly, so the helper's
            // ISerializable.GetObjectData decides which values get stored.
            info.AddValue(propertyHelper, new DeserializationHelper(list));
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // Have to use deserialization helper to avoid problems with self-referntial references within MailUserList
            var helper = (DeserializationHelper)info.GetValue(propertyHelper, typeof(DeserializationHelper));
            return helper.List;
        }

        // Helper to deserialize MailUserList
        [Serializable()]
        private class DeserializationHelper : ISerializable
        {
            #region Constants

            /// <summary>
            /// These names must match between ISerializable.GetObjectData and the reading side (the
            /// constructor and OnDeserialized), since values are fetched by name.
            /// </summary>
            private const string propertyCount = "Count";
            private const string propertyAddressType = "AddressType";
            private const string propertyList = "List";
            private const string propertyContainer = "Container";

            #endregion

            #region Members

            /// <summary>
            /// Kept only from the serialization constructor until OnDeserialized adds the items; it
            /// is null on the serializing side and after deserialization ends.
            /// </summary>
            private SerializationInfo m_Info;
            private MailUserList m_List;

            #endregion

            #region Constructors

            /// <summary>
            /// Formatter-only constructor: it builds the empty list and restores AddressType right
            /// away but delays adding the items, which may not be fully populated yet at this
            /// point.
            /// </summary>
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            private DeserializationHelper(SerializationInfo info, StreamingContext context)
            {
                var container = info.GetValue(propertyContainer, typeof(object));

                Type type = typeof(MailUserList);
                // The list is created by reflection on a public static Create method, which takes
                // the deserialized container as its only argument.
                var list = (MailUserList)type.InvokeMember("Create",
                                                           BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
                                                           null,
                                                           null,
                                                           new object[] { container });
                list.AddressType = (AddressType)info.GetValue(propertyAddressType, typeof(AddressType));

                this.m_Info = info;
                this.m_List = list;
            }

            /// <summary>
            /// Used on the serializing side, where only the list is needed and no SerializationInfo
            /// exists.
            /// </summary>
            public DeserializationHelper(MailUserList list)
            {
                this.m_List = list;
            }
            #endregion

            #region Members

            /// <summary>
            /// Runs after the formatter has finished the graph, so the MailUser array and its
            /// elements are complete before they are added to the list.
            /// </summary>
            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                // A count of zero skips reading the item array and leaves the list empty.
                int count = m_Info.GetInt32(propertyCount);
                if (count > 0)
                {
                    var items = (MailUser[])m_Info.GetValue(propertyList, typeof(MailUser[]));
                    m_List.AddRange(items);
                }

                // Dropping the info releases the buffered serialization data once the list is
                // filled.
                this.m_Info = null;
            }
            #endregion

            #region Properties

            public SerializationInfo Info
            {
                get { return this.m_Info; }
                set { this.m_Info = value; }
            }

            public MailUserList List
            {
                get { return this.m_List; }
            }
            #endregion

            #region ISerializable Members

            /// <summary>
            /// Writes the four values that the private constructor and OnDeserialized read back
            /// under the same names.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(propertyContainer, m_List.Container);
                info.AddValue(propertyAddressType, m_List.AddressType);
                info.AddValue(propertyCount, m_List.Count);
                info.AddValue(propertyList, m_List.ToArray());
            }

            #endregion
        }
    }
}
