/*
 * Same pattern as the clean variant: this GetFieldName reads only SuspectFieldNameAttribute
 * entries and otherwise returns the value's ToString.
 */
using System;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SuspectFieldNameAttribute : FieldNameAttribute
    {
        public SuspectFieldNameAttribute(string fieldName)
            : base(fieldName)
        {
        }

        public static string GetFieldName<T>(T value) where T : struct
        {
            return GetFieldName(value, typeof(SuspectFieldNameAttribute));
        }
    }
}
