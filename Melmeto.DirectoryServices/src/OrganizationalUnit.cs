/*
 * Answers which directory objects sit under this organizational unit and whether a given entry
 * does. Each lookup calls LocalDirectoryEntrySet.Create with this unit as the search base and
 * passes through the filter, required properties, deep flag and sort option. IsMember decides
 * membership either by comparing distinguished names as text (deep) or by running a search
 * (shallow). Filtering a given set reuses IsMember when deep, and otherwise builds one CN filter.
 */
namespace Melmeto.DirectoryServices
{
	using System;
	using System.Collections.Specialized;
	using System.DirectoryServices;
	using System.Text;

	public class OrganizationalUnit : LocalDirectoryEntry, ILocalDirectoryContainer
	{
		public OrganizationalUnit(LocalDirectoryEntry other)
			: base(other)
		{

		}

		internal OrganizationalUnit()
		{

		}

		public LocalDirectoryEntrySet GetMembers(StringCollection requiredProperties, bool deep, SortOption sortOption)
		{
			// Excludes container objects from the results, so only leaf entries come back.
			return LocalDirectoryEntrySet.Create(
				this,
				StandardQueries.NOT(StandardQueries.Containers),
				requiredProperties,
				deep,
				sortOption);
		}

		public LocalDirectoryEntrySet GetMembers(String ldapQuery, StringCollection RequiredProperties, bool deep, SortOption sortOption)
		{
			return LocalDirectoryEntrySet.Create(this, ldapQuery, RequiredProperties, deep, sortOption);
		}

		public LocalDirectoryEntrySet GetChildren(StringCollection requiredProperties)
		{
			return this.GetMembers(StandardQueries.ObjectsOfClass(ObjectTypeNames.OrganizationalUnit), requiredProperties, false, new SortOption(DirectoryAttributes.Name, SortDirection.Ascending));
		}

		public LocalDirectoryEntrySet GetMembers(LocalDirectoryEntrySet originalLDESet, bool deep)
		{
			LocalDirectoryEntrySet lde = null;
			StringBuilder sb;

			if(deep)
			{
				lde = LocalDirectoryEntrySet.Create(originalLDESet.RequiredProperties);

				foreach(LocalDirectoryEntry origLDE in originalLDESet)
				{
					if(IsMember(origLDE, deep))
					{
						lde.Add(origLDE);
					}
				}
			}
			else
			{
				// Builds one OR filter over CN and runs a single non-deep search, rather than one
				// search per entry; an empty input set yields "(|)".
				sb = new StringBuilder("(|");
				foreach(LocalDirectoryEntry origLDE in originalLDESet)
				{
					sb.Append("(");
					sb.Append(DirectoryAttributes.CN);
					sb.Append("=");
					sb.Append(LocalDirectoryEntrySet.EscapeForLDAPQuery(origLDE.PropertyValues[DirectoryAttributes.CN][0].ToString(), false));
					sb.Append(")");
				}
				sb.Append(")");
				lde = LocalDirectoryEntrySet.Create(this, sb.ToString(), originalLDESet.RequiredProperties, false, null);
			}

			return lde;
		}

		public bool IsMember(LocalDirectoryEntry lde, bool deep)
		{
			if(deep)
			{
				// Deep membership is a case-sensitive suffix test on distinguished names, e.g.
				// "CN=Ann,OU=Sales,DC=x" ends with "OU=Sales,DC=x"; this unit also counts as its
				// own member.
				return lde.PropertyValues["distinguishedname"][0].ToString().EndsWith(PropertyValues["distinguishedname"][0].ToString());
			}
			else
			{
				// Shallow membership runs a non-deep search under this unit for the entry's
				// distinguished name and is true when it finds anything.
				return !LocalDirectoryEntrySet.Create(this, "(distinguishedname=" + LocalDirectoryEntrySet.EscapeForLDAPQuery(lde.PropertyValues["distinguishedname"][0].ToString(), true) + ")", null, false, null).IsEmptySet;
			}
		}

		protected override void PopulateRequiredProperties(StringCollection requiredProperties)
		{
			//If we don't pre-retrieve the static Ou properties, there could be inconsistency between
			//the UET token and the values returned for these properties.
			base.PopulateRequiredProperties(requiredProperties);
			this.RequiredProperties.Add(DirectoryAttributes.OU);
		}
	}
}
