/*
 * A PPEObject subclass that defines no properties of its own.
 */
namespace Melmeto.PolicyProcessingEngine
{
	public class PPEBlobject : PPEObject
	{

		protected override void DefineProperties()
		{
		}

	}
}
