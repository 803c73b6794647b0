/*
 * Abstract base for a condition's settings. It keeps a back-reference to its owning Condition,
 * offers editor hooks and markup escaping, and builds or splits '~'-separated context ids, with
 * Depth choosing which segment belongs to this level.
 */
using System;
using System.Windows.Forms;
using Melmeto.Diagnostics;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
	public abstract class ConditionConfiguration : PPEObject
	{
		#region Properties

		private const char idSeparator = '~';
		private Condition _condition;
		#endregion Properties

		#region Constructors

		public ConditionConfiguration() {}

		/// <summary>
		/// Carries over the owning condition, so a configuration built from an older one stays
		/// linked to the same condition.
		/// </summary>
		public ConditionConfiguration (ConditionConfiguration other) : this()
		{
			this.Condition = other.Condition;
		}

		#endregion Constructors

		#region Methods

		public override object Clone()
		{
			ConditionConfiguration clone = (ConditionConfiguration)base.Clone();

			clone.Condition = this.Condition;

			return clone;
		}

		protected override void DefineProperties()
		{
		}

		public virtual DialogResult ShowEditor(string id)
		{
			return DialogResult.None;
		}

		public abstract Control EditPanel { get; }

		[XmlIgnore]
		public virtual Condition Condition
		{
			get { return this._condition; }
			set { this._condition = value; }
		}

		public virtual string ToMiniMarkup()
		{
			return ToString();
		}

		public static string ReplaceMarkup(string text)
		{
			string result = text;
			// The ampersand has to be escaped first, or the '&' in "&lt;" and "&gt;" would be
			// escaped again.
			result = result.Replace("&", "&amp;");
			result = result.Replace("<", "&lt;");
			result = result.Replace(">", "&gt;");

			return result;
		}

		protected virtual int Depth
		{
			get {return 0;}
		}

		/// <summary>
		/// Example: id "a~b~c" with Depth 1 gives "b". A negative Depth, or one past the last
		/// segment, returns the whole id unchanged.
		/// </summary>
		protected string GetContextId(string id)
		{
			string result = id;

			int depth = Depth;

			string[] ids = id.Split(idSeparator);

			if ((depth >= 0) && (depth < ids.Length))
			{
				result = ids[depth];
			}

			return result;
		}

		/// <summary>
		/// Joins the parts with '~' as the inverse of GetContextId: ("a", "b") gives "a~b", and a
		/// null array gives an empty string.
		/// </summary>
		protected string BuildContextId(params string[] args)
		{
			string result = string.Empty;

			if (args != null)
			{
				result = string.Join(idSeparator.ToString(),args);
			}

			return result;
		}
		#endregion Methods
	}
}
