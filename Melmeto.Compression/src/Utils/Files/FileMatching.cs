using System;
using System.IO;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Files
{
	/// <summary>
	/// Handles file wildcard pattern matching.
	/// </summary>
	internal class FileMatching
	{
		/// <summary>
		/// Matches a file name with the given wildcards, determining whether or not they match.
		/// </summary>
		/// <param name="fileName">
		/// The file name, relative or absolute, that is to be tested against the wildcards.
		/// </param>
		/// <param name="wildcards">
		/// A search wild card to be matched against. Wildcards may be a mix of
		/// normal characters and any combination of '*' and '?'.
		/// '*'is a zero-or-greater wild card char; 
        /// '?' in the search pattern matches exactly one character. 
		/// </param>
		/// <param name="caseSensitive">
		/// Determines whether the search should be case sensitive, or not.
		/// </param>
		/// <returns>
		/// A boolean indicating such file name, indeed, matches the given wildcards.
		/// </returns>
		/// <remarks>
		/// <para>
		/// Please note that wildcards are ONLY matched up to an absolute, or 
		/// rooted file name. That is to say that the wildcards only apply to the
		/// file name itself (and possibly the path characters that appear before
		/// the file name -- if the path is relative).
		/// There are no wildcards allowed for any file system in the specified path.
		/// Do the following:
		/// <code>
		/// Possible file names:
		/// 	- C:\Folder1\File.txt
		/// 	- Folder1/File.txt
		///		- File.txt
		/// 
		/// Possible search wild cards: 
		/// 	- *File.txt
		///		- *.txt
		///		- *f?le*
		///		- *File?.*
		///		- ??le?
		/// 
		/// Rules:
		///		- The '*' wildcard character will match 0 or more characters.
		///		  * matches everything.
		///		- The '?' wildcard character will match exactly 1 character.
		///		  ? matches 1 single character.
		///</code>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		/// Thrown if <paramref name="fileName"/> is null.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// Thrown if <paramref name="wildcards"/> is null.
		/// </exception>
		public static bool MatchName(string fileName, string wildcards, bool caseSensitive)
		{
			if(fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}

			if(wildcards == null)
			{
				throw new ArgumentNullException("wildCards");
			}

			// Matching runs backwards from the last character of each string, so the end of the
			// name is anchored to the end of the pattern. An empty name or pattern starts at
			// position -1.
			return (RecursiveMatchName(fileName, wildcards, fileName.Length-1, wildcards.Length-1, false, caseSensitive));
		}

		/// <summary>
		/// Tests whether the given file name matches the given wild card pattern.
		/// </summary>
		/// <param name="fileName">
		/// An absolute file name (as returned by GetFullName()).
		/// </param>
		/// <param name="wildcards">
		/// A wild card pattern, may be a mix of regular characters and '?' 
		/// and '*' wild card characters. '*' is zero-or-more; '?' is exactly one
		/// </param>
		/// <param name="posFileName">
		/// The current position in the file name (pass length of file name minus one)
		/// </param>
		/// <param name="posWildcards">
		/// The current position in the wild card pattern (pass length of wild card pattern minus one)
		/// </param>
		/// <param name="onWildCard">
		/// Internal parameter, signaling a '*' was processed on last invocation
		/// </param>
		/// <param name="caseSensitive">
		/// Determines whether the search should be case sensitive, or not.
		/// </param>
		/// <returns>
		/// A boolean indicating such file name, indeed, matches the given wildcards.
		/// </returns>
		internal static bool RecursiveMatchName(string fileName, string wildcards, int posFileName,
			int posWildcards, bool onWildCard, bool caseSensitive)
		{
			if(fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}

			if(wildcards == null)
			{
				throw new ArgumentNullException("wildCards");
			}

			// Only the upper bounds are checked. Negative positions are valid and mean that side
			// has been used up.
			if(posFileName >= fileName.Length)
			{
				ThrowException.ThrowArgumentOutOfRangeException("posFileName", posFileName,
					"The position in the file name exceeds the file name's length.");
			}

			if(posWildcards >= wildcards.Length)
			{
				ThrowException.ThrowArgumentOutOfRangeException("posWildcards", posWildcards,
					"The position in the wildcard exceeds the wildcard's length.");
			}

			// End of test, if both counters reach -1, we have successfully processed
			// the entire test, return successful match
			if(posWildcards < 0)
			{
				// no match if file name is long and we were not in wildcard matching path
				if(posFileName >= 0 && ! onWildCard)
				{
					return false;
				}

				return true;
			}

			// no match if we have run out of file name, but not wildcards (a '*' may still match nothing)
			if(posFileName < 0 && wildcards[posWildcards] != '*')
			{
				return false;
			}

			// we have not come to the end of the test, perform wildcard checks
			switch(wildcards[posWildcards])
			{

				// wild card match zero or more characters
				case '*':
				{
					// A '*' first consumes nothing and moves on. The onWildCard flag lets the next
					// pattern character absorb extra name characters instead.
					return (RecursiveMatchName(fileName, wildcards, posFileName, posWildcards-1, true, caseSensitive));
				}
					// wild card match exactly one character
				case '?':
				{
					// match last character
					if(RecursiveMatchName(fileName, wildcards, posFileName-1, posWildcards-1, false, caseSensitive))
					{
						return true;
					}

					// match next character (keep wild card char because we could
					// still have room for another character)
					if(onWildCard)
					{
						if(RecursiveMatchName(fileName, wildcards, posFileName-1, posWildcards, true, caseSensitive))
						{
							return true;
						}
					}
				}
					return false;

				default:
				{
					// check for char match
					if((fileName[posFileName] == wildcards[posWildcards]) ||  
						(! caseSensitive && (Char.ToUpper(fileName[posFileName]) == Char.ToUpper(wildcards[posWildcards]))))
					{
						// match last character
						if(RecursiveMatchName(fileName, wildcards, posFileName-1, posWildcards-1, false, caseSensitive))
						{
							return true;
						}

						// match next character (keep wild card char because we could
						// still have room for another character)
						if(onWildCard)
						{
							if(RecursiveMatchName(fileName, wildcards, posFileName-1, posWildcards, true, caseSensitive))
							{
								return true;
							}
						}
					}
					else
					{
						// match next character (keep wild card char because we could
						// still have room for another character
						if(onWildCard)
						{
							if(RecursiveMatchName(fileName, wildcards, posFileName-1, posWildcards, true, caseSensitive))
							{
								return true;
							}
						}
					}
				}
					break;
			}
			
			// All paths in tree have been explored, this wildcard/test
			// combination did not match
			return false;
		}
	}
}
