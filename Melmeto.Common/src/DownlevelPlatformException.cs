using System;
using System.Runtime.Serialization;
using Melmeto.Common.Annotations;

namespace Melmeto.Common
{
	/// <summary>
	/// The exception that is thrown when the required platform is not found.
	/// </summary>
	[Serializable]
	[PublicAPI]
	public class DownlevelPlatformException : Exception
	{
		/// <summary>
		/// Creates a downlevel platform exception.
		/// </summary>
		/// <param name="isDotNetUpgradeNeeded">A value indicating whether or not an upgrade to .NET is needed to satisfy platform requirements</param>
		/// <param name="isPowershellUpgradeNeeded">A value indicating whether or not an upgrade to Powershell is needed to satisfy platform requirements</param>
		[PublicAPI]
		public DownlevelPlatformException( bool isDotNetUpgradeNeeded, bool isPowershellUpgradeNeeded )
		{
			// Both flags are stored in properties so a handler can tell which upgrade, or both, is
			// needed without parsing the message.
			IsDotNetUpgradeNeeded = isDotNetUpgradeNeeded;
			IsPowershellUpgradeNeeded = isPowershellUpgradeNeeded;
		}

		/// <summary>
		/// Creates a downlevel platform exception.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// <paramref name="info" /> parameter is null.
		/// </exception>
		/// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult" /> is zero (0).</exception>
		[PublicAPI]
		protected DownlevelPlatformException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			// The base constructor already rejects a null info, so this check only guards the
			// reads below.
			if ( info == null )
			{
				return;
			}

			// The keys must match the ones written in GetObjectData, or GetBoolean throws a
			// SerializationException when the exception crosses an AppDomain or remoting boundary.
			IsDotNetUpgradeNeeded = info.GetBoolean( SerializationKeys.IsDotNetUpgradeNeeded );
			IsPowershellUpgradeNeeded = info.GetBoolean( SerializationKeys.IsPowershellUpgradeNeeded );
		}

		/// <summary>
		/// Gets a value indicating whether or not an upgrade to .NET is needed to satisfy platform requirements
		/// </summary>
		[PublicAPI]
		public bool IsDotNetUpgradeNeeded { get; private set; }

		/// <summary>
		/// Gets a value indicating whether or not an upgrade to Powershell is needed to satisfy platform requirements
		/// </summary>
		[PublicAPI]
		public bool IsPowershellUpgradeNeeded { get; private set; }

		/// <summary>
		/// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with information about the exception.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// <paramref name="info" /> is a null reference (Nothing in Visual Basic). </exception>
		/// <PermissionSet>
		/// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true" />
		/// 	<IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter" />
		/// </PermissionSet>
		[PublicAPI]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// The base call must run first so the message, stack trace and inner exception are
			// serialized along with the two flags.
			base.GetObjectData( info, context );

			info.AddValue( SerializationKeys.IsDotNetUpgradeNeeded, IsDotNetUpgradeNeeded );
			info.AddValue( SerializationKeys.IsPowershellUpgradeNeeded, IsPowershellUpgradeNeeded );
		}

		/// <summary>
		/// Creates and returns a string representation of the current exception.
		/// </summary>
		/// <returns>
		/// A string representation of the current exception.
		/// </returns>
		[PublicAPI]
		public override string ToString()
		{
			// Returns only the two flags, for example "{ IsDotNetUpgradeNeeded = True,
			// IsPowershellUpgradeNeeded = False }", so the message and stack trace are left out of
			// this string.
			return new
			{
				IsDotNetUpgradeNeeded,
				IsPowershellUpgradeNeeded
			}.ToString();
		}

		/// <summary>
		/// The writer and the reader share these constants, so renaming a property does not
		/// silently break data already serialized.
		/// </summary>
		private static class SerializationKeys
		{
			internal const string IsDotNetUpgradeNeeded = "IsDotNetUpgradeNeeded";
			internal const string IsPowershellUpgradeNeeded = "IsPowershellUpgradeNeeded";
		}
	}
}
