/*
 * Holds a template condition that is either a constant boolean or a test of a template field
 * against an operator and a right-hand value, and evaluates it against a rendered imprint. The
 * constructors that take text resolve a field by matching display or property names, and fall back
 * to reading the text as a boolean. Evaluate uses the field's property type to pick a typed
 * comparer: it reads the left value from the imprint and casts RightHandSide to that same type.
 * ToString renders the attached Content in design mode into a localized sentence. The owning part
 * is held weakly and copied into Content whenever either of them is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Renderer;
using Melmeto.Data.Templates.Resources;
using Melmeto.Common.Imaging;

namespace Melmeto.Data.Templates
{
    [Serializable]
    [Editor(typeof(ConditionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(ConditionTypeConverter))]        
    public sealed class AdvancedCondition : ICloneable, IDisposable
    {
        /// <summary>
        /// The operators are shared by all value types, but each typed evaluator supports only some
        /// of them and returns false for the rest; for example, IsGreaterThan on a string field
        /// yields false.
        /// </summary>
        public enum AdvancedOperatorEnum
        {
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_IsEqual_Description")] IsEqual,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_IsNotEqual_Description")] IsNotEqual,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_Contains_Description")] Contains,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_StartsWith_Description")] StartsWith,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_EndsWith_Description")] EndsWith,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_IsPresent_Description")] IsPresent,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_IsNotPresent_Description")] IsNotPresent,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_IsGreaterThan_Description")] IsGreaterThan,
            [LocalizedDescription(typeof(AdvancedOperatorEnum), "OperatorEnum_IsLessThan_Description")] IsLessThan,
        }

        /// <summary>
        /// The part reference is not serialized, so a deserialized condition has no Part until one
        /// is assigned.
        /// </summary>
        [NonSerialized]
        private WeakReference _part;
        private TemplateField _leftHandSide;
        /// <summary>
        /// A new condition only tests whether the field has a value, until another operator is
        /// chosen.
        /// </summary>
        private AdvancedOperatorEnum _operator = AdvancedOperatorEnum.IsPresent;
        /// <summary>
        /// This is held untyped, and Evaluate casts it to the field's property type, so a value of
        /// another type, such as a long for an int field, throws InvalidCastException during
        /// evaluation.
        /// </summary>
        private object _rightHandSide;
        private ExpandableField _content;
        private bool Disposed;

        public static string DateTimeFormatString
        {
            get
            {
                // The format keeps only minutes, so two values that print the same text can still
                // differ in seconds and fail IsEqual.
                return "dd MMM yyyy HH:mm";
            }
        }

        public AdvancedCondition()
        {
        }

        public AdvancedCondition(PartBase partBase)
        {
            Part = partBase;
        }

        public AdvancedCondition(bool value)
        {
            Value = value;
        }

        public AdvancedCondition(string value)
        {
            // Convert.ToBoolean accepts true or false in any letter case, ignoring surrounding
            // white space, and throws FormatException for any other non-null text.
            Value = Convert.ToBoolean(value);
        }

        public AdvancedCondition(AdvancedCondition other)
        {
            Value = other.Value;
            LeftHandSide = other.LeftHandSide;
            RightHandSide = other.RightHandSide;
            Operator = other.Operator;
            // Content is cloned, so edits to the copy's content leave the source untouched, while
            // LeftHandSide and RightHandSide stay shared references.
            Content = (ExpandableField)other.Content.Clone();
            // Part is assigned after Content because the Content setter ran while this copy's Part
            // was still null; the Part setter then pushes the part into the cloned content.
            Part = other.Part;
        }

        /// <remarks>
        /// Used in the template validation
        /// </remarks>
        public AdvancedCondition(ReplaceableFragment fragment, string value)
                     : this(fragment.Part.Designer, value)
        {
        }

        public AdvancedCondition(Type type, string value)
        {
            // The candidates are the properties of the given type that are of condition types;
            // FindCondition then resolves the text against them.
            var templateFields = Renderer.PropertyStoreController.GetFields(type, TemplateField.ConditionTypes);
            FindCondition(value, templateFields);
        }

        /// <remarks>
        /// Used when creating a new conditional and templates are opened without a designer
        /// </remarks>
        public AdvancedCondition(TemplateDesigner designer, string value)
        {            
            // The candidates are the designer's list of insertable fields of condition types.
            var conditions = TemplateDesigner.GetInsertableFields(TemplateField.ConditionTypes, null);
            FindCondition(value, conditions);
        }        

        /// <summary>
        /// Scans the candidates in order and stops at the first one whose display name, or, for a
        /// TemplateField, whose property name, equals the text when case is ignored. The
        /// display-name test runs first for each candidate. When no field ends up bound, the text
        /// must be boolean text, such as True, or Convert.ToBoolean throws.
        /// </summary>
        private void FindCondition(string value, IEnumerable<IInsertableObject> conditions)
        {            
            foreach (var condition in conditions)
            {
                if (condition.DisplayName.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The as cast yields null for a candidate that is not a TemplateField, which
                    // leaves the condition constant.
                    TemplateField = condition as TemplateField;
                    break;
                }

                var field = condition as TemplateField;
                if (field != null && field.PropInfo.Name.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    TemplateField = field;
                    break;
                }
            }

            if (TemplateField == null)
            {
                Value = Convert.ToBoolean(value);
            }
        }
        
        /// <summary>
        /// This is the result of a constant condition, and Evaluate ignores it once a field is set.
        /// </summary>
        public bool Value { get; set; }

        [Browsable(false)]            
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsConstant
        {
            get
            {
                // A condition with no field is constant, and Dispose clears the field, so a
                // disposed condition becomes constant.
                return TemplateField == null;
            }
        }

        [Browsable(false)]            
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TemplateField TemplateField
        {
            get
            {
                // TemplateField and LeftHandSide read and write the same backing field, so setting
                // either one changes both.
                return _leftHandSide;
            }
            set
            {
                _leftHandSide = value;
            }
        }

        [Browsable(false)]            
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public PartBase Part
        {
            get
            {
                if (_part == null) 
                {
                    return null;
                }

                // The part is held weakly, so this returns null once the part has been collected;
                // the condition does not keep it alive.
                return _part.Target as PartBase;
            }
            set
            {
                // A WeakReference is created even for null, and Part then reads back as null.
                _part = new WeakReference(value);

                // The Content getter never returns null, so when nothing is stored this assignment
                // lands on a temporary object that is then dropped.
                if (Content != null)
                {
                    Content.Part = value;
                }
            }
        }

        public AdvancedOperatorEnum Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        /// <summary>
        /// At the moment ignoring case is always performed.
        /// </summary>
        private bool IgnoreCase
        {
            get { return true;            }
        }

        [Browsable(false)]            
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableField Content
        {
            get
            {
                if (_content == null)
                {
                    // Without stored content, each read builds a new ExpandableField for the
                    // current Part and does not keep it, so changes made to it are lost unless it
                    // is assigned back through the setter.
                    return new ExpandableField(Part);
                }
                return _content;
            }
            set
            {
                _content = value;

                if (_content != null)
                {
                    // Keeps the content's Part in step with this condition's Part.
                    _content.Part = Part;
                }
            }
        }

        /// <summary>
        /// A constant condition returns Value. Otherwise the field's property type selects the
        /// comparer, the left value is read from the imprint through that property, and
        /// RightHandSide is cast to the same type, with null replaced by false, 0 or
        /// default(DateTime).
        /// </summary>
        public bool Evaluate(RenderedImprint imprint)
        {
            if (IsConstant)
            {
                return Value;
            }

            if (LeftHandSide.PropInfo.PropertyType == typeof(bool))
            {
                bool? leftHandSideValue = imprint.GetBoolean(LeftHandSide.PropInfo);
                // A null right side compares as false, so IsEqual with a left value of false is
                // then true.
                var rightHandSideValue = RightHandSide != null && ((bool)(RightHandSide));
                return EvaluateBool(leftHandSideValue, rightHandSideValue);
            }

            if (LeftHandSide.PropInfo.PropertyType == typeof(string))
            {
                // ReplaceLineBreaks turns null into an empty string, so EvaluateString never
                // receives null from here and a missing value counts as not present.
                string leftHandSideValue = ReplaceLineBreaks(imprint.GetStringValue(LeftHandSide.PropInfo));
                string rightHandSideValue = ReplaceLineBreaks((string)(RightHandSide));
                return EvaluateString(leftHandSideValue, rightHandSideValue);
            }

            if (LeftHandSide.PropInfo.PropertyType == typeof(int))
            {
                int? leftHandSideValue = imprint.GetInteger(LeftHandSide.PropInfo);
                // For example, a left value of 5 with a null right side is compared against 0, so
                // IsGreaterThan is true; a null left value gives false for every operator except
                // IsNotPresent.
                var rightHandSideValue = RightHandSide != null ? ((int)(RightHandSide)) : 0;
                return EvaluateInt(leftHandSideValue, rightHandSideValue);
            }

            if (LeftHandSide.PropInfo.PropertyType == typeof(DateTime))
            {
                DateTime? leftHandSideValue = imprint.GetDateTime(LeftHandSide.PropInfo);
                // A null right side becomes DateTime.MinValue, so IsGreaterThan holds for any
                // present left value that is later than it.
                var rightHandSideValue = RightHandSide != null ? ((DateTime)(RightHandSide)) : default(DateTime);
                return EvaluateDateTime(leftHandSideValue, rightHandSideValue);
            }

            if (LeftHandSide.PropInfo.PropertyType == typeof(MarkupImage))
            {
                // Image fields support only the presence checks.
                var leftHandSideValue = imprint.GetMarkupImage(LeftHandSide.PropInfo);
                        return EvaluateMarkupImage(leftHandSideValue);
            }

            // Fields of any other property type never satisfy the condition.
            return false;
        }

        private StringComparison StringComparator
        {
            get
            {
                // IgnoreCase is fixed at true, so string operators always compare ordinally while
                // ignoring case; for example, ABC StartsWith ab is true.
                return IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            }
        }

        /// <summary>
        /// An empty right side makes Contains, StartsWith and EndsWith true for any non-null left
        /// text, because each of them matches an empty string.
        /// </summary>
        private bool EvaluateString(string leftHandSide, string rightHandSide)
        {
            switch (Operator)
            {
                case AdvancedOperatorEnum.Contains:
                    if (leftHandSide != null) return leftHandSide.IndexOf(rightHandSide, StringComparator) >= 0;
                    break;
                case AdvancedOperatorEnum.EndsWith:
                    if (leftHandSide != null) return leftHandSide.EndsWith(rightHandSide, StringComparator);
                    break;
                case AdvancedOperatorEnum.IsEqual:
                    if (leftHandSide != null) return leftHandSide.Equals(rightHandSide, StringComparator);
                    break;
                case AdvancedOperatorEnum.IsNotEqual:
                    if (leftHandSide != null) return !leftHandSide.Equals(rightHandSide, StringComparator);
                    break;
                case AdvancedOperatorEnum.IsNotPresent:
                    // Presence means non-empty text, so an empty string counts as absent.
                    return string.IsNullOrEmpty(leftHandSide);
                case AdvancedOperatorEnum.IsPresent:
                    return string.IsNullOrEmpty(leftHandSide) == false;
                case AdvancedOperatorEnum.StartsWith:
                    if(leftHandSide != null)
                        return leftHandSide.StartsWith(rightHandSide, StringComparator);
                    break;
                // This branch catches IsGreaterThan and IsLessThan, since strings are not ordered
                // here.
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Flattens line breaks the same way as ReplaceLineBreaks and then doubles each ampersand;
        /// for example, A&amp;B becomes A&amp;&amp;B. Null or empty text gives an empty string.
        /// </summary>
        private string CorrectStringForDisplay(string text)
        {
            text = ReplaceLineBreaks(text);

            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
  
            return text.Replace("&", "&&");
        }

        private string ReplaceLineBreaks(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Each Environment.NewLine becomes the two characters backslash and n, and any
            // carriage return left over is then dropped. For example, with a CR LF newline, the
            // text a, CR, LF, b, CR becomes a, backslash, n, b.
            return text.Replace(Environment.NewLine, @"\n").Replace("\r", "");
        }

        private bool EvaluateDateTime(DateTime? leftHandSide, DateTime rightHandSide)
        {
            switch (Operator)
            {
                case AdvancedOperatorEnum.IsEqual:
                    // Equality compares the full value, ticks included, and not the minute-level
                    // text that ToString shows.
                    if (leftHandSide.HasValue) return leftHandSide.Equals(rightHandSide);
                    break;
                case AdvancedOperatorEnum.IsNotEqual:
                    if (leftHandSide.HasValue) return leftHandSide.Equals(rightHandSide) == false;
                    break;
                case AdvancedOperatorEnum.IsGreaterThan:
                    if (leftHandSide != null) return leftHandSide.Value > rightHandSide;
                    break;
                case AdvancedOperatorEnum.IsLessThan:
                    if (leftHandSide != null) return leftHandSide.Value < rightHandSide;
                    break;
                case AdvancedOperatorEnum.IsNotPresent:
                    return !leftHandSide.HasValue;
                case AdvancedOperatorEnum.IsPresent:
                    return leftHandSide.HasValue;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// This follows the same rules as EvaluateDateTime: equality and ordering need a left
        /// value, presence checks do not, and any other operator gives false.
        /// </summary>
        private bool EvaluateInt(int? leftHandSide, int rightHandSide)
        {
            switch (Operator)
            {
                case AdvancedOperatorEnum.IsEqual:
                    if (leftHandSide.HasValue) return leftHandSide.Equals(rightHandSide);
                    break;
                case AdvancedOperatorEnum.IsNotEqual:
                    if (leftHandSide.HasValue) return leftHandSide.Equals(rightHandSide) == false;
                    break;
                case AdvancedOperatorEnum.IsGreaterThan:
                    if (leftHandSide != null) return leftHandSide.Value > rightHandSide;
                    break;
                case AdvancedOperatorEnum.IsLessThan:
                    if (leftHandSide != null) return leftHandSide.Value < rightHandSide;
                    break;
                case AdvancedOperatorEnum.IsNotPresent:
                    return !leftHandSide.HasValue;
                case AdvancedOperatorEnum.IsPresent:
                    return leftHandSide.HasValue;
                default:
                    return false;
            }
            return false;
        }

        private bool EvaluateMarkupImage(MarkupImage leftHandSide)
        {
            switch (Operator)
            {
                case AdvancedOperatorEnum.IsPresent:
                    return (leftHandSide != null);
                case AdvancedOperatorEnum.IsNotPresent:
                             return leftHandSide == null;
                
            }
            // Every operator other than the two presence checks yields false for images.
            return false;
        }

        /// <summary>
        /// Booleans have no ordering here, so IsGreaterThan and IsLessThan fall through to the
        /// default branch and return false.
        /// </summary>
        private bool EvaluateBool(bool? leftHandSide, bool rightHandSide)
        {
            switch (Operator)
            {
                case AdvancedOperatorEnum.IsEqual:
                    if (leftHandSide.HasValue) return leftHandSide.Equals(rightHandSide);
                    break;
                case AdvancedOperatorEnum.IsNotEqual:
                    if (leftHandSide.HasValue) return leftHandSide.Equals(rightHandSide) == false;
                    break;
                case AdvancedOperatorEnum.IsNotPresent:
                    return !leftHandSide.HasValue;
                case AdvancedOperatorEnum.IsPresent:
                    return leftHandSide.HasValue;
                default:
                    return false;
            }
            return false;
        }
        
        [Browsable(false)]            
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object RightHandSide
        {
            get
            {
                return _rightHandSide;
            }
            set
            {
                _rightHandSide = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TemplateField LeftHandSide
        {
            get
            {
                return _leftHandSide;
            }
            set
            {
                _leftHandSide = value;
            }
        }

        public object Clone()
        {            
            return new AdvancedCondition(this);
        }

        /// <summary>
        /// Renders Content to plain text in design mode, then fills the localized pattern with the
        /// field's display name, the operator description, the formatted right side and the content
        /// text, in that order.
        /// </summary>
        public override string ToString()
        {
            PlainTextWriter textWriter = new PlainTextWriter();

            var imprint = new RenderedImprint() { RenderMode = RenderedImprint.RenderModeEnum.Design };
            // RenderFinal runs outside the try block, so its exceptions reach the caller instead
            // of producing Unknown.
            if (!Content.IsEmpty)
            {
                Content.RenderFinal(textWriter, imprint);
            }

            try
            {
                // The right side carries a leading space unless it is null; for example, 5 becomes
                // a space followed by 5, and null becomes an empty string.
                string rightHandSide = " ";

                if (RightHandSide == null)
                {
                    rightHandSide = string.Empty;
                }
                else if(RightHandSide is DateTime)
                {
                    rightHandSide += ((DateTime)(RightHandSide)).ToString(DateTimeFormatString);
                } 
                else if(RightHandSide is string)
                {
                    rightHandSide += CorrectStringForDisplay(RightHandSide.ToString());
                }
                else
                {
                    rightHandSide += RightHandSide.ToString();
                }

                // A constant condition has no LeftHandSide, so reading DisplayName throws and the
                // catch returns Unknown.
                return string.Format(Localize.AdvancedCondition_IfValueThen, LeftHandSide.DisplayName,
                                     Operator.GetDescription(), rightHandSide, CorrectStringForDisplay(textWriter.ToString()));
            }
            catch (Exception)
            {
                return "Unknown";
            }
        }

        #region IDisposable implementation

        public void Dispose()
        {
            // Disposed is never set, so each call to Dispose runs again.
            if (!Disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Releases only this condition's field reference; after that IsConstant is true and
        /// Evaluate returns Value.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_leftHandSide != null)
                {
                    // The field may be shared by copies and the insertable-field list, so only
                    // this condition's reference to it is released.
                    _leftHandSide = null;
                }
            }
        }

        #endregion
    }
}
