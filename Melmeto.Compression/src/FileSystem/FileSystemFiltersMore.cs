/*
 * Provides filters that test items by a wildcard name, negate one inner filter, or accept an item
 * when any of several inner filters does, plus a disposable helper that brackets a batch update.
 * NotFilter and OrFilter get their scope from their inner filters instead of keeping one of their
 * own. AutoBatchUpdate calls BeginUpdate when it is built and EndUpdate when it is disposed, so it
 * is meant for a using block.
 */
using System;
using System.IO;

using Melmeto.Compression.Utils.Exceptions;
using Melmeto.Compression.Utils.Files;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>Matches the item names against a wildcard mask ("*.txt"); a mask starting with ">" is case sensitive.</summary>
	public class NameFilter : Filter
	{
		private string m_name;
		private bool m_caseSensitive;

		public NameFilter( string name ) : this( name, FilterScope.File )
		{
		}

		public NameFilter( string name, FilterScope scope ) : base( scope )
		{
			if( name == null )
				throw new ArgumentNullException( "name" );

			// Only trailing whitespace is removed, so leading blanks stay part of the mask. The
			// ">" is tested after trimming, so "> " becomes an empty mask and throws.
			name = name.TrimEnd();
			if( name.StartsWith( ">" ) )
			{
				m_caseSensitive = true;
				// Example: ">*.TXT" gives the case-sensitive mask "*.TXT".
				name = name.Substring( 1 );
			}
			if( name.Length == 0 )
				throw new ArgumentException( "The name is an empty string, or contains only whitespace.", "name" );

			m_name = name;
		}

		public string Name { get { return m_name; } }

		public bool CaseSensitive { get { return m_caseSensitive; } }

		public override bool IsItemMatching( FileSystemItem item )
		{
			if( item == null )
				throw new ArgumentNullException( "item" );

			return FileMatching.MatchName( item.Name, m_name, m_caseSensitive );
		}
	}

	/// <summary>Matches the items the inner filter does not match.</summary>
	public class NotFilter : Filter
	{
		private Filter m_filter;

		/// <summary>
		/// The single filter can be given in any form GetFiltersFromParams accepts; anything that
		/// does not yield exactly one filter is rejected.
		/// </summary>
		public NotFilter( object filter ) : base( FilterScope.All )
		{
			Filter[] filters = GetFiltersFromParams( filter );
			if( filters.Length != 1 )
				ThrowException.ThrowArgumentOutOfRangeException( "filter", filters.Length, "A NotFilter requires exactly one filter." );
			m_filter = filters[ 0 ];
		}

		public override FilterScope Scope
		{
			get { return m_filter.Scope; }
			// Setting the scope changes the inner filter, which may be shared with other filters.
			set { m_filter.Scope = value; }
		}

		public Filter Filter { get { return m_filter; } }

		public override bool IsItemMatching( FileSystemItem item )
		{
			return !m_filter.IsItemMatching( item );
		}
	}

	/// <summary>Matches the items that at least one of the inner filters matches.</summary>
	public class OrFilter : Filter
	{
		private Filter[] m_filters;

		public OrFilter( params object[] filters ) : base( FilterScope.All )
		{
			m_filters = GetFiltersFromParams( filters );

			if( m_filters.Length < 2 )
				ThrowException.ThrowArgumentOutOfRangeException( "filters", m_filters.Length, "An OrFilter requires at least two filters." );
		}

		public override FilterScope Scope
		{
			get
			{
				// The scope is the union of the inner scopes' flags, for example File combined
				// with Folder.
				FilterScope scope = 0;
				foreach( Filter filter in m_filters )
					scope |= filter.Scope;
				return scope;
			}
			set
			{
				foreach( Filter filter in m_filters )
					filter.Scope = value;
			}
		}

		public override bool IsItemMatching( FileSystemItem item )
		{
			// The combined scope is passed along, so each inner filter is tested against the scope
			// of the whole OR.
			return FilterResult.Accept == IsItemMatchingOne( item, Scope, m_filters );
		}
	}

	/// <summary>Holds a batch update of an object from its creation to its disposal.</summary>
	public sealed class AutoBatchUpdate : IDisposable
	{
		private IBatchUpdateable m_target;

		public AutoBatchUpdate( IBatchUpdateable target )
		{
			m_target = target;
			// A null target is allowed, and the object then does nothing, so callers can pass an
			// item's BatchUpdateable without checking it.
			if( m_target != null )
				m_target.BeginUpdate();
		}

		public AutoBatchUpdate( IBatchUpdateable target, FileSystemEvents events, object userData )
		{
			m_target = target;
			if( m_target != null )
				m_target.BeginUpdate( events, userData );
		}

		public void Dispose()
		{
			if( m_target != null )
			{
				IBatchUpdateable target = m_target;
				// The field is cleared before EndUpdate, so a second Dispose does nothing even
				// when EndUpdate throws.
				m_target = null;
				target.EndUpdate();
			}
		}
	}
}
