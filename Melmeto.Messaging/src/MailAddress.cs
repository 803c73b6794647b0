#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using Melmeto.Common;
using Melmeto.Common.Collections;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents a messaging mail address.
  /// </summary>
  public abstract class MailAddress : ICloneable, IEquatable<MailAddress>, IEqualityComparer<MailAddress>
  {
    #region Properties

    /// <summary>
    /// Gets the type of the mail address.
    /// </summary>
    public MailSystemType Type { get; private set; }

    #endregion Properties

    #region Constructors

    internal MailAddress()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MailAddress" /> class.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="address">The address.</param>
    internal MailAddress(MailSystemType type, string address)
    {
      this.Type = type;
      this.Address = address;
      // Display name defaults to the address itself, so it is never null when the address is not
      // null.
      this.DisplayName = address;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MailAddress" /> class.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="address">The address.</param>
    /// <param name="displayName">The display name.</param>
    internal MailAddress(MailSystemType type, string address, string displayName)
      : this(type, address)
    {
      // A null or empty display name falls back to the address. This keeps DisplayName meaningful
      // when it is written out.
      this.DisplayName = string.IsNullOrEmpty(displayName) ? address : displayName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MailAddress" /> class.
    /// </summary>
    /// <param name="other">The other.</param>
    internal MailAddress(MailAddress other)
      : this(other.Type, other.Address, other.DisplayName)
    {
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Creates an exact copy of this instance.
    /// </summary>
    /// <returns>An exact copy of this instance.</returns>
    public abstract object Clone();

    #endregion Methods

    #region IEqualityComparer<MailAddress> Members

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    /// <param name="x">The first object to compare.</param>
    /// <param name="y">The second object to compare.</param>
    /// <returns>
    /// true if the specified objects are equal; otherwise, false.
    /// </returns>
    public bool Equals(MailAddress x, MailAddress y)
    {
      // Delegates to the instance Equals, so two addresses match on Address and Type only and
      // DisplayName is ignored.
      if (x != null)
      {
        return x.Equals(y);
      }

      // Two nulls compare equal; null against non-null does not.
      return y == null;
    }

    #endregion IEqualityComparer<MailAddress> Members
    /// <summary>
    /// Returns a hash code for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Object" /> for which a hash code is to be returned.</param>
    /// <returns>
    /// A hash code for the specified object.
    /// </returns>
    public int GetHashCode(MailAddress obj)
    {
      if (obj != null)
      {
        return obj.GetHashCode();
      }

      // Null hashes to zero so the comparer never throws on a null key.
      return 0;
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>
    /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
    /// </returns>
    public bool Equals(MailAddress other)
    {
      if (other == null)
      {
        return false;
      }

      return this.Address.Equals(other.Address) == true && this.Type.Equals(other.Type) == true;
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as MailAddress);
    }

    public override int GetHashCode()
    {
      return (this.Address + this.Type.ToString()).GetHashCode();
    }

    /// <summary>
    /// Gets the address.
    /// </summary>
    /// <value>The address.</value>
    public string Address { get; private set; }

    /// <summary>
    /// Gets the display name.
    /// </summary>
    /// <value>The display name.</value>
    public string DisplayName { get; private set; }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
    public override string ToString()
    {
      return this.Address;
    }

    /// <summary>
    /// Writes this mail user to the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public virtual void WriteTo(Stream stream)
    {
      StreamWriter writer = new StreamWriter(stream);
      // Line format is "display|address|type description", read back by MailUser.Create(Stream). A
      // '|' inside the display name shifts the fields on reading.
      writer.WriteLine(string.Format("{0}|{1}|{2}", DisplayName, Address, EnumDescriptionAttribute.GetDescription(this.Type)));
      // The writer is flushed but not disposed, so the caller's stream stays open.
      writer.Flush();
    }
  }
}
