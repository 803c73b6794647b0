using System;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
	/// <summary>
	/// Factory for creating a <see cref="RemoteDeploymentPayloadHandler"/>.
	/// </summary>
	public class RemoteDeploymentPayloadHandlerFactory : IPayloadHandlerFactory
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteDeploymentPayloadHandlerFactory"/> class.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public RemoteDeploymentPayloadHandlerFactory(MelmetoDeclaration declaration)
		{
			// Checked here so a missing declaration fails at construction, not when a handler is
			// created.
			if (declaration == null)
			{
				throw new ArgumentNullException("declaration");
			}
			this.m_Declaration = declaration;
		}

		private readonly MelmetoDeclaration m_Declaration;

		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns>An <see cref="IPayloadHandler"/> reference.</returns>
		public IPayloadHandler Create()
		{
			// Each call returns a new handler sharing the same declaration.
			return new RemoteDeploymentPayloadHandler(this.m_Declaration);
		}
	}
}
