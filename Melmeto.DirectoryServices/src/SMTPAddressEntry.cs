using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Melmeto.DirectoryServices
{
	/// <summary>
	/// This represents an SMTP (e-mail) address.
	/// </summary>
	public class SmtpAddressEntry : LocalDirectoryEntry
	{
		private const string validEmail = @"\A(?<Username>[a-zA-Z0-9._!#$%&'*+/=?^`{|}~\-]+)@(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})\z";

		private const string validDomain = @"(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})\b";

		#region public members

		/// <summary>
		/// Use a regular expression to validate for email addresses. 
		/// </summary>
		public static readonly Regex EmailValidator =
			new Regex(
				@"\A(?<Username>[a-zA-Z0-9._!#$%&'*+/=?^`{|}~\-]+)@(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})\z"
				,
				RegexOptions.Singleline |
				RegexOptions.Compiled);

		/// <summary>
		/// Use a regular expression to validate for domain names. 
		/// </summary>
		public static readonly Regex DomainValidator =
			new Regex(
				@"(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})\b",
				RegexOptions.Singleline |
				RegexOptions.Compiled );

		/// <summary>
		/// Use a regular expression to validate for domain names including wild cards
		/// </summary>
		public static readonly Regex DomainWildCardValidator =
			new Regex(
				@"(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})\b",
				RegexOptions.Singleline |
				RegexOptions.Compiled);

		/// <summary>
		/// Returns the STMP object type.
		/// </summary>
		public override ObjectType ObjectType
		{
			get { return ObjectType.Smtp; }
		}

		/// <summary>
		/// Returns a new SmtpAddressEntry if address passes validation.
		/// </summary>
		/// <param name="address"></param>
		/// <returns></returns>
		public static SmtpAddressEntry Create(string address)
		{
			// IsValidAddress trims before matching, but the untrimmed string is what gets stored,
			// so leading or trailing spaces pass validation and end up in Mail.
			if (!IsValidAddress(address))
				throw new ArgumentException("Address is null or invalid", "address");

			return new SmtpAddressEntry(address);
		}

		/// <summary>
		/// Create a new set. Will return an empty collection if addresses are null or empty.
		/// </summary>
		/// <param name="addresses">An SMTP address.</param>
		/// <param name="requiredProperties">Required Properties.</param>
		/// <returns>A <see cref="LocalDirectoryEntrySet"/> containing the address.</returns>
		public static LocalDirectoryEntrySet CreateSet(string addresses, StringCollection requiredProperties)
		{
			// Defaults to throwing on the first invalid address, so one bad entry in the list
			// discards the whole set.
			return CreateSet(addresses, requiredProperties, true);
		}

		/// <summary>
		/// Create a new set. Will return an empty collection if addresses are null or empty.
		/// </summary>
		/// <param name="requiredProperties"></param>
		/// <param name="addresses">An SMTP address.</param>
		/// <param name="throwOnInvalid">Throw if an invalid address is encountered.</param>
		/// <returns></returns>
		public static LocalDirectoryEntrySet CreateSet( string addresses, StringCollection requiredProperties, bool throwOnInvalid )
		{
			LocalDirectoryEntrySet set = new LocalDirectoryEntrySet( );

			if ( !string.IsNullOrEmpty( addresses ) )
			{
				foreach ( string addr in addresses.Split( ';' ) )
				{
					string address = addr.Trim();
					if ( string.IsNullOrEmpty( address ) )
						continue; // invalid blank address.

					if ( IsValidAddress( address ) )
					{
						// If the inherited lookup returns null, a bare entry carrying only the
						// address is used instead, so every valid address still adds exactly one
						// item.
						LocalDirectoryEntry newdn = Create( "SMTP", address, requiredProperties );
						if ( newdn == null )
							newdn = new SmtpAddressEntry( address );
						set.Add( newdn );
					}
					else if ( throwOnInvalid )
						throw new ArgumentException( string.Format( "Invalid mail address '{0}' encountered", address ), "address" );
				}
			}

			return set;
		}

		/// <summary>
		/// Determines if the SMTP address is valid
		/// </summary>
		/// <param name="address">An SMTP address.</param>
		/// <returns>True if the address is valid; otherwise false.</returns>
		public static bool IsValidAddress(string address)
		{	
			// Null, empty and all-whitespace input all return false without reaching the regex.
			string trimmed = String.IsNullOrEmpty(address) ? string.Empty : address.Trim();

			return !String.IsNullOrEmpty(trimmed) && EmailValidator.IsMatch(trimmed);
		}

		/// <summary>
		/// Determines if the domain is valid. 
		/// </summary>
		/// <param name="domain">A domain name.</param>
		/// <returns>True if the domain is valid; otherwise false.</returns>
		public static bool IsValidDomain(string domain)
		{
			string trimmed = String.IsNullOrEmpty(domain) ? string.Empty : domain.Trim();
			return !String.IsNullOrEmpty(trimmed) && DomainValidator.IsMatch(trimmed);
		}

		public static bool IsValidDomainWithWildcards(string domain)
		{
			string trimmed = String.IsNullOrEmpty(domain) ? string.Empty : domain.Trim();
			return !String.IsNullOrEmpty(trimmed) && DomainWildCardValidator.IsMatch(trimmed);
		}
		#endregion

		#region private methods
		/// <summary>
		/// Mail has to be added before InitProperties runs, because that method copies Mail into
		/// CN, DisplayName and Name.
		/// </summary>
		private SmtpAddressEntry(string emailAddress) : this()
		{
			PropertyValues.Add(DirectoryAttributes.Mail, emailAddress);
			InitProperties( );
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public SmtpAddressEntry( )
		{
			// Every construction gets a fresh random GUID, so two entries for the same address
			// never share an ObjectGuid.
			ObjectGuid = Guid.NewGuid();
		}

		protected override void PopulateRequiredProperties(StringCollection requiredProperties)
		{
			base.PopulateRequiredProperties(requiredProperties);
			// Mail is always requested, because the name properties are derived from it.
			requiredProperties.Add(DirectoryAttributes.Mail);
		}

		protected override void ReloadFromAD()
		{
			// Reloading does not query the directory. It only rebuilds CN, DisplayName and Name
			// from the current Mail value.
			InitProperties();
		}

		private void InitProperties()
		{
			PropertyValues.Add(DirectoryAttributes.CN, Mail);
			PropertyValues.Add(DirectoryAttributes.DisplayName, Mail);
			PropertyValues.Add(DirectoryAttributes.Name, Mail);	
		}
		#endregion
	}
}
