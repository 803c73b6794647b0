/*
 * Runs the policy processing engine against the one-connector test declaration, which the
 * TestDeclaration class fixture keeps in place while this class runs. The areas covered are how
 * the declaration builds its parts, the trial licence and how its state follows the trial start,
 * version and capability, saving and loading with the file's checksum, export and import, payload
 * archives and moves, schedule revert, the object collection, the CSV reporting file and policy
 * change events. xUnit builds one instance per test, so each test gets its own temporary folder:
 * the constructor creates it and Dispose deletes it. Licence tests move the trial start with
 * StartTrialDaysAgo, which edits the licence text rather than the loaded License object.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Melmeto.Common;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.PolicyProcessingEngine.Reporting.Persistence;
using Xunit;

namespace Melmeto.Tests.PolicyEngine
{
	/// <summary>
	/// The fixture is created before this class's first test and disposed after its last one, so
	/// every MelmetoDeclaration.Create() here reads the test declaration.
	/// </summary>
	public class PolicyEngineTests : IClassFixture<TestDeclaration>, IDisposable
	{
		private readonly string m_folder;

		public PolicyEngineTests()
		{
			m_folder = Path.Combine( Path.GetTempPath(), "melmeto-ppe-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( m_folder );
		}

		public void Dispose()
		{
			// A failed delete is ignored so that cleanup cannot fail a test.
			try { Directory.Delete( m_folder, true ); } catch { }
		}

		private static Capability TheCapability( MelmetoConfiguration configuration )
		{
			// The one capability the test declaration defines, found by its fixed id.
			return configuration.FindCapability( TestDeclaration.CapabilityId );
		}

		/// <summary>Moves the start of the stored trial licence back by the given days.</summary>
		private static void StartTrialDaysAgo( MelmetoConfiguration configuration, int days )
		{
			// The licence is loaded from its stored text, changed, and written back as text. Later
			// reads of LicenseConfiguration.License then show the new start, as the expired-trial
			// test relies on.
			License license = License.Load( configuration.LicenseConfiguration.LicenseFileData );
			license.SKULicenses[0].LicenseStart = DateTime.Today.AddDays( -days );
			configuration.LicenseConfiguration.LicenseFileData = license.ToString();
		}

		[Fact]
		public void DeclarationCreatesItsConnectorsCapabilitiesAndConditions()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();

			ConnectorDeclaration connector = declaration.ConnectorDeclarations[TestDeclaration.ConnectorId];
			Assert.Same( declaration, connector.RootDeclaration );
			Assert.IsType<TestConnectorSettings>( connector.CreateSettings() );
			CapabilityDeclaration capability = connector.CapabilityDeclarations[TestDeclaration.CapabilityId];
			// The cast picks the CreateSettings overload that takes a Capability.
			Assert.IsType<TestCapabilitySettings>( capability.CreateSettings( (Capability)null ) );
			Assert.IsType<Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy.Configuration>(
				connector.ConditionDeclarations.Cast<ConditionDeclaration>().Single().CreateConfiguration() );
			Assert.IsType<TestProductAdaptor>( declaration.ProductAdaptorDeclaration.ProductAdaptor );
		}

		[Fact]
		public void FreshConfigurationHasTheTrialLicenceWithFiveMailFlowDays()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );

			// A fresh configuration holds one SKU licence with exactly one SKU, limited to a mail
			// flow processing count of "5".
			SKU sku = configuration.LicenseConfiguration.License.SKULicenses[0].SKUs.Single();
			Assert.Equal( LimitationType.MailFlowProcessingCount, sku.Limitation.LimitationType );
			Assert.Equal( "5", sku.Limitation.LimitationArgument );
			Assert.Contains( sku.SKUCapabilities, c => c.IsSupport );

			Capability capability = TheCapability( configuration );
			Assert.Equal( LicenseState.FreeTrial, configuration.LicenseConfiguration.GetCapabilityState( capability ) );
			Assert.True( configuration.LicenseConfiguration.CapabilityLicensed( capability ) );
			// On the day the trial starts, the limitation reports Warning, not Error, and the
			// capability counts as licensed.
			Assert.Equal( LicenseState.Warning, License.GetLimitationStatus( sku.Limitation, DateTime.Today, null, null ).LicenseState );
		}

		[Fact]
		public void UsedUpTrialExpiresTheCapability()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			// With a start 5 days back and a limit of "5", the limitation is used up, as the
			// asserts below show.
			StartTrialDaysAgo( configuration, 5 );

			SKULicense skuLicense = configuration.LicenseConfiguration.License.SKULicenses[0];
			LimitationState status = License.GetLimitationStatus( skuLicense.SKUs[0].Limitation, skuLicense.LicenseStart, null, null );
			Assert.Equal( LicenseState.Error, status.LicenseState );
			Assert.False( string.IsNullOrEmpty( status.InfoAsPlainText ) );

			Capability capability = TheCapability( configuration );
			// The used-up trial makes the capability Expired and unlicensed, but it still reports
			// a licence warning.
			Assert.Equal( LicenseState.Expired, configuration.LicenseConfiguration.GetCapabilityState( capability ) );
			Assert.False( configuration.LicenseConfiguration.CapabilityLicensed( capability ) );
			Assert.True( configuration.LicenseConfiguration.CapabilityHasLicenseWarning( capability ) );
		}

		[Fact]
		public void LicenceStatusFollowsVersionAndCapability()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			License license = configuration.LicenseConfiguration.License;

			Assert.True( configuration.LicenseConfiguration.ReleaseLicensed( configuration.Declaration.ReleaseInformation.ReleaseId ) );
			// A release id the declaration does not name is not licensed.
			Assert.False( configuration.LicenseConfiguration.ReleaseLicensed( Guid.NewGuid() ) );
			Assert.Equal( LicenseState.Invalid, license.GetCapabilityState( Guid.NewGuid(), new CapabilityVersion( 1, 0 ) ) );
			// A known capability asked about at version 99.0 is PendingVersion, while an unknown
			// id is Invalid.
			Assert.Equal( LicenseState.PendingVersion, license.GetCapabilityState( TestDeclaration.CapabilityId, new CapabilityVersion( 99, 0 ) ) );
			Assert.Equal( LicenseState.Error,
				License.GetLimitationStatus( null, DateTime.Today, new CapabilityVersion( 2, 0 ), new CapabilityVersion( 1, 0 ) ).LicenseState );
		}

		[Fact]
		public void LicenceWithoutLimitationOrUnreadableIsRefused()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			License license = configuration.LicenseConfiguration.License;
			// An SKU with no limitation makes the licence unloadable, as does text that is not a
			// licence at all.
			license.SKULicenses[0].SKUs[0].Limitation = null;

			Assert.Throws<InvalidLicenseException>( () => License.Load( license.ToString() ) );
			Assert.Throws<InvalidLicenseException>( () => License.Load( "not a licence" ) );

			// Storing unloadable text does not throw; License then reads as null and the
			// capability state as Missing.
			configuration.LicenseConfiguration.LicenseFileData = license.ToString();
			Assert.Null( configuration.LicenseConfiguration.License );
			Assert.Equal( LicenseState.Missing, configuration.LicenseConfiguration.GetCapabilityState( TheCapability( configuration ) ) );
		}

		[Fact]
		public void SavedConfigurationLoadsAgainAndRefusesOutsideChanges()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( declaration );
			string file = Path.Combine( m_folder, "MelmetoConfiguration.config" );
			configuration.Save( file );

			// The false argument is passed along as Create requires; the saved file loads back
			// with the same licence text and the test connector.
			MelmetoConfiguration loaded = MelmetoConfiguration.Create( file, declaration, false );
			Assert.Equal( configuration.LicenseConfiguration.LicenseFileData, loaded.LicenseConfiguration.LicenseFileData );
			Assert.NotNull( loaded[TestDeclaration.ConnectorId] );

			// Moving the trial start by a day changes the checksum the file was saved with.
			string start = DateTime.Today.ToString( "yyyy-MM-dd" );
			string text = File.ReadAllText( file );
			Assert.Contains( start, text );
			File.WriteAllText( file, text.Replace( start, DateTime.Today.AddDays( 1 ).ToString( "yyyy-MM-dd" ) ) );

			// A single changed date is enough for loading to refuse the file with a
			// MelmetoUserException.
			Assert.Throws<MelmetoUserException>( () => MelmetoConfiguration.Create( file, declaration, false ) );
		}

		[Fact]
		public void ExportedConfigurationImportsBack()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( declaration );
			string file = Path.Combine( m_folder, "Export_1.md2" );

			ExportHelper.ExportConfiguration( configuration, file );
			MelmetoConfiguration imported = ExportHelper.ImportConfiguration( declaration, file );

			// Import gives back the same configuration Id and licence text, so the trial stays
			// FreeTrial.
			Assert.Equal( configuration.Id, imported.Id );
			Assert.Equal( configuration.LicenseConfiguration.LicenseFileData, imported.LicenseConfiguration.LicenseFileData );
			Assert.Equal( LicenseState.FreeTrial, imported.LicenseConfiguration.GetCapabilityState( TheCapability( imported ) ) );
		}
	
		[Fact]
		public void PayloadFilesTravelInTheExportAndComeBackOnImport()
		{
			string source = Path.Combine( m_folder, "logo.png" );
			File.WriteAllText( source, "payload" );
			string archive = Path.Combine( m_folder, "Payload.md2" );

			PayloadHandler exporter = new PayloadHandler();
			exporter.AddFile( source );
			// Aggregate writes every added file into the archive.
			exporter.Aggregate( archive );

			string target = Path.Combine( m_folder, "imported" );
			Directory.CreateDirectory( target );
			// ImportLocation is set before Disaggregate so that extracted files land in the target
			// folder.
			PayloadHandler importer = new PayloadHandler { ImportLocation = target };
			Assert.True( importer.Disaggregate( archive ) );

			// The file is looked up by its original source path, and the returned path lies in the
			// import folder.
			string extracted = importer.ExtractFile( source );
			Assert.Equal( target, Path.GetDirectoryName( extracted ) );
			Assert.Equal( "payload", File.ReadAllText( extracted ) );
		}

		[Fact]
		public void MoveHandlerFromItsFactoryCopiesPayloadFilesToTheNewLocation()
		{
			string source = Path.Combine( m_folder, "logo.png" );
			File.WriteAllText( source, "payload" );
			string target = Path.Combine( m_folder, "moved" );
			Directory.CreateDirectory( target );

			// The default factory's product must be a MovePayloadHandler, or the cast throws.
			MovePayloadHandler mover = (MovePayloadHandler)MovePayloadHandlerFactory.Default.Create();
			mover.NewLocation = target;
			mover.AddFile( source );
			// NewLocation is set and files are added before PerformMove; the copy keeps its file
			// name.
			mover.PerformMove();

			Assert.Equal( "payload", File.ReadAllText( Path.Combine( target, "logo.png" ) ) );
		}

		[Fact]
		public void RevertRestoresAScheduleGridEditedInPlace()
		{
			WeeklySchedule schedule = new WeeklySchedule();
			// The snapshot is taken before the edit. Revert goes back to it, and Monday at 9 is
			// applicable again at sixty-minute granularity.
			schedule.RecordRevertObject();
			schedule.Grid.setApplicability( DayOfWeek.Monday, 9, WeeklySchedule.GranularityValue.SixtyMinutes, false );

			schedule.Revert();

			Assert.True( schedule.Grid.isApplicable( DayOfWeek.Monday, 9, WeeklySchedule.GranularityValue.SixtyMinutes ) );
		}

		[Fact]
		public void CollectionFindsItemsSetAllAtOnceAndHoldsEachIdOnce()
		{
			PolicyGeneralInfo first = new PolicyGeneralInfo();
			PolicyGeneralInfo second = new PolicyGeneralInfo();
			PPEObjectCollection<PolicyGeneralInfo> collection = new PPEObjectCollection<PolicyGeneralInfo>();
			collection.SetAll( new[] { first, second } );

			Assert.True( collection.Contains( first ) );
			Assert.Same( second, collection[second.Id] );

			// Inserting an item already present and then removing it once leaves only first, so
			// second is held once.
			collection.Insert( 0, second );
			Assert.True( collection.Remove( second ) );
			Assert.Equal( new[] { first }, collection.ToArray() );
		}

		[Fact]
		public void EmptyReportingDataFileIsStartedAgain()
		{
			// As left by a first write that was cut off.
			string file = Path.Combine( m_folder, "category.csv" );
			File.WriteAllText( file, "" );

			CsvDataFile dataFile = new CsvDataFile( file );
			// A zero-length file counts as empty, so headers are written fresh.
			Assert.True( dataFile.IsEmpty );
			dataFile.SetHeaders( new[] { "counter" } );
			dataFile.AppendRecord( new CsvDataRow( dataFile ) { RowID = 1 } );

			CsvDataFile reopened = new CsvDataFile( file );
			Assert.False( reopened.IsEmpty );
			reopened.ReadHeaders();
			// The file adds RowId and DateTimeStamp ahead of the caller's own headers.
			Assert.Equal( new[] { "RowId", "DateTimeStamp", "counter" }, reopened.Headers );
			// The appended row's RowID of 1 reads back as a long.
			Assert.Equal( 1L, reopened.ReadLastRecord().RowID );
		}

		[Fact]
		public void PolicyReportsAChangeOfItsGeneralInfoOnceAfterTheGeneralInfoIsSetAgain()
		{
			Policy policy = TheCapability( MelmetoConfiguration.Create( MelmetoDeclaration.Create() ) ).Settings.CreatePolicy( "Policy" );
			// GeneralInfo is assigned to itself before subscribing, so the edit below raises
			// PPEObjectContentChanged exactly once, not zero or two times.
			policy.GeneralInfo = policy.GeneralInfo;
			int changes = 0;
			policy.PPEObjectContentChanged += delegate { changes++; };

			policy.GeneralInfo.Description = "Changed";

			Assert.Equal( 1, changes );
		}
	}
}
