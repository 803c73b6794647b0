/*
 * Exercises the alternate data source's configuration types. A Configuration is written to JSON
 * through ConfigurationConvertor and read back with ConfigurationReader.Load, with passwords
 * protected in the text and restored on load. Group.Validate reports its problems into a caller's
 * list. CacheReaderFactory finds and builds a local reader class from an assembly in an install
 * folder. TestCacheReader is the class that last test finds: its ReadValue returns the path it was
 * built with, which shows the factory passed the cache path through. Each test builds its own
 * objects, and the cache test works in a unique temporary folder that it deletes afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;

using Melmeto.Data.Configuration;
using Melmeto.Data.Interfaces;
using Xunit;

namespace Melmeto.Tests.PolicyEngine
{
	public class DataConfigurationTests
	{
		[Fact]
		public void ConfigurationRoundTripsThroughJsonWithItsPasswordProtected()
		{
			// The password is written out in the connection string, so finding no "secret" in the
			// JSON shows the converter changed it.
			const string connection = "Server=127.0.0.1;User Id=hr;Password=secret";
			Configuration configuration = new Configuration
			{
				Version = 1.2m,
				Interval = 60,
				Primary = "hr",
				ProtectPasswords = true,
				Sources = new[] { new Source { Name = "hr", Provider = "System.Data.SqlClient", ConnectionString = connection, Condition = "1=1", Limit = 10 } },
				Destination = new Destination { Path = "cache.db", Columns = new DestinationColumns() }
			};

			JavaScriptSerializer serializer = new JavaScriptSerializer();
			// The converter writes the JSON here, and ConfigurationReader.Load reads that form
			// back, so both directions are tested together.
			serializer.RegisterConverters( new JavaScriptConverter[] { new ConfigurationConvertor() } );
			string json = serializer.Serialize( configuration );
			Assert.DoesNotContain( "secret", json );

			Configuration loaded = ConfigurationReader.Load( json );

			Assert.NotNull( loaded );
			Assert.Equal( 1.2m, loaded.Version );
			// Load gives back the whole connection string, password included, even though the JSON
			// never held it in plain text.
			Assert.Equal( connection, loaded.Sources[0].ConnectionString );
			Assert.Equal( "hr", loaded.Primary );
		}

		[Fact]
		public void ConfigurationWithItsPasswordFlagAfterTheSourcesKeepsItsConditionMapping()
		{
			const string connection = "Server=127.0.0.1;User Id=hr;Password=secret";
			Configuration configuration = new Configuration
			{
				Version = 1,
				Interval = 60,
				ProtectPasswords = true,
				Sources = new[] { new Source { Name = "hr", Provider = "System.Data.SqlClient", ConnectionString = connection, Condition = "1=1", Limit = 10 } },
				Destination = new Destination { Path = "cache.db", Columns = new DestinationColumns() },
				ConditionFieldMapping = new[] { new FieldMapping { Source = "hr.department", Curly = "Department" } }
			};

			JavaScriptSerializer serializer = new JavaScriptSerializer();
			serializer.RegisterConverters( new JavaScriptConverter[] { new ConfigurationConvertor() } );
			// Moves the flag from its place to the end as the last key. For example, `{..."x":1}`
			// becomes `{..."x":1,"protectpasswords":true}`, so the reader meets the sources and
			// the condition mapping before it learns that passwords are protected. The Replace
			// expects the key in lower case and followed by a comma.
			string json = serializer.Serialize( configuration ).Replace( "\"protectpasswords\":true,", string.Empty );
			json = json.Substring( 0, json.Length - 1 ) + ",\"protectpasswords\":true}";

			Configuration loaded = ConfigurationReader.Load( json );

			Assert.Equal( connection, loaded.Sources[0].ConnectionString );
			// Assert.Single checks that there is exactly one mapping and also returns it.
			Assert.Equal( "hr.department", Assert.Single( loaded.ConditionFieldMapping ).Source );
		}

		[Fact]
		public void GroupIsValidatedByItsNameConditionsAndConjunction()
		{
			Conditions conditions = new Conditions { new Condition { Source = "hr.department", Operator = "=", Value = "Sales" }, new Condition { Source = "hr.office", Operator = "=", Value = "London" } };
			List<string> errors = new List<string>();

			Assert.True( Group.Validate( new Group { Name = "London sales", Conditions = conditions, Conjunction = ConjunctionEnum.And }, errors ) );
			// The valid call above adds nothing to errors, because this unnamed group with no
			// conjunction must leave exactly two messages, Name before Conjunction.
			Assert.False( Group.Validate( new Group { Conditions = conditions }, errors ) );
			Assert.Equal( new[] { "Invalid Name in Configuration.Group", "Invalid Conjunction in Configuration.Group" }, errors );
		}
	
		[Fact]
		public void CacheReaderFactoryLoadsTheLocalReaderFromTheInstallFolder()
		{
			// The "N" form of a new GUID gives a folder name that no other run shares.
			string folder = Path.Combine( Path.GetTempPath(), "melmeto-ads-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( folder );
			try
			{
				// The test assembly itself is copied in as Reader.dll, so the factory finds
				// TestCacheReader there through its CacheReader attribute with location Local.
				File.Copy( typeof( TestCacheReader ).Assembly.Location, Path.Combine( folder, "Reader.dll" ) );
				string cache = Path.Combine( folder, "Cache.sdf" );
				// An empty file is enough, because the reader is only handed its path.
				File.WriteAllText( cache, string.Empty );

				ICacheReaderV1 reader = CacheReaderFactory.LoadCacheReaderV1( cache, CacheReaderLocationEnum.Local, false, folder );

				// Full names are compared, not Type objects, so the check does not depend on which
				// load of the assembly the reader came from.
				Assert.Equal( typeof( TestCacheReader ).FullName, reader.GetType().FullName );
				Assert.Equal( cache, reader.ReadValue( "path", null, null ) );
			}
			finally
			{
				// Errors from the delete are swallowed so that cleanup cannot hide the test's own
				// result.
				try { Directory.Delete( folder, true ); } catch { }
			}
		}
	}

	/// <summary>A local cache reader as the alternate data source installs one: found by its attribute, built with the cache path.</summary>
	[CacheReader( "test", CacheReaderLocationEnum.Local )]
	public class TestCacheReader : ICacheReaderV1
	{
		private readonly string m_path;
		public TestCacheReader( string path ) { m_path = path; }
		/// <summary>
		/// Only the constructor and ReadValue matter to the test. Every other member returns null
		/// or an empty sequence, or does nothing.
		/// </summary>
		public Configuration Config { get { return null; } }
		public void AddIndexLive( string column ) { }
		public void CloseReader() { }
		public IEnumerable<string> ReadGroups( string match = null, bool allowPartial = false ) { return new string[0]; }
		public IEnumerable<string> ReadKeys( string column, string match = null, bool allowPartial = false ) { return new string[0]; }
		public IEnumerable<string> ReadKeysEx( string table, string column, string match = null, bool allowPartial = false ) { return new string[0]; }
		public IEnumerable<string> ReadKeysEx( string table, string column, int limit, int offset, string match = null, bool allowPartial = false ) { return new string[0]; }
		public IEnumerable<string> ReadKeysEx( IEnumerable<GroupEntry> includedGroups, JoinType includedJoin, IEnumerable<GroupEntry> excludedGroups, JoinType excludedJoin, string column, string match = null, bool allowPartial = false ) { return new string[0]; }
		public object ReadValue( string column, string key, string keyValue ) { return m_path; }
		public void RemoveIndexLive( string column ) { }
	}
}
