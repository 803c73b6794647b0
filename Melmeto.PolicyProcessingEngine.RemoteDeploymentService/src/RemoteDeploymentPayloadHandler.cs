using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
	/// <summary>
	/// A service payload handler for automatic monitoring.
	/// </summary>
	public class RemoteDeploymentPayloadHandler : PayloadHandler
	{
		private MelmetoDeclaration m_Declaration;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteDeploymentPayloadHandler"/> class.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		public RemoteDeploymentPayloadHandler(MelmetoDeclaration declaration)
		{
			m_Declaration = declaration;
		}

		/// <summary>
		/// Gets a value indicating whether to overwrite existing files.
		/// </summary>
		/// <value>True if overwriting existing files, otherwise false to preserve.</value>
		protected override bool OverwriteExisting
		{
			// Files from an imported package always replace existing local files.
			get { return true; }
		}

		/// <summary>
		/// Gets the local folder associated with the Payload.
		/// </summary>
		/// <returns>Local Folder.</returns>
		protected override string GetLocalFolder()
		{
			// Payload files go under this function folder of the declaration.
			return m_Declaration.GetFunctionFolder(System.IO.Path.Combine("Template Library", "LocalFiles"));
		}
	}
}
