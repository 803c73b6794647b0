using System;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.UI.DotNetBar.AdvTree;
using Melmeto.IO;

namespace Melmeto.Diagnostics
{
	#region Diagnostics::OperationDetailView class

	/// <summary>
	/// Displays operation details in a tree.
	/// </summary>
	public class OperationDetailView : AdvTree
	{
		//Init vars
		private Operation _operation = null;
		private bool _dontShowTimes = false;

		private System.ComponentModel.IContainer components = null;
		private Melmeto.Common.UI.IconLibrary iconLibrary1;

		#region OperationDetailView()

		/// <summary>
		/// Initializes a new instance of the OperationDetailView class.
		/// </summary>
		public OperationDetailView()
		{
			InitializeComponent();
			Initialize();
		}

		public OperationDetailView(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			Initialize();
		}

		/// <summary>
		/// Satisfies the basic requirements of a constructor. This method is called internally by the
		/// constructor for this class.
		/// </summary>
		private void Initialize()
		{
			InitIcons(null);
		}

		private void InitIcons(OperationMaster master)
		{
			iconLibrary1.Icons.Clear();
			iconLibrary1.Icons.Add(OperationDetail.DetailType.Information, Resources.Icons.Information);
			iconLibrary1.Icons.Add(OperationDetail.DetailType.Warning, Resources.Icons.Warning);
			iconLibrary1.Icons.Add(OperationDetail.DetailType.Error, Resources.Icons.Error);

			if (master != null)
			{
				try
				{
					foreach (string key in master.CustomIcons.Keys)
						iconLibrary1.Icons.Add(key,
						master.CustomIcons[key].Resource as System.Drawing.Icon);
				}
				catch (Exception)
				{
				}
			}
			this.ImageList = iconLibrary1.SmallImageList;
		}

		#endregion

		#region Public Properties

		public bool ShowTimes
		{
			get { return !_dontShowTimes; }
			set { _dontShowTimes = !value; }
		}
		
		/// <summary>
		/// Gets or sets the Diagnostics.Operation object associated with this 
		/// tree. The supplied object must derive from the Melmeto.Diagnostics.Operation class.
		/// </summary>
		public Operation Operation
		{
			get
			{
				return _operation;
			}

			set
			{
				_operation = value;
				Nodes.Clear();

				if (this.Operation != null)
				{
					AddDetailItem(Nodes, this.Operation.Detail).Expand();
				}
			}
		}

		public OperationMaster Master
		{
			set
			{
				InitIcons(value);
			}
		}

		#endregion

		#region Methods

		#region AddDetailItem ()

		/// <summary>		
		/// Adds an item to the tree.
		/// </summary>
		/// <remarks>
		/// This is recursive, so it should call itself to add detail items for child nodes.
		/// </remarks>	
		/// <param name="parent">
		/// The tree collection to add the operation detail to.
		/// </param>
		/// <param name="detail">
		/// The Diagnostics.OperationDetail object to parse and add to the tree.
		/// </param>
		private Node AddDetailItem(NodeCollection parent, OperationDetail detail)
		{
			Node item = new Node();
			item.Cells[0].MarkupEnabled = false;

			if (ShowTimes)
			{
				item.Text = detail.TimeStamp.ToString("HH:mm:ss.fff");
				Cell cell = new Cell();
				cell.MarkupEnabled = false;
				cell.Text = detail.Message;
				item.Cells.Add(cell);
			}
			else
				item.Text = detail.Message;

			if (!string.IsNullOrEmpty(detail.CustomType))
				item.ImageIndex = iconLibrary1.Icons.IndexOf(detail.CustomType);
			else
				item.ImageIndex = (int)detail.Type;

			item.Tag = detail;
			item.Visible = true;
			parent.Add(item);
			
			if (detail.Details != null)
			{
				foreach (OperationDetail childDetail in detail.Details)
					AddDetailItem(item.Nodes, childDetail);
			}
			
			return item;
		}

		#endregion

		#endregion

		#region InitializeLifetimeService()

		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.SingletonPattern(this);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.iconLibrary1 = new Melmeto.Common.UI.IconLibrary(this.components);
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
	#endregion
}
