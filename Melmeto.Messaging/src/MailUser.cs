#region Using Directives

using System;
using System.Collections.Specialized;
using System.IO;
using Melmeto.DirectoryServices;
using Melmeto.Common;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents a user of the mail system.
  /// </summary>
  public class MailUser : IEquatable<MailUser>, ICloneable, ICategorizable<string>
  {
    /// <summary>
    /// Gets or sets the key the categorizer filed this user under (empty until classified).
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// Gets or sets the categorizer serial.
    /// </summary>
    public long CategorizerSerial { get; set; }

    /// <summary>
    /// Gets the directory entry.
    /// </summary>
    public LocalDirectoryEntry DirectoryEntry { get; set; }

    /// <summary>
    /// Gets the mail address.
    /// </summary>
    public MailAddress MailAddress { get; private set; }

    /// <summary>
    /// Gets or sets the type of the mailbox.
    /// </summary>
    public MailboxLocation MailboxLocation { get; set; }

    /// <summary>
    /// Resolves the mail user with using the specified required properties.
    /// </summary>
    /// <param name="requiredProperties">The required properties.</param>
    public void Resolve(StringCollection requiredProperties)
    {
      if (MailAddress != null)
      {
        // The directory lookup key is the type's description text plus the address. Nothing is
        // resolved when there is no address.
        DirectoryEntry = LocalDirectoryEntry.Create(EnumDescriptionAttribute.GetDescription(MailAddress.Type), MailAddress.Address, requiredProperties);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MailUser" /> class.
    /// </summary>
    /// <param name="mailAddress">The mail address.</param>
    protected internal MailUser(MailAddress mailAddress)
    {
      this.DirectoryEntry = null;
      this.MailAddress = mailAddress;
      // New users start with no directory entry and an unknown mailbox location until Resolve or
      // the caller sets them.
      this.MailboxLocation = MailboxLocation.DontKnow;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MailUser" /> class.
    /// </summary>
    /// <param name="other">The other.</param>
    internal MailUser(MailUser other)
      : this(other.MailAddress)
    {
    }

    /// <summary>
    /// Creates the specified mail address.
    /// </summary>
    /// <param name="mailAddress">The mail address.</param>
    /// <returns>A mail user.</returns>
    /// <summary>
    /// Returns the user, or null when it is null, has a blank or empty address, or is a
    /// postmaster address (local part "postmaster"), so callers can fall back to another address.
    /// </summary>
    public static MailUser NullIfBlankEmptyOrPostmaster(MailUser user)
    {
      if (user == null || user.MailAddress == null || string.IsNullOrEmpty(user.MailAddress.Address) || user.MailAddress.Address.Trim().Length == 0)
      {
        return null;
      }

      string address = user.MailAddress.Address.Trim();
      int at = address.IndexOf('@');
      string localPart = at < 0 ? address : address.Substring(0, at);

      return string.Equals(localPart, "postmaster", StringComparison.OrdinalIgnoreCase) ? null : user;
    }

    public static MailUser Create(MailAddress mailAddress)
    {
      return new MailUser(mailAddress);
    }

    /// <summary>
    /// Creates a mail user filed under the given categorizer key.
    /// </summary>
    public static MailUser Create(MailAddress mailAddress, string key)
    {
      MailUser user = new MailUser(mailAddress);
      user.Key = key;
      return user;
    }

    /// <summary>
    /// Creates the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns>A mail user.</returns>
    public static MailUser Create(Stream stream)
    {
      StreamReader reader = new StreamReader(stream);

      // get the current position in the stream
      long currentPosition = stream.Position;

      // have we reached the end of the stream?
      if (reader.EndOfStream)
      {
        // Returns null at end of stream, so callers can loop until null.
        return null;
      }

      string line = reader.ReadLine();

      if (string.IsNullOrEmpty(line))
      {
        // An empty line also ends reading, even if more records follow.
        return null;
      }

      stream.Position = Math.Min(currentPosition + reader.CurrentEncoding.GetByteCount(line) + reader.CurrentEncoding.GetByteCount(Environment.NewLine), stream.Length);

      string[] parts = line.Split('|');
      string displayName = string.Empty;
      string emailAddress = string.Empty;
      MailSystemType type = MailSystemType.SMTP;
      bool requiredFieldPresent = false;

      for (int i = 0; i < parts.Length; i++)
      {
        switch (i)
        {
          case 0:
            displayName = parts[i];
            // Only the first field is required; missing address or type fields keep their empty or
            // SMTP defaults.
            requiredFieldPresent = true;
            break;

          case 1:
            emailAddress = parts[i];
            break;

          case 2:
            // The type text is parsed as an enum name and is case-sensitive. An unknown name
            // throws ArgumentException.
            type = (MailSystemType)Enum.Parse(type.GetType(), parts[i]);
            break;
        }
      }

      if (requiredFieldPresent == false)
      {
        return null;
      }

      MailAddress mailAddress;
      // Only SMTP addresses can be rebuilt; every other type throws.
      switch (type)
      {
        case MailSystemType.X400:
          throw new NotImplementedException();

        case MailSystemType.SMTP:
          mailAddress = SmtpMailAddress.Create(emailAddress, displayName);
          break;
        default:
          throw new NotImplementedException();
      }

      return Create(mailAddress);
    }

    /// <summary>
    /// Writes this mail user to the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public virtual void WriteTo(Stream stream)
    {
      // Throws NullReferenceException when the user has no address.
      this.MailAddress.WriteTo(stream);
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as MailUser);
    }

    public override int GetHashCode()
    {
      if (this.DirectoryEntry != null)
      {
        return this.DirectoryEntry.GetHashCode();
      }

      if (this.MailAddress != null)
      {
        return this.MailAddress.GetHashCode();
      }

      return 0;
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public object Clone()
    {
      // The clone shares the same MailAddress instance and does not copy DirectoryEntry or
      // MailboxLocation.
      return new MailUser(this);
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
    public override string ToString()
    {
      if (this.MailAddress != null)
      {
        return this.MailAddress.ToString();
      }

      return string.Empty;
    }

    /// <summary>
    /// "D" gives the display name (the address when there is none); any other format the address.
    /// </summary>
    public string ToString(string format)
    {
      if (format == "D" && this.MailAddress != null && !string.IsNullOrEmpty(this.MailAddress.DisplayName))
      {
        return this.MailAddress.DisplayName;
      }

      return ToString();
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>
    /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
    /// </returns>
    public bool Equals(MailUser other)
    {
      if (other == null)
      {
        return false;
      }
      
      // Once resolved, identity is decided by the directory entry alone and the address is not
      // compared.
      if (this.DirectoryEntry != null)
      {
        return this.DirectoryEntry.Equals(other.DirectoryEntry);
      }
      
      if (this.MailAddress != null)
      {
        return this.MailAddress.Equals(other.MailAddress);
      }
      
      // Two users without addresses or entries are equal.
      return other.MailAddress == null;
    }
  }
}
