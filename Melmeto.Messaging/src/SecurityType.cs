namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies how a message is secured.
  /// </summary>
  public enum SecurityType
  {
    /// <summary>
    /// Neither signed nor encrypted.
    /// </summary>
    None = 0,

    /// <summary>
    /// Signed.
    /// </summary>
    Sign = 1,

    /// <summary>
    /// Encrypted.
    /// </summary>
    Encrypt = 2,

    /// <summary>
    /// Signed and encrypted.
    /// </summary>
    EncryptedSign = 3,

    // The names other versions gave these types, which callers still use.
    Signed = Sign,
    ClearSigned = Sign,
    OpaqueSigned = Sign,
    DigitalSignatureOnly = Sign,
    Encrypted = Encrypt,
    EncryptMessage = Encrypt,
    SignedAndEncrypted = EncryptedSign,
    DigitalSignatureAndEncryptMessage = EncryptedSign
  }
}
