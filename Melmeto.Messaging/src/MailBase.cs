/*
 * Shared base for serializable mail objects, typed by the derived class so that Clone and
 * CreateImpl return that class directly. Derived classes supply an empty MailUserList through
 * CreateUserList, and the base tags it with an AddressType and uses it to copy lists. Deep copies,
 * writing to a stream and reading back all go through BinaryFormatter, so every object reachable
 * from an instance must be serializable.
 */
#region Using Directives

using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Base of the serializable mail objects: creates their user lists, clones them and writes or
  /// reads them with the binary formatter.
  /// </summary>
  /// <typeparam name="T">The derived type.</typeparam>
  [Serializable]
  public abstract class MailBase<T> : ICloneable where T : MailBase<T>
  {
    #region Constructors

    protected MailBase()
    {
    }

    #endregion Constructors

    #region Methods

    protected abstract MailUserList CreateUserList();

    public abstract T Clone();

    protected MailUserList CreateUserList(AddressType type)
    {
      MailUserList list = this.CreateUserList();
      list.AddressType = type;
      return list;
    }

    /// <summary>
    /// A null list stays null in the copy rather than becoming empty, and the copy takes the type
    /// passed in, not the original list's type.
    /// </summary>
    protected MailUserList Clone(MailUserList list, AddressType type)
    {
      if (list == null)
      {
        return null;
      }

      MailUserList clone = this.CreateUserList(type);
      clone.AddRange(list);
      return clone;
    }

    /// <summary>
    /// Makes a deep copy by serializing the object to a memory stream and reading it back; the Seek
    /// is needed because Serialize leaves the position at the end.
    /// </summary>
    protected static TClone CloneSerializable<TClone>(TClone original)
    {
      if (original == null)
      {
        return default(TClone);
      }

      IFormatter formatter = new BinaryFormatter();
      using (MemoryStream memoryStream = new MemoryStream())
      {
        formatter.Serialize(memoryStream, original);
        memoryStream.Seek(0, SeekOrigin.Begin);
        return (TClone)formatter.Deserialize(memoryStream);
      }
    }

    protected static T CreateImpl(Stream stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }

      // The cast throws InvalidCastException when the stream holds an object of another type.
      return (T)new BinaryFormatter().Deserialize(stream);
    }

    public void WriteTo(Stream stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }

      new BinaryFormatter().Serialize(stream, this);
    }

    #endregion Methods

    #region ICloneable Members

    /// <summary>
    /// Implemented explicitly so that the public Clone can return T while ICloneable callers still
    /// get an object.
    /// </summary>
    object ICloneable.Clone()
    {
      return this.Clone();
    }

    #endregion ICloneable Members
  }
}
