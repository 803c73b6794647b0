/*
 * Models an SMTP address whose type is always SMTP, splitting the address at its first '@' into
 * local and domain parts. Instances are built from strings, from another address, or from one
 * pipe-separated line of a stream. The stream form reads the display name then the address,
 * matching the first two fields that MailAddress.WriteTo writes. An empty display name falls back
 * to the address through the base constructor.
 */
#region Using Directives

using System.IO;
using System.Xml.Serialization;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents an SMTP mail address.
  /// </summary>
  public class SmtpMailAddress : MailAddress
  {
    /// <summary>
    /// Gets the domain part from the email address.
    /// </summary>
    [XmlIgnore]
    public string DomainPart
    {
      get
      {
        // IndexOf finds the first '@', so for "a@b@c" the domain part is "b@c".
        int index = this.Address.IndexOf('@');

        if (index == -1)
        {
          return this.Address;
        }

        return this.Address.Substring(index + 1);
      }
    }

    /// <summary>
    /// Gets the local part of the email address.
    /// </summary>
    [XmlIgnore]
    public string LocalPart
    {
      get
      {
        int index = this.Address.IndexOf('@');

        if (index == -1)
        {
          // With no '@', both LocalPart and DomainPart return the whole address; "postmaster"
          // gives "postmaster" for each.
          return this.Address;
        }

        return this.Address.Substring(0, index);
      }
    }

    internal SmtpMailAddress()
    {
    
    }

    public SmtpMailAddress(string smtpAddress) : base(MailSystemType.SMTP, smtpAddress)
  	{
    }

    public SmtpMailAddress(string smtpAddress, string displayName)
      : base(MailSystemType.SMTP, smtpAddress, displayName)
  	{
    }

    internal SmtpMailAddress(SmtpMailAddress other) : base(other)
    {
    }

    public static SmtpMailAddress Create(MailAddress mailAddress)
    {
      // Only the address and display name are copied, so the result is SMTP-typed whatever the
      // source's type was.
      return new SmtpMailAddress(mailAddress.Address, mailAddress.DisplayName);
    }

    public static SmtpMailAddress Create(string address)
    {
      return new SmtpMailAddress(address);
    }

    public static SmtpMailAddress Create(string address, string displayName)
    {
      return new SmtpMailAddress(address, displayName);
    }

    #region ICloneable Members

    /// <summary>
    /// Creates an exact copy of this instance.
    /// </summary>
    /// <returns>An exact copy of this instance.</returns>
    public override object Clone()
    {
      return new SmtpMailAddress(this);
    }

    #endregion ICloneable Members

    #region Static Methods
    public static MailAddress Create(Stream stream)
    {
      StreamReader reader = new StreamReader(stream);
      string line = reader.ReadLine();
      string[] parts = line.Split('|');
      string displayName = string.Empty;
      string emailAddress = string.Empty;

      // Fields after the second, such as the type description, are ignored; a line without '|'
      // becomes the display name with an empty address.
      for (int i = 0; i < parts.Length; i++)
      {
        switch (i)
        {
          case 0:
            displayName = parts[i];
            break;

          case 1:
            emailAddress = parts[i];
            break;
        }
      }
      
      return Create(emailAddress, displayName);
    }
    #endregion Static Methods
  }
}
