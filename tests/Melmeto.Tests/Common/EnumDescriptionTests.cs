/*
 * Checks that enum members map to description text and back: EnumDescription gives one member's
 * text or a whole enum's list, and EnumConverter turns a member into its text and parses text or a
 * member name back into the member.
 */
using System.Linq;
using Melmeto.Common;
using Melmeto.Common.Imaging;
using Xunit;

namespace Melmeto.Tests.Common
{
	public class EnumDescriptionTests
	{
		[Fact]
		public void LocalizedEnumDescriptionsAreReadAndParsedBack()
		{
			Assert.Equal("Exchange 2010 SP1", EnumDescription.GetDescription(ExchangeVersion.Exchange2010SP1));
			Assert.Equal(new[] { "Nothing", "Clean", "Suspected", "Porn", "Unsupported", "Unmatched", "Illicit", "Criminal" },
			             EnumDescription.GetEnumDescriptions<IllicitLevel>().Select(value => value.Description));

			var converter = new EnumConverter<Sensitivity>();
			// Context and culture are passed as null, so the conversion must work without either.
			Assert.Equal("Very high", converter.ConvertTo(null, null, Sensitivity.VeryHigh, typeof(string)));
			Assert.Equal(Sensitivity.VeryLow, converter.ConvertFrom(null, null, "Very low"));
			// A member name is accepted without regard to case as well.
			Assert.Equal(Sensitivity.Medium, converter.ConvertFrom(null, null, "medium"));
		}
	}
}
