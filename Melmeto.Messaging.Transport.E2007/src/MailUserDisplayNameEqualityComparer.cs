using System;
using System.Collections.Generic;
using Melmeto.Common;
using Melmeto.Common.Extensions;

namespace Melmeto.Messaging.Transport.E2007
{
	/// <summary>
	/// Stricter than plain equality: users must be equal and also have display names that match
	/// under the invariant culture.
	/// </summary>
	internal sealed class MailUserDisplayNameEqualityComparer : IEqualityComparer<MailUser>
	{
		#region Fields

		private static readonly IEqualityComparer<MailUser> DefaultInstance = new MailUserDisplayNameEqualityComparer();

		#endregion

		#region Construction & Destruction

		private MailUserDisplayNameEqualityComparer()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the default instance of the <see cref="MailUserDisplayNameEqualityComparer"/> class.
		/// </summary>
		public static IEqualityComparer<MailUser> Default => DefaultInstance;

		#endregion

		#region Methods

		/// <summary>
		/// Returns a value indicating whether the two specified <see cref="MailUser"/> instances are equal.
		/// </summary>
		/// <param name="x">The first instance to compare.</param>
		/// <param name="y">The second instance to compare.</param>
		/// <returns>
		/// <c>true</c> if the two instances are equal; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(MailUser x, MailUser y)
		{
			// Two nulls are equal; a null and a non-null are not.
			if (x == null || y == null)
				return x == y;

			return x == y && StringComparer.InvariantCulture.Equals(
				x.MailAddress.DisplayName, y.MailAddress.DisplayName
			);
		}

		/// <summary>
		/// Returns the hash code for the specified instance of <see cref="MailUser"/>.
		/// </summary>
		/// <param name="obj">The instance the hash code is calculated for.</param>
		/// <returns>
		/// The hash code for the specified instance.
		/// </returns>
		public int GetHashCode(MailUser obj)
		{
			// Gives 0 for null, consistent with Equals treating two nulls as equal.
			if (obj == null)
				return 0;

			return HashCodeFactory.Create(obj,
				StringComparer.InvariantCulture.GetHashCode(obj.MailAddress.DisplayName)
			);
		}

		#endregion
	}
}
