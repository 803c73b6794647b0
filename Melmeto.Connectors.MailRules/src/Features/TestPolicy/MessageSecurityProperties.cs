/*
 * Holds two boolean message-security flags, signing and content encryption, as named entries in
 * the property table kept by the base class, each defined with a default of false. Callers that
 * change both flags bracket the writes with BeginUpdate and EndUpdate, which pause notifications
 * and then raise one input-updated event. CopyTo uses this pairing on its target, so the copied
 * values arrive as a single update.
 */
using System;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
	[Serializable]
	public class MessageSecurityProperties : FeatureInputParameterBase, IMessageSecurityProperties
	{
		private bool m_Updating;

		/// <summary>
		/// These keys are shared by DefineProperties and the property accessors; a key must be
		/// defined before the accessors can read or write it.
		/// </summary>
		public static class PropertyNames
		{
			public static readonly string EncryptMessageContents = "MessageSecurityProperties.EncryptMessageContents";
			public static readonly string DigitalSignature = "MessageSecurityProperties.DigitalSignature";
		}

		#region Constructor

		public MessageSecurityProperties()
		{
		}

		#endregion

		#region FeatureInputParameterBase overrides

		protected override void DefineProperties()
		{
			base.DefineProperty(PropertyNames.EncryptMessageContents, typeof(bool), false);
			base.DefineProperty(PropertyNames.DigitalSignature, typeof(bool), false);
		}

		protected override void ResetImpl()
		{
			EncryptMessageContents = false;
			DigitalSignature = false;

			base.ResetImpl();
		}

		#endregion

		#region IMessageSecurityProperties Members

		public bool EncryptMessageContents
		{
			get { return (bool)Properties[PropertyNames.EncryptMessageContents].Value; }
			set { Properties[PropertyNames.EncryptMessageContents].Value = value; }
		}

		public bool DigitalSignature
		{
			get { return (bool)Properties[PropertyNames.DigitalSignature].Value; }
			set { Properties[PropertyNames.DigitalSignature].Value = value; }
		}

		#endregion

		#region PPEObject overrides

		/// <summary>
		/// Set to <b>false</b> to not overwrite serialized data.
		/// </summary>
		public override bool Modified
		{
			// Writes are discarded, so the object reads as unmodified even right after a flag
			// changes.
			get { return false; }
			set { }
		}
		#endregion

		#region Creation

		public static MessageSecurityProperties Create()
		{
			return new MessageSecurityProperties();
		}

		#endregion

		public void CopyTo(IMessageSecurityProperties securityProperties)
		{
			if (securityProperties == null)
			{
				throw new ArgumentNullException("securityProperties");
			}

			// If the target is already mid-update, BeginUpdate throws here before either flag is
			// copied; once it succeeds, the finally ends the update even if a setter throws.
			securityProperties.BeginUpdate();

			try
			{
				securityProperties.DigitalSignature = this.DigitalSignature;
				securityProperties.EncryptMessageContents = this.EncryptMessageContents;
			}
			finally
			{
				securityProperties.EndUpdate();
			}
		}

		#region IMessageSecurityProperties Members

		/// <summary>
		/// Starts update of <see cref="IMessageSecurityProperties"/> parameters.
		/// </summary>
		/// <remarks>
		/// Use this when setting multiple parameters at once. Always use this
		/// with <see cref="EndUpdate"/> in a <c>finally</c> block to guarantee
		/// the update is always finished.
		/// </remarks>
		public void BeginUpdate()
		{
			// Updates cannot nest: a second BeginUpdate before EndUpdate throws instead of
			// counting depth.
			if (m_Updating)
			{
				throw new InvalidOperationException("Update in progress");
			}

			m_Updating = true;
			Paused = true;
		}

		/// <summary>
		/// Ends update of <see cref="IMessageSecurityProperties"/> parameters.
		/// </summary>
		public void EndUpdate()
		{
			if (!m_Updating)
			{
				throw new InvalidOperationException("No update in progress");
			}

			// m_Updating is cleared only after OnInputUpdated returns, so a BeginUpdate from an
			// event handler still throws.
			Paused = false;
			OnInputUpdated(EventArgs.Empty);
			m_Updating = false;
		}

		#endregion
	}
}
