/*
 * Holds the wide separator QueryMapper puts between a query's sections.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping
{
    public class BaseMapper
    {
        protected string Separator = "   |||   ";
    }
}
