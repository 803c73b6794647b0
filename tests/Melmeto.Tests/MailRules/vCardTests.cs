using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melmeto.Connectors.MailRules.Disclaimers.vCard;
using Xunit;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// The vCard the disclaimer attaches: properties resolve their imprint fields through the context and the
	/// writer lays them out as vCard 2.1 (the name parts in N order, the address quoted-printable with its type
	/// parameters, a group whose parts all resolve empty left out).
	/// </summary>
	public class vCardTests
	{
		/// <summary>
		/// Resolves "{Field}" placeholders from a dictionary, as vCardContext does from the imprint.
		/// </summary>
		private sealed class FieldContext : IvCardContext
		{
			private readonly Dictionary<string, string> _fields;

			public FieldContext(vCardWriter writer, Dictionary<string, string> fields)
			{
				Writer = writer;
				_fields = fields;
			}

			public vCardWriter Writer { get; private set; }

			public string ResolveValue(string value)
			{
				if (string.IsNullOrEmpty(value))
					return string.Empty;
				foreach (var pair in _fields)
					value = value.Replace("{" + pair.Key + "}", pair.Value);
				return value.StartsWith("{") ? string.Empty : value;
			}

			public T GetRawValue<T>(string value)
			{
				return default(T);
			}
		}

		[Fact]
		public void CardLaysOutNameAddressAndLeavesOutEmptyGroups()
		{
			var fields = new Dictionary<string, string> { { "First name", "Jane" }, { "Last name", "Smith" }, { "Office", "Room 4" } };
			var text = new StringWriter();

			using (var writer = new vCardWriter(text))
			{
				var context = new FieldContext(writer, fields);
				writer.WriteHeader();
				new vCardNameProperty("Name", "Name", "Name", 1).Render(context);
				new vCardWorkAddressProperty("Addresses", "Business", "Business", 2).Render(context);
				new vCardTelephoneProperty("Phone", "Mobile", "Mobile", 3) { TelephoneType = vCardTelephoneType.Cellular }.Render(context);
				writer.WriteFooter();
				writer.Flush();
			}

			string[] lines = text.ToString().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

			Assert.Equal("BEGIN:VCARD", lines[0]);
			Assert.Equal("VERSION:2.1", lines[1]);
			// N lists family, given, additional, prefix and suffix.
			Assert.Equal("N:Smith;Jane;;;", lines[2]);
			// The office fills the extended-address slot; the address is quoted-printable with WORK and PREF.
			Assert.Equal("ADR;WORK;PREF;ENCODING=QUOTED-PRINTABLE:;Room 4;;;;;", lines[3]);
			// The telephone has no part that resolves to text, so no TEL line is written.
			Assert.StartsWith("REV:", lines[4]);
			Assert.Equal("END:VCARD", lines[5]);
		}
	}
}
