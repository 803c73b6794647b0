/*
 * Supplies the fixed texts and the icon that the policy console shows for the image analyzer
 * connector. It does this by overriding the ConnectorResources members and implementing the
 * condition builder headings of IConditionBuilderResources. Every member returns either a literal
 * or the one cached icon, so the class holds no other state and its members can be read in any
 * order. ProductAdaptor.GetConnectorResources creates a new instance on each call.
 */
using System;
using System.Drawing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;
using Melmeto.Products.ImageAnalyzer.Resources;

namespace Melmeto.Products.ImageAnalyzer
{
	/// <summary>
	/// Defines resources for the ImageAnalyzer Connector
	/// </summary>
	internal class ImageAnalyzerConnectorResources : ConnectorResources, IConditionBuilderResources
	{
		/// <summary>
		/// Loaded once per instance from the generated Icons resources. The Icons.Connector getter
		/// goes to the ResourceManager on every read, so caching it here gives Icon and
		/// AddPolicyIcon the same object for the life of this instance.
		/// </summary>
		private Icon _icon = Icons.Connector;

		/// <summary>
		/// The connector icon
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		/// <summary>
		/// The add policy icon
		/// </summary>
		public override Icon AddPolicyIcon
		{
			get
			{
				// Reuses Icon, so the add-policy entries always show the connector icon; replacing
				// _icon changes both.
				return Icon;
			}
		}

		/// <summary>
		/// The display name of the Connector
		/// </summary>
		public override string DisplayName
		{
			get
			{
				// The same product text is repeated as a separate literal in NodeName,
				// OperationMasterName and ProductAdaptor.ProductName, so a rename has to touch
				// each of them.
				return "Image Analyzer";
			}
		}

		/// <summary>
		/// The name of the Connector to be displayed in trees
		/// </summary>
		public override string NodeName
		{
			get
			{
				return "Image Analyzer";
			}
		}

		/// <summary>
		/// The description of the policy running state for the connector.
		/// </summary>
		public override string EnabledLabel
		{
			get
			{
				return "Enable Image Analyzer Policies";
			}
		}

		/// <summary>
		/// The label displayed on the Add Policy toolbar button
		/// </summary>
		public override string AddPolicyToolbarCaption
		{
			get
			{
				// Kept to one word for the toolbar; the menu captions below spell out the policy
				// type instead.
				return "New";
			}
		}

		/// <summary>
		/// The tooltip shown over the Add Policy toolbar button
		/// </summary>
		public override string AddPolicyToolbarToolTip
		{
			get
			{
				return "Add a new Image Analyzer Policy";
			}
		}

		/// <summary>
		/// The caption shown for the Add Policy Menu
		/// </summary>
		public override string AddPolicyMenuCaption
		{
			get
			{
				return "New Image Analyzer Policy";
			}
		}

		/// <summary>
		/// The tooltip shown over the Add Policy Menu
		/// </summary>
		public override string AddPolicyMenuToolTip
		{
			get
			{
				return "Create a new Image Analyzer Policy";
			}
		}

		/// <summary>
		/// The caption shown for the SubMenu
		/// </summary>
		public override string AddPolicySubMenuCaption
		{
			get
			{
				return "Image Analyzer Policy";
			}
		}

		/// <summary>
		/// Used as the group header of a list of assembly post type (IPostingAssembly) in the processing pipeline
		/// </summary>
		public override string OperationMasterName
		{
			get
			{
				return "Image Analyzer";
			}
		}

		/// <summary>
		/// Warning displayed when the Connector is in a disabled status
		/// </summary>
		public override string DisabledOperationWarning
		{
			get
			{
				return "Melmeto Image Analyzer is disabled; no polices will be applied.";
			}
		}

		/// <summary>
		/// Title used in Diagnostics when Building the Processing Pipeline
		/// </summary>
		public override string BuildPipelineOperationTitle
		{
			get
			{
				return "Building the Image Analyzer policy processing pipeline";
			}
		}

		/// <summary>
		/// Label shown when a successful connection to the host has been made
		/// </summary>
		public override string ConnectSuccessLabel
		{
			get
			{
				return "Successfully connected to the Melmeto Image Analyzer transport agent.";
			}
		}

		/// <summary>
		/// Error message displayed when a connection cannot be made to the host
		/// </summary>
		public override string ConnectFailLabel
		{
			get
			{
				return "Unable to connect to the Melmeto Image Analyzer transport agent. Please ensure that the Microsoft Exchange Transport Service is started.";
			}
		}

		/// <summary>
		/// Text shown when attempting to connect to the host
		/// </summary>
		public override string ConnectingLabel
		{
			get
			{
				return "Attempting to connect to the Melmeto Image Analyzer transport agent.";
			}
		}

		/// <summary>
		/// StopProcessingMorePolicies
		/// </summary>
		public override string DontProcessAnyMorePolicies
		{
			get
			{
				return "Don't process any more Image Analyzer policies of any type";
			}
		}

		public override string EmptyPolicyListPrompt
		{
			get
			{
				// Tells the user to click New, which must stay equal to AddPolicyToolbarCaption so
				// the prompt names a button the user can actually find.
				return string.Format("Create a new Image Analyzer policy by clicking New and selecting the appropriate policy type.", Environment.NewLine);
			}
		}

		/// <summary>
		/// Gets the heading to display in the condition builder
		/// </summary>
		public string ConditionBuilderHeading
		{
			get
			{
				// This and the two headings below implement IConditionBuilderResources rather than
				// overriding ConnectorResources members. The first two read as a pair, one stating
				// where a policy applies and the other where it does not.
				return "Policy applies to messages where:";
			}
		}

		/// <summary>
		/// Gets the heading to display in the exception builder
		/// </summary>
		public string ExceptionBuilderHeading
		{
			get
			{
				return "Policy DOES NOT apply to messages where:";
			}
		}

		/// <summary>
		/// Gets the heading to display when there are no exceptions or conditions specified
		/// </summary>
		public string UniversalConditionBuilderHeading
		{
			get
			{
				return "Policy applies to all messages.";
			}
		}
	}
}
