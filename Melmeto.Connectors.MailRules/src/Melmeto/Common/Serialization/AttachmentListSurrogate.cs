/*
 * Lets an AttachmentList be serialized by a formatter through a surrogate. GetObjectData stores
 * the list's container, its count and its items as an array. SetObjectData ignores the incoming
 * object and builds a new list with the type's public static Create method, called by reflection
 * with the stored container, then adds the items back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Melmeto.Messaging;

namespace Melmeto.Common.Serialization
{
    public sealed class AttachmentListSurrogate : ISerializationSurrogate
    {
        private const string propertyCount = "Count";
        private const string propertyList = "List";
        private const string propertyContainer = "Container";

        public AttachmentListSurrogate()
        {
        }

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            var list = (AttachmentList)obj;

            info.AddValue(propertyContainer, list.Container);
            info.AddValue(propertyCount, list.Count);
            info.AddValue(propertyList, list.ToArray());
        }


        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            var container = info.GetValue(propertyContainer, typeof(object));

            Type type = typeof(AttachmentList);
            // Create is found by name at run time, so renaming it or changing its parameters would
            // only fail when a list is deserialized.
            var list = (AttachmentList)type.InvokeMember("Create",
                                                       BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
                                                       null,
                                                       null,
                                                       new object[] { container });

            int count = info.GetInt32(propertyCount);
            // With a count of zero the array is not read at all and the new list stays empty.
            if (count > 0)
            {
                var items = (IAttachment[])info.GetValue(propertyList, typeof(IAttachment[]));
                list.AddRange(items);
            }

            return list;            
        }
    }
}
