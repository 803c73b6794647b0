using System;
using System.Collections.Generic;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
	/// <summary>
	/// The test message the Test Policy feature composes: its addresses, body, headers, options and
	/// attachment paths.
	/// </summary>
	public interface IMessageProperties : Melmeto.PolicyProcessingEngine.Feature.IPPEFeatureInput
	{
		string BodyText { get; set; }
		BodyFormat BodyFormat { get; set; }
		string To { get; set; }
		string From { get; set; }
		string CC { get; set; }
		string BCC { get; set; }
		string Subject { get; set; }
		IList<MessageHeader> Headers { get; }
		Importance Importance { get; set; }
		Sensitivity Sensitivity { get; set; }
		IMessageSecurityProperties SecuritySettings { get; }
		string RepliesSentTo { get; set; }
		DateTime? SendDate { get; set; }
		IList<string> Attachments { get; }

		/// <summary>
		/// Writes the message to a file that Load reads back.
		/// </summary>
		void Save(string filePath);

		/// <summary>
		/// Copies every value into another message.
		/// </summary>
		void CopyTo(IMessageProperties message);

		/// <summary>
		/// Changes between BeginUpdate and EndUpdate are reported once, at EndUpdate.
		/// </summary>
		void BeginUpdate();
		void EndUpdate();
	}

	/// <summary>
	/// Whether the test message is signed and encrypted.
	/// </summary>
	public interface IMessageSecurityProperties
	{
		bool DigitalSignature { get; set; }
		bool EncryptMessageContents { get; set; }

		void BeginUpdate();
		void EndUpdate();
	}

	/// <summary>
	/// The configuration of the Test Policy feature: the test message put in and the result the
	/// test gives.
	/// </summary>
	public interface ITestPolicyConfiguration
	{
		IMessageProperties Input { get; }
		ITestPolicyResult Output { get; }

		/// <summary>
		/// The path of the message file last loaded or saved.
		/// </summary>
		string LastMessageInfo { get; set; }

		void SetInput(IMessageProperties message);
	}

	/// <summary>
	/// The result of a policy test.
	/// </summary>
	public interface ITestPolicyResult
	{
	}
}
