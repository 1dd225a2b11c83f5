namespace MELMETIX.AX7.Core.Services
{
    /// <summary>
    /// One getData reply: Data is the raw result (null when there is nothing more to read), and
    /// IsFullyLoaded says no further request is needed.
    /// </summary>
    public class Ax7DataServiceResponse
    {
        public Ax7DataServiceResponse(string data, bool isFullyLoaded)
        {
            Data = data;
            IsFullyLoaded = isFullyLoaded;
        }

        public string Data { get; }

        public bool IsFullyLoaded { get; set; }
    }
}
