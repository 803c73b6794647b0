/*
 * Gives mail types a binary save, load and clone path. WriteTo and CreateImpl build a
 * BinaryFormatter from the same surrogate list, so data written by one can be read by the other.
 * That list is built on first use and can be extended with RegisterSurrogate. Recipient lists are
 * copied through CreateUserList so that each copy belongs to the calling instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Melmeto.Messaging;
using Melmeto.Common.Serialization;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
	#region Class

	/// <summary>
	/// T names the derived type itself, so Clone and CreateImpl return that type without a cast at
	/// the call site.
	/// </summary>
	[Serializable]
	public abstract class MailBase<T> : ICloneable where T : MailBase<T>
	{
		/// <summary>
		/// A static field in a generic class exists once for each closed type. Surrogates
		/// registered for one T are not seen by another.
		/// </summary>
		[NonSerialized]
		private static List<SurrogateInfo> s_Surrogates;

		protected abstract MailUserList CreateUserList();

		public abstract T Clone();

		#region Constructor

		protected MailBase()
		{
		}

		#endregion

		#region Properties

		private static List<SurrogateInfo> RegisteredSurrogates
		{
			// On first access the list holds three entries: MailUser, MailUserList and
			// AttachmentList.
			get { return s_Surrogates ?? (s_Surrogates = GetSurrogates()); }
		}

		#endregion

		#region Methods

		#region Private Methods

		private static List<SurrogateInfo> GetSurrogates()
		{
			List<SurrogateInfo> surrogates = new List<SurrogateInfo>();
			StreamingContext context = new StreamingContext(StreamingContextStates.All);
			surrogates.Add(new SurrogateInfo(context, typeof(MailUser), new MailUserSurrogate()));
			surrogates.Add(new SurrogateInfo(context, typeof(MailUserList), new MailUserListSurrogate()));
			surrogates.Add(new SurrogateInfo(context, typeof(AttachmentList), new AttachmentListSurrogate()));

			return surrogates;
		}

		private static IFormatter CreateFormatter(IList<SurrogateInfo> surrogates)
		{
			SurrogateSelector selector = new SurrogateSelector();

			foreach (SurrogateInfo info in surrogates)
			{
				selector.AddSurrogate(info.Type, info.Context, info.Surrogate);
			}

			// The streaming context is fixed to All, whatever context a registered entry carries.
			return new BinaryFormatter(selector, new StreamingContext(StreamingContextStates.All));
		}


		protected static T CreateImpl(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// A stream whose contents are not a T makes the cast throw InvalidCastException.
			IFormatter formatter = CreateFormatter(RegisteredSurrogates);

			// ReSharper disable RedundantCast
			return (T)formatter.Deserialize(stream);
			// ReSharper restore RedundantCast
		}


		protected MailUserList CreateUserList(AddressType type)
		{
			MailUserList list = CreateUserList();

			list.AddressType = type;

			return list;
		}
		#endregion

		#region Protected Methods

		protected MailUserList Clone(MailUserList list, AddressType type)
		{
			if (list == null)
			{
				return null;
			}

			// The new list comes from the derived factory and is tagged with the given type. It
			// then receives the source's entries.
			MailUserList clone = CreateUserList(type);

			clone.AddRange(list);

			return clone;
		}


		protected static TClone CloneSerializable<TClone>(TClone original)
		{
			if (original == null)
			{
				return default(TClone);
			}

			// No surrogates are used here, so TClone must be serializable by itself.
			IFormatter formatter = new BinaryFormatter();
			Stream memoryStream = new MemoryStream();

			formatter.Serialize(memoryStream, original);

			// The stream is rewound, or Deserialize would start reading at its end.
			memoryStream.Seek(0, SeekOrigin.Begin);

			// ReSharper disable RedundantCast
			return (TClone)formatter.Deserialize(memoryStream);
			// ReSharper restore RedundantCast
		}
		#endregion

		#region Public Methods

		public static IList<SurrogateInfo> Surrogates
		{
			// The read-only view wraps the live list, so later registrations show through it.
			get { return RegisteredSurrogates.AsReadOnly(); }
		}


		public static void RegisterSurrogate(StreamingContext context, Type serializeType, ISerializationSurrogate surrogate)
		{
			SurrogateInfo info = new SurrogateInfo(new StreamingContext(StreamingContextStates.All), serializeType, surrogate);
			// Formatters built after this call include the new surrogate.
			RegisteredSurrogates.Add(info);
		}


		public void WriteTo(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			IFormatter formatter = CreateFormatter(RegisteredSurrogates);

			formatter.Serialize(stream, this);
		}
		#endregion
		#endregion

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}

	#endregion
}
