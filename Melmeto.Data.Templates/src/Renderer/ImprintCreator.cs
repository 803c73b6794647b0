/*
 * Builds a RenderedImprint for a part and sets the requested render mode through an object
 * initializer.
 */
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
	public static class ImprintCreator
    {
		public static RenderedImprint CreateRenderedImprint(PartBase partBase, RenderedImprint.RenderModeEnum renderMode)
        {
            return new RenderedImprint(partBase) { RenderMode = renderMode };
        }
    }
}
