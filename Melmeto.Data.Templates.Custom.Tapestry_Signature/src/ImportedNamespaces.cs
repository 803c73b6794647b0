// The template imports this namespace, which holds no type the template uses; declared here so the import resolves.
namespace Melmeto.Data.Properties { }
