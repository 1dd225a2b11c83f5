// Namespaces that using lines of the project name without taking anything from them.
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Connection
{
}

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Extensions
{
}
