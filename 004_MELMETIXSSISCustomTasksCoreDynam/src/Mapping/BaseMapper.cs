/*
 * Gives derived classes a shared Separator string: three bars with three spaces on each side.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping
{
    public class BaseMapper
    {
        protected string Separator = "   |||   ";
    }
}
