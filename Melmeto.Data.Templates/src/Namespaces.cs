// Namespaces the component files import; those that hold no type here are declared empty so the
// imports resolve.
namespace Melmeto.Data.Templates.Renderer.Interfaces
{
    /// <summary>Marks a component the designer's palette offers (insertable into a part).</summary>
    public interface IInsertableComponent : IInsertableObject
    {
    }
}

namespace Melmeto.Data.Templates.Components.Base.Interfaces
{
}

namespace Melmeto.Data.Templates.PartDesign
{
}

namespace Melmeto.Data.Templates.ComponentDesign
{
}

namespace Melmeto.Data.Templates.Serializion
{
}

namespace Melmeto.Data.Templates.Properties
{
}
