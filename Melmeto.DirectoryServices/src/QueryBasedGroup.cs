namespace Melmeto.DirectoryServices
{
	using System;
	using System.Collections.Specialized;

	public class QueryBasedGroup : LocalDirectoryGroup
	{
		#region fields
		/// <summary>
		/// Shared default for new instances. Each instance copies it once when it is created, so
		/// later changes do not affect existing groups.
		/// </summary>
		private static TimeSpan _defaultLatency = new TimeSpan( 0, 15, 0 ); // 15 minutes
		private static readonly Object _globalPadlock = new Object( );

		/// <summary>
		/// The timer starts at construction. The first reload therefore happens only after Latency
		/// has passed, not on first use.
		/// </summary>
		DateTime _lastCacheUpdate = DateTime.Now;

		TimeSpan _latency = DefaultLatency;

		readonly Object _padlock = new Object( );
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the maximum amount of time that can pass without a re-query against AD
		/// to refresh this group cache's settings.
		/// </summary>
		public static TimeSpan DefaultLatency
		{
			get
			{
				lock( _globalPadlock )
				{
					return _defaultLatency;
				}
			}

			set
			{
				lock( _globalPadlock )
				{
					_defaultLatency = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the time at which the query, etc., was last refreshed.
		/// </summary>
		DateTime LastCacheUpdate
		{
			get { return _lastCacheUpdate; }
			set { _lastCacheUpdate = value; }
		}

		/// <summary>
		/// Gets or sets the maximum amount of time that can pass without a re-query against AD
		/// to refresh this group cache's settings.
		/// </summary>
		public TimeSpan Latency
		{
			get { return _latency; }
			set { _latency = value; }
		}
		#endregion

		#region methods

		void UpdateCache()
		{
			lock( _padlock )
			{
				// The check and the reload run under one lock, so concurrent callers reload at
				// most once per expiry. For example, with a 15-minute latency, a call 16 minutes
				// after the last update reloads from the directory.
				if((DateTime.Now - LastCacheUpdate) > Latency)
				{
					this.ReloadFromAD();
					this.LastCacheUpdate = DateTime.Now;
				}
			}
		}
		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryBasedGroup"/> class. 
		/// </summary>
		/// <remarks>
		/// Needed for XML deserialization.
		/// </remarks>
		public QueryBasedGroup( )
		{

		}
		#endregion

		protected override void PopulateRequiredProperties( StringCollection requiredProperties )
		{
			//If we don't pre-retrieve the static DL properties, there could be inconsistency between
			//the UET token and the values returned for these properties.
			base.PopulateRequiredProperties( requiredProperties );

			// The filter and base DN drive every membership query, so they are always requested
			// along with the caller's properties.
			this.RequiredProperties.Add( DirectoryAttributes.msExchDynamicDLFilter );
			this.RequiredProperties.Add( DirectoryAttributes.msExchDynamicDLBaseDN );
		}

		public override LocalDirectoryEntry BaseDN
		{
			get
			{
				UpdateCache();
                // Resolves the list's configured base DN to an entry each time it is read.
                // Indexing [0] throws if that object cannot be found.
                return LocalDirectoryEntrySet.Create(StandardQueries.ObjectWithDistinguishedName(this.PropertyValues[DirectoryAttributes.msExchDynamicDLBaseDN][0].ToString()), new StringCollection(), null)[0];
			}
		}

		public override bool IsLDAPResolvable
		{
			get
			{
				// The list's filter is a stored query and not a memberOf relation, so callers must
				// enumerate its members separately.
				return false;
			}
		}

		public override String BuilderLDAPQuery
		{
			get
			{
				UpdateCache();

				return this.PropertyValues[DirectoryAttributes.msExchDynamicDLFilter][0].ToString();
			}
		}

		public override LocalDirectoryEntrySet GetChildGroups( StringCollection requiredProperties )
		{
			return
				LocalDirectoryEntrySet.Create( this.BaseDN,
											   String.Format(
												   "(&{0}(|(objectClass=group)(objectClass=msExchDynamicDistributionList)))",
												   this.BuilderLDAPQuery ),
											   requiredProperties,
											   true,
											   null );
		}

		public override bool IsDirectMember( LocalDirectoryEntry ldeMember )
		{
			var memberSet = new LocalDirectoryEntrySet( );

			memberSet.Add( ldeMember );

			// The member set limits the search to that one entry. Any match means the entry
			// satisfies the list's filter.
			return LocalDirectoryEntrySet.Create( this.BaseDN, memberSet, this.BuilderLDAPQuery, null, null ).Count > 0;
		}

		public override Membership IsMember( LocalDirectoryEntry ldeMember, bool deep )
		{
			var memberSet = new LocalDirectoryEntrySet( );

			memberSet.Add( ldeMember );

			if(LocalDirectoryEntrySet.Create( this.BaseDN, memberSet, this.BuilderLDAPQuery, null, null ).Count > 0)
			{
				return Membership.MemberOfGroup;
			}
			if(deep)
			{
				// The list's filter is tried first. The cache is consulted only when a deep check
				// was asked for and the filter did not match.
				return DirectoryGroupCache.Create( this ).CheckMembership( ldeMember, this, deep );
			}
			return Membership.NonMember;
		}
	}
}
