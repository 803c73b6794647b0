namespace Melmeto.DirectoryServices
{
	using System;
	using System.Collections.Specialized;
	using System.DirectoryServices;
	using System.DirectoryServices.ActiveDirectory;
	using System.Linq;

	public class LocalDirectoryDomain : LocalDirectoryEntry, ILocalDirectoryContainer
	{
		#region fields

		Domain _domain;

		#endregion

		#region properties

		Domain DomainObject
		{
			get
			{
				// A null domain triggers a reload from the forest. If no forest domain matches
				// this entry, it stays null and later callers see it as unresolvable.
				if(_domain == null)
				{
					this.ReloadFromAD();
				}

				return _domain;
			}
		}

		#region constructors

		public LocalDirectoryDomain( LocalDirectoryEntry other )
			: base( other )
		{
			var otherDomain = other as LocalDirectoryDomain;
			// A copy shares the resolved Domain object of the source only when the source is
			// itself a domain. Otherwise it resolves lazily later.
			_domain = otherDomain != null ? otherDomain._domain : null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalDirectoryEntry"/> class. 
		/// </summary>
		/// <param name="newDomain"></param>
		/// <param name="requiredProperties"></param>
		internal LocalDirectoryDomain( Domain newDomain, StringCollection requiredProperties )
			: base( newDomain.GetDirectoryEntry( ), requiredProperties )
		{
			_domain = newDomain;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalDirectoryEntry"/> class. 
		/// </summary>
		/// <remarks>
		/// Needed for XML deserialization.
		/// </remarks>
		public LocalDirectoryDomain( )
		{

		}
		#endregion

		protected override void PopulateRequiredProperties( StringCollection requiredProperties )
		{
			base.PopulateRequiredProperties( requiredProperties );

			RequiredProperties.Add( DirectoryAttributes.DC );
		}

		public String Name
		{
			get { return PropertyValues[DirectoryAttributes.DC][0].ToString(); }
		}

		public String FullyQualifiedName
		{
			get
			{
				Domain domain = DomainObject;

				if(domain != null)
				{
					return domain.Name;
				}

				return String.Empty;
			}
		}

		private static LocalDirectoryEntrySet GetMembers(LocalDirectoryDomain domain, String ldapQuery, StringCollection requiredProperties)
		{
			var retVal = LocalDirectoryEntrySet.Create(requiredProperties);

			// An unresolvable domain yields an empty set rather than throwing.
			if(domain.CanFullyResolve())
			{
				foreach(OrganizationalUnit ou in domain.GetContainers(null))
				{
					// Each container is searched in depth. Child domains are then recursed, so the
					// result spans the whole domain subtree.
					retVal = retVal.Union(ou.GetMembers(ldapQuery, requiredProperties, true, null));
				}

				foreach(LocalDirectoryDomain subDomain in domain.GetChildDomains(requiredProperties))
				{
					retVal = retVal.Union(GetMembers(subDomain, ldapQuery, requiredProperties));
				}
			}

			return retVal;
		}

		public LocalDirectoryEntrySet GetMembers(String ldapQuery, StringCollection requiredProperties)
		{
			return GetMembers(this, ldapQuery, requiredProperties);
		}

		public override LocalDirectoryEntry GetContainer(StringCollection requiredProperties)
		{
			Domain domain = this.DomainObject;

			if(domain != null && domain.Parent != null)
			{
				// Returns the parent domain, or null at a tree root or when the domain could not
				// be resolved.
				return new LocalDirectoryDomain(DomainObject.Parent, requiredProperties);
			}

			return null;
		}

		private bool CanFullyResolve()
		{
			return DomainObject != null;
		}
		#endregion

		public LocalDirectoryEntrySet GetContainers(StringCollection requiredProperties, String ldap = null)
		{
			if(!CanFullyResolve())
			{
				return LocalDirectoryEntrySet.Create(requiredProperties);
			}

			// Both a null and an empty filter fall back to the standard container query.
			if (String.IsNullOrEmpty(ldap))
			{
				ldap = StandardQueries.Containers;
			}

			// Only one level is searched, with results sorted by name ascending.
			return LocalDirectoryEntrySet.Create(this, ldap, requiredProperties, false, new SortOption(DirectoryAttributes.Name, SortDirection.Ascending));
		}

		public static LocalDirectoryDomain CurrentDomain
		{
			get { return LocalDirectoryDomain.GetCurrentDomain( null ); }
		}

		public static LocalDirectoryDomain Resolve( String domainName )
		{
			return Resolve( domainName, null );
		}

		public static LocalDirectoryDomain Resolve( String domainName, StringCollection requiredProperties )
		{
			DirectoryContext context = new DirectoryContext( DirectoryContextType.Domain, domainName );

			Domain newDomain = System.DirectoryServices.ActiveDirectory.Domain.GetDomain( context );

			return new LocalDirectoryDomain( newDomain, requiredProperties );
		}

		public static LocalDirectoryDomain GetCurrentDomain( StringCollection requiredProperties )
		{
			try
			{
				return new LocalDirectoryDomain( System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain( ), requiredProperties );
			}
			catch(NotImplementedException)
			{
				// Mono has no System.DirectoryServices.ActiveDirectory: the directory's default naming
				// context is the current domain.
				LocalDirectoryEntry entry = LocalDirectoryEntry.Create( (DirectoryEntry)null, requiredProperties );
				return entry as LocalDirectoryDomain ?? new LocalDirectoryDomain( entry );
			}
		}

		public override DirectoryEntry GetDirectoryEntry( )
		{
			Domain domain = DomainObject;

			if(domain != null)
			{
				return domain.GetDirectoryEntry( );
			}

			return base.GetDirectoryEntry( );
		}

		private bool InitializeFromDomain( LocalDirectoryDomain domain )
		{
			// Entries are matched by object GUID. On a match this instance takes the directory
			// data and Domain object of the forest's domain.
			if(domain.ObjectGuid == this.ObjectGuid)
			{
				using(DirectoryEntry entry = domain.GetDirectoryEntry( ))
				{
					this.CopyFrom( entry );
					this._domain = domain._domain;
				}

				return true;
			}
			else
			{
				// The search goes depth-first through child domains and stops at the first match.
				foreach(LocalDirectoryDomain childDomain in domain.GetChildDomains( null ))
				{
					if(InitializeFromDomain( childDomain ))
					{
						return true;
					}
				}

				return false;
			}
		}

		protected override void ReloadFromAD( )
		{
			LocalDirectoryForest forest;
			try
			{
				forest = new LocalDirectoryForest( );
			}
			catch(NotImplementedException)
			{
				// Mono has no System.DirectoryServices.ActiveDirectory: no forest domain matches, so
				// the domain stays unresolved and its plain directory entry is used.
				return;
			}

			// Quick and dirty approach to making sure the underlying DirectoryEntry objects all jive with the AD
			// domain object.
			foreach(LocalDirectoryDomain domain in forest.GetDomains( null ))
			{
				if(InitializeFromDomain( domain ))
				{
					break;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="ObjectType"/> for this entry.
		/// </summary>
		public override ObjectType ObjectType
		{
			get { return ObjectType.Domain; }
		}

		/// <summary>
		/// Gets an enumeration of all child domains in the active forest.
		/// </summary>
		/// <param name="requiredProperties">A collection of properties that should be automatically retrieved
		/// for all resulting members. This parameter is required, and cannot be NULL. If you do not
		/// wish to pre-retrieve any properties, you may pass in an empty collection.</param>
		public LocalDirectoryEntrySet GetChildDomains(StringCollection requiredProperties)
		{
			if (!this.CanFullyResolve())
			{
				return LocalDirectoryEntrySet.Create(requiredProperties);
			}

			var setParents = new LocalDirectoryEntrySet();
			Domain domain = this.DomainObject;

			foreach (Domain childDomain in domain.Children)
			{
				try
				{
					// Each child is built eagerly, so a child that cannot be read fails here and
					// not later.
					setParents.Add(new LocalDirectoryDomain(childDomain, requiredProperties));
				}
				catch (Exception)
				{
					//we ignore any child domains that we can't initialize to a LocalDirectoryDomain
					//object for some reason, including incorrect permissions
				}
			}

			return setParents;
		}

		/// <summary>
		/// Checks whether a specified entry is a member of this domain.
		/// Possible values for the deep parameter are:<br />
		/// TRUE - Whether entry resides in this domain or any child domain (including multiple levels of child domains) is returned.<br />
		/// FALSE - Only if the entry resides in this domain, the return value will be TRUE.
		/// </summary>
		/// <param name="entry">The entry whose membership status must be checked</param>
		/// <param name="deep">Determines whether the check needs to be shallow or deep, see description for more information</param>
		/// <returns>TRUE, if entry belongs to this domain, or one of it's child domains depending on the deep parameter's value.</returns>
		public bool IsMember(LocalDirectoryEntry entry, bool deep)
		{
			// An unresolvable domain reports non-membership instead of throwing.
			if (!this.CanFullyResolve())
			{
				return false;
			}

			// We compare the Domain.DistinguishedName properties here. It can not be that the domains are equal
			// but the Domain.DistinguishedName properties differ because the Domain.DistinguishedName properties
			// are sort of pseudo-unique. Another reason is that Domain.Name can not be used instead, because
			// if multiple forests are involved it is possible that the names of the top level domains or child
			// domains are the same, therefore Domain.Name is not a reliable identifier to compare.

			// After all LocalDirectoryEntry.Domain.DistinguishedName is a System.String object and not CachedDomain object,
			// so it can be trusted to be used for the comparison itself.
			if (entry.Domain.DistinguishedName == this.DistinguishedName)
			{
				return true;
			}

			if (deep)
			{
				// With deep set, every descendant domain is checked recursively. The first match
				// returns true.
				foreach (LocalDirectoryDomain childDomain in this.GetChildDomains(LocalDirectoryEntry.UniversalProperties))
				{
					if (childDomain.IsMember(entry, deep))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
