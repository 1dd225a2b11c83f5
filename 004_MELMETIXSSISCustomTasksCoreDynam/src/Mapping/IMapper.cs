namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping
{
    /// <summary>
    /// Contract for converting a model to and from its text form.
    /// </summary>
    public interface IMapper<TModel>
    {
        TModel Deserialize(string value);
        string Serialize(TModel value);
    }
}
