/*
 * Round-trips IXmlSerializable test types whose ReadXml and WriteXml hand themselves to
 * CustomXmlSerializationHelper, so what is checked is how that helper writes and reads strings,
 * ints, enums, Guids, DateRanges, an abstract-typed schedule and a getter-only list. It also
 * checks that XmlElement names are honoured and that two properties of one type stay apart. One
 * test writes with one XmlSerializationFactory and reads with the other, so the two must agree on
 * the format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.DatePatterns;
using Melmeto.Common.DatePatterns.Algorithms;
using Xunit;

namespace Melmeto.Tests.Common
{
	public class XmlSerializationTests
	{
		// Shaped like 007 MessageProperties / 054 Feature: IXmlSerializable through CustomXmlSerializationHelper.
		public class Settings : IXmlSerializable
		{
			/// <summary>
			/// Tags has only a getter over this readonly list, so reading XML must add to the
			/// existing list rather than assign a new one.
			/// </summary>
			private readonly List<string> m_Tags = new List<string>();

			public string Name { get; set; }
			public int Count { get; set; }
			public DayOfWeek Day { get; set; }
			public Guid Id { get; set; }
			public DateRange Range { get; set; }
			public AlgorithmicDate Schedule { get; set; }
			public List<string> Tags { get { return m_Tags; } }

			/// <summary>
			/// With no schema given, XmlSerializer relies only on ReadXml and WriteXml for this
			/// type.
			/// </summary>
			public XmlSchema GetSchema() { return null; }
			/// <summary>
			/// A new helper is made per call; ReadXml fills this instance in place, as
			/// XmlSerializer expects of an IXmlSerializable.
			/// </summary>
			public void ReadXml(XmlReader reader) { new CustomXmlSerializationHelper<Settings>().Deserialize(reader, this); }
			public void WriteXml(XmlWriter writer) { new CustomXmlSerializationHelper<Settings>().Serialize(writer, this); }
		}

		/// <summary>
		/// Two properties share the type DateRange, so the helper has to match them by element
		/// name, not by type.
		/// </summary>
		public class Leave : IXmlSerializable
		{
			public DateRange Booked { get; set; }
			public DateRange Taken { get; set; }

			public XmlSchema GetSchema() { return null; }
			public void ReadXml(XmlReader reader) { new CustomXmlSerializationHelper<Leave>().Deserialize(reader, this); }
			public void WriteXml(XmlWriter writer) { new CustomXmlSerializationHelper<Leave>().Serialize(writer, this); }
		}

		public class Contact : IXmlSerializable
		{
			/// <summary>
			/// The element is written as Mail, so reading it back must match the attribute's name,
			/// not the property's.
			/// </summary>
			[XmlElement("Mail")]
			public string Address { get; set; }
			[XmlElement(IsNullable = true)]
			public string Phone { get; set; }

			public XmlSchema GetSchema() { return null; }
			public void ReadXml(XmlReader reader) { new CustomXmlSerializationHelper<Contact>().Deserialize(reader, this); }
			public void WriteXml(XmlWriter writer) { new CustomXmlSerializationHelper<Contact>().Serialize(writer, this); }
		}

		[Fact]
		public void SettingsSurviveARoundTripThroughBothFactories()
		{
			// Every property kind is set here so one round trip covers each of them.
			var original = new Settings
			{
				Name = "alerts", Count = 3, Day = DayOfWeek.Friday, Id = Guid.NewGuid(),
				Range = new DateRange(new DateTime(2024, 1, 1), new DateTime(2024, 2, 1)),
				Schedule = new Daily_EveryNDays(new DateRange(new DateTime(2024, 1, 1)), 3, TimeSpan.FromDays(1)),
			};
			original.Tags.Add("a");
			original.Tags.Add("b");

			var text = new StringWriter();
			// Written by Melmeto.Common.XmlSerializationFactory and read by
			// Melmeto.Common.XmlSerialization.XmlSerializationFactory.
			Melmeto.Common.XmlSerializationFactory.Create(typeof(Settings)).Serialize(text, original);
			var copy = (Settings)Melmeto.Common.XmlSerialization.XmlSerializationFactory.Create(typeof(Settings))
				.Deserialize(new StringReader(text.ToString()));

			Assert.Equal("alerts", copy.Name);
			Assert.Equal(3, copy.Count);
			Assert.Equal(DayOfWeek.Friday, copy.Day);
			// Guid.NewGuid gives a new id each run, so it is compared with the original, not a
			// literal.
			Assert.Equal(original.Id, copy.Id);
			Assert.Equal(original.Range, copy.Range);
			// The abstract property comes back as the type written beside it.
			var schedule = Assert.IsType<Daily_EveryNDays>(copy.Schedule);
			// NDays matches the 3 given to the constructor, so the schedule's settings survive
			// along with its type.
			Assert.Equal(3, schedule.NDays);
			Assert.Equal(new[] { "a", "b" }, copy.Tags);
		}

		[Fact]
		public void SettingsWithNoNameSurviveARoundTrip()
		{
			// A plain XmlSerializer calls the type's own WriteXml and ReadXml; a null Name must
			// read back as null, not as an empty string, while Count is still read.
			var serializer = new XmlSerializer(typeof(Settings));
			var text = new StringWriter();
			serializer.Serialize(text, new Settings { Count = 2 });
			var copy = (Settings)serializer.Deserialize(new StringReader(text.ToString()));

			Assert.Null(copy.Name);
			Assert.Equal(2, copy.Count);
		}

		[Fact]
		public void AContactsElementsAreReadBack()
		{
			var serializer = new XmlSerializer(typeof(Contact));
			// Address is written under its element name, Phone's element attribute names nothing, and a contact with
			// nothing set is an empty element.
			foreach (var original in new[] { new Contact { Address = "bob@example.com", Phone = "555 0100" }, new Contact() })
			{
				var text = new StringWriter();
				serializer.Serialize(text, original);
				var copy = (Contact)serializer.Deserialize(new StringReader(text.ToString()));

				Assert.Equal(original.Address, copy.Address);
				Assert.Equal(original.Phone, copy.Phone);
			}
		}

		[Fact]
		public void TwoPropertiesOfOneTypeKeepTheirOwnElements()
		{
			// Taken lies inside Booked, so swapped or merged elements would make the equality
			// checks fail.
			var original = new Leave
			{
				Booked = new DateRange(new DateTime(2024, 3, 1), new DateTime(2024, 3, 8)),
				Taken = new DateRange(new DateTime(2024, 3, 4), new DateTime(2024, 3, 6)),
			};

			var serializer = new XmlSerializer(typeof(Leave));
			var text = new StringWriter();
			serializer.Serialize(text, original);
			var copy = (Leave)serializer.Deserialize(new StringReader(text.ToString()));

			Assert.Equal(original.Booked, copy.Booked);
			Assert.Equal(original.Taken, copy.Taken);
		}
	}
}
