/*
 * Runs the add-in assembly through OutlookHost.Program.Run for one "Quarterly figures" message,
 * then checks the aliases offered, the Send-As header, the sent flag and what the reading pane
 * shows.
 */
using Xunit;

namespace Melmeto.Tests.AliasManager
{
	public class OutlookAddInTests : IClassFixture<AliasManagerFixture>
	{
		[Fact]
		public void ComposeRegionOffersTheSendersAliasesAndTheChosenOneGoesOutAsTheSendAsHeader()
		{
			var addIn = typeof(Melmeto.EAM.AddIn.AddinModule).Assembly.Location;
			var result = OutlookHost.Program.Run(addIn, "Melmeto.EAM.AddIn.AddinModule", "alice.green@melmeto.test", "alice@melmeto.local", "Quarterly figures");

			// Assert.Equal compares the arrays in order, so the first address passed to Run must
			// also come first in the offered aliases.
			Assert.Equal(new[] { "alice.green@melmeto.test", "alice@melmeto.local" }, result.OfferedAliases);
			Assert.Equal("alice@melmeto.local", result.SendAsHeader);
			Assert.True(result.SentItem.Sent);
			Assert.Equal("alice@melmeto.local", result.ReadingPaneShows);
		}
	}
}
