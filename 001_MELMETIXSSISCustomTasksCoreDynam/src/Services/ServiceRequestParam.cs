namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    /// <summary>
    /// A simple class to pair a request param with it's value
    /// </summary>
    public class ServiceRequestParam
    {
        /// <summary>
        /// Name and value are stored as given and encoded only when the request is sent.
        /// </summary>
        public ServiceRequestParam(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// create a param
        /// </summary>
        /// <param name="name">the name</param>
        /// <param name="value">the value</param>
        /// <returns></returns>
        public static ServiceRequestParam Create(string name, string value)
        {
            return new ServiceRequestParam(name, value);
        }
    }
}
