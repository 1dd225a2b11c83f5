/*
 * Converts a model of type TModel to and from its string form.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping
{
    public interface IMapper<TModel>
    {
        TModel Deserialize(string value);

        string Serialize(TModel value);
    }
}
