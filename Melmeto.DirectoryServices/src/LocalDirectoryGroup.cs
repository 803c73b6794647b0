namespace Melmeto.DirectoryServices
{
	using System;
	using System.Collections.Specialized;
	using System.Text;
	using System.Xml.Serialization;

	using TS = System.Diagnostics.TraceSource;
	using Sorting = System.DirectoryServices.SortOption;

	[XmlInclude(typeof(QueryBasedGroup))]
	public class LocalDirectoryGroup : LocalDirectoryEntry, ILocalDirectoryContainer
	{
		#region constructors

		public LocalDirectoryGroup()
		{
		}

		public LocalDirectoryGroup(LocalDirectoryEntry other)
			: base(other)
		{
		}
		#endregion

		#region methods

		public static LocalDirectoryGroup Create(String distinguishedName, StringCollection requiredProperties)
		{
			// The distinguished name is escaped before it goes into the filter. Indexing [0]
			// throws if no entry matches, and the cast fails if the match is not a group type.
			return (LocalDirectoryGroup)LocalDirectoryEntrySet.Create("(" + DirectoryAttributes.DistinguishedName + "=" + LocalDirectoryEntrySet.EscapeForLDAPQuery(distinguishedName, true) + ")", requiredProperties, null)[0];
		}

		/// <summary>
		/// Attempts to enumerate all members (both direct and indirect)
		/// of this group as defined by Exchange. This method may not return
		/// the intended results if this object instance is a regular, non-Exchange security group.
		/// </summary>
		/// <param name="ldapQuery">An optional LDAP query to apply to the member group(s). If this value
		/// is an empty string, no filtering will occur on the member group(s). If this value is null,
		/// this will be treated as an empty string.</param>
		/// <param name="requiredProperties">A collection of properties that should be automatically retrieved
		/// for all resulting members. OPTIONAL.</param>
		/// <returns>An <see cref="LocalDirectoryEntrySet"/> instance that contains the members that match
		/// the specified <paramref name="ldapQuery"/>.</returns>
		/// <exception cref="ArgumentException">Thrown when the underlying directory entry object
		/// for this group cannot be retrieved.</exception>
		/// <exception cref="StubObjectException">Thrown when this LocalDirectoryEntry instance is
		/// a stub object.</exception>
		public LocalDirectoryEntrySet GetMembers(String ldapQuery, StringCollection requiredProperties, bool expandSubGroups, Sorting sortOption)
		{
			var tempBuilder = new StringBuilder();
			var memberSet = LocalDirectoryEntrySet.Create(requiredProperties);
			String fullSearch;

			// When expanding, the filter excludes group and query-based-group objects and ORs this
			// group's membership clause with each resolvable subgroup's clause. The optional
			// ldapQuery is then ANDed on.
			if(expandSubGroups)
			{
				tempBuilder.Append("(");
				tempBuilder.Append("&");
				tempBuilder.Append("(");
				tempBuilder.Append("(");
				tempBuilder.Append("!");
				tempBuilder.Append(DirectoryAttributes.ObjectClass);
				tempBuilder.Append( "=" );
				tempBuilder.Append( ObjectTypeNames.Group );
				tempBuilder.Append( ")" );
				tempBuilder.Append( "(" );
				tempBuilder.Append( "!" );
				tempBuilder.Append( DirectoryAttributes.ObjectClass );
				tempBuilder.Append( "=" );
				tempBuilder.Append( ObjectTypeNames.QueryBasedGroup );
				tempBuilder.Append( ")" );
				tempBuilder.Append(")");
				tempBuilder.Append("(");
				tempBuilder.Append( "|" );
				// BuilderLDAPQuery already wraps itself as "(|...)". Inside the outer "(|" it
				// therefore becomes one OR term.
				tempBuilder.Append( this.BuilderLDAPQuery );

				var subGroups = GetSubGroups( );

				foreach(LocalDirectoryGroup subGroup in subGroups)
				{
					// A group can appear among its own subgroups. Skipping it avoids appending its
					// clause twice and avoids endless recursion.
					if(subGroup != this)
					{
						// If a Exchange DL contains this group as a member, was incorrectly referenced
						// as a member of a subgroup because the LDAP builder query will return all users
						// contained in any nested Exchange DLs. Since the non-nested query will pick up
						// the member users in that Exchange DL anyway, we simply shouldn't add it to the
						// LDAP query altogether.
						if(subGroup.IsLDAPResolvable)
						{
							tempBuilder.Append(subGroup.BuilderLDAPQuery);
						}
						else
						{
							// A query-based subgroup cannot be expressed as a memberOf clause. Its
							// members are fetched by a separate recursive search and merged
							// directly into the result.
							foreach(LocalDirectoryEntry subGroupMemberLDE in subGroup.GetMembers(ldapQuery, requiredProperties, true, sortOption))
							{
								memberSet.Add(subGroupMemberLDE);
							}
						}
					}				
				}

				tempBuilder.Append( ")" );
				// A null ldapQuery appends nothing, so it behaves like an empty string.
				tempBuilder.Append( ldapQuery );
				tempBuilder.Append( ")" );
			}
			else
			{
				tempBuilder.Append("(");
				tempBuilder.Append("&");
				tempBuilder.Append("(");
				tempBuilder.Append( this.BuilderLDAPQuery );
				tempBuilder.Append( ldapQuery );
				tempBuilder.Append( ")" );
				tempBuilder.Append( ")" );
			}

			fullSearch = tempBuilder.ToString( );

			s_GroupSource.TraceInformation("Query for group '{0}': \r\n\r\n{1}", this.CN, fullSearch );

			// Members collected from non-resolvable subgroups are unioned with the single search
			// rooted at BaseDN.
			return memberSet.Union(LocalDirectoryEntrySet.Create(BaseDN, fullSearch, requiredProperties, true, sortOption));
		}

		/// <summary>
		/// Determines whether or not the specified <paramref name="ldeMember"/>
		/// is a member of this group. This method will return <b>True</b> only
		/// if the specified entry is a direct member of the group.
		/// </summary>
		/// <param name="ldeMember">The <see cref="LocalDirectoryEntry"/> instance to test for membership in the group.</param>
		/// <returns><b>True</b> if the specified LocalDirectoryEntry instance is a direct member of the
		/// group (i.e., the group is listed in the <b>memberOf</b> property of the specified entry.</returns>
		/// <exception cref="ArgumentException">Thrown when either the underlying LocalDirectoryEntry
		/// object cannot be retrieved.</exception>
		/// <exception cref="StubObjectException">Thrown when this LocalDirectoryEntry instance is
		/// a stub object.</exception>
		public virtual bool IsDirectMember(LocalDirectoryEntry ldeMember)
		{
			// Only direct membership through memberOf is checked. Membership through
			// primaryGroupID is not seen here, and the property must have been loaded on ldeMember
			// or the indexer throws.
			return ldeMember.PropertyValues[DirectoryAttributes.MemberOf].Contains(DistinguishedName);
		}

		public virtual LocalDirectoryEntry BaseDN
		{
			get { return Domain; }
		}

		public virtual bool IsLDAPResolvable
		{
			get { return true; }
		}

		/// <summary>
		/// Determines whether or not the specified <paramref name="ldeMember"/> is a member of this group.
		/// Depending upon the value of <paramref name="deep"/>, this group's descendant groups may also
		/// be examined to determine membership if a direct member was not found.
		/// </summary>
		/// <param name="ldeMember">The <see cref="LocalDirectoryEntry"/> instance to test for membership.</param>
		/// <param name="deep"><b>True</b> if membership in this group's child groups should also be checked.</param>
		/// <returns><b>True</b> if the specified <paramref name="ldeMember"/> is a member of this group.</returns>
		/// <exception cref="ArgumentException">Thrown when either the underlying LocalDirectoryEntry
		/// object cannot be retrieved.</exception>
		/// <exception cref="StubObjectException">Thrown when this LocalDirectoryEntry instance is
		/// a stub object.</exception>
		public virtual Membership IsMember( LocalDirectoryEntry ldeMember, bool deep )
		{
			var cache = DirectoryGroupCache.Create( this );

			// Membership is resolved through DirectoryGroupCache rather than by querying the
			// directory here.
			return cache.CheckMembership( ldeMember, this, deep );
		}

		/// <summary>
		/// Attempts to retrieve and return all of the subgroups for this group.
		/// </summary>
		/// <returns>An <see cref="LocalDirectoryEntrySet"/> instance containing any
		/// subgroups of this group.</returns>
		/// <exception cref="ArgumentException">Thrown when the underlying LocalDirectoryEntry
		/// object cannot be retrieved.</exception>
		/// <exception cref="StubObjectException">Thrown when this LocalDirectoryEntry instance is
		/// a stub object.</exception>
		public virtual LocalDirectoryEntrySet GetSubGroups()
		{
			var cache = DirectoryGroupCache.Create( this );
			
			return cache.GetSubGroups( this );
		}

		public virtual LocalDirectoryEntrySet GetChildGroups( StringCollection requiredProperties )
		{
			// Lists groups and query-based lists that name this group in memberOf. The
			// requested properties are retrieved for each resulting group.
			return LocalDirectoryEntrySet.Create( String.Format( "(&(memberOf={0})(|(objectClass=group)(objectClass=msExchDynamicDistributionList)))", LocalDirectoryEntrySet.EscapeForLDAPQuery( this.DistinguishedName, true ) ), requiredProperties, null );
		}
		#endregion

		#region properties

		int _primaryGroupToken = -1;

		public int PrimaryGroupToken
		{
			get
			{

				// -1 marks "not loaded yet". After the first successful read the token is never
				// fetched again for this instance.
				if(_primaryGroupToken == -1)
				{
					if(PropertyValues.ContainsKey(DirectoryAttributes.PrimaryGroupToken))
					{
						_primaryGroupToken = (int)PropertyValues[DirectoryAttributes.PrimaryGroupToken][0];
					}
					else
					{
						var newReqProps = new StringCollection() {DirectoryAttributes.PrimaryGroupToken};

						// Reloads just this group with primaryGroupToken requested. The token is
						// an attribute the directory computes, so it is only returned when asked
						// for explicitly.
						var newSet = LocalDirectoryEntrySet.Create(String.Format("(&({0}={1})(objectClass=group))", DirectoryAttributes.DistinguishedName, LocalDirectoryEntrySet.EscapeForLDAPQuery(this.DistinguishedName, true)), newReqProps, null);

						if(newSet.Count == 0)
						{
							throw new InvalidOperationException(String.Format("Failed to re-load group {0} to ensure primary group token availability", CN));
						}

						_primaryGroupToken = (int)newSet[0].PropertyValues[DirectoryAttributes.PrimaryGroupToken][0];
					}

				}

				return _primaryGroupToken;
			}
		}

		public virtual String BuilderLDAPQuery
		{

			get
			{
				var tempBuilder = new StringBuilder( );

				tempBuilder.Append( "(" );
				tempBuilder.Append( "|" );

				// Read before building the filter so that a failed reload throws before any string
				// is assembled.
				var groupToken = PrimaryGroupToken;

				// Grab direct members first (non "all-relative identifier" type)
				tempBuilder.Append( "(" );
				tempBuilder.Append( DirectoryAttributes.MemberOf );
				tempBuilder.Append( "=" );
				tempBuilder.Append( LocalDirectoryEntrySet.EscapeForLDAPQuery(this.PropertyValues[DirectoryAttributes.DistinguishedName][0].ToString( ), true) );
				tempBuilder.Append( ")" );

				tempBuilder.Append( "(" );
				tempBuilder.Append( DirectoryAttributes.PrimaryGroupID );
				tempBuilder.Append( "=" );
				// Users whose primary group is this one are not listed in memberOf. The
				// primaryGroupID clause catches them. For example, a token of 513 yields
				// "(primaryGroupID=513)".
				tempBuilder.Append( groupToken.ToString( ) );
				tempBuilder.Append( ")" );
				
				tempBuilder.Append( ")" );

				return tempBuilder.ToString( );
			}
		}

		bool ILocalDirectoryContainer.IsMember(LocalDirectoryEntry entry, bool deep)
		{
			var membershipStatus = this.IsMember(entry, deep);

			// NotSure and Failure both count as not a member for callers of the interface.
			return membershipStatus == Membership.MemberOfGroup || membershipStatus == Membership.MemberOfSubGroup;
		}

		#endregion

		#region associated types

		private static readonly System.Diagnostics.TraceSource s_GroupSource = new System.Diagnostics.TraceSource( "MelmetoLocalDirectoryGroupSource" );

		public enum Membership
		{
			MemberOfGroup,
			MemberOfSubGroup,
			NonMember,
			NotSure,
			Failure
		}
		#endregion
	}
}
