// Namespaces that using lines of the project name without taking anything from them. A namespace
// is only seen from another assembly through a type in it, hence one internal marker in each.
namespace MELMETIX.ADONET.Core.Data.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace MELMETIX.ADONET.Core.Manager
{
    internal static class NamespaceMarker
    {
    }
}

namespace MELMETIX.ADONET.Core.Models.Reader
{
    internal static class NamespaceMarker
    {
    }
}

namespace MELMETIX.ADONET.Core.Models.SqlParser.Expressions
{
    internal static class NamespaceMarker
    {
    }
}
