using System.Collections.Generic;
using Intel.Overclocking.SDK.Monitoring;

namespace XtuCLI.Model
{
    /// <summary>
    /// A class that interfaces to the XTU monitor library.
    /// </summary>
    public class MonitorInfo
    {
        /// <summary>
        /// Holds an instance of the monitor library.
        /// </summary>
        private readonly IMonitoringLibrary monitors;

        /// <summary>
        /// Initialize an instance of the monitor information class.
        /// </summary>
        public MonitorInfo()
        {
            // Every MonitorInfo wraps the library's shared instance, and Initialize runs again on
            // each construction.
            monitors = MonitoringLibrary.Instance;
            monitors.Initialize();
        }

        /// <summary>
        /// Gets all available monitors.
        /// </summary>
        /// <returns>A list of available monitors.</returns>
        public List<ClientMonitor> GetAvailableMonitors()
        {
            if (monitors != null)
            {
                return monitors.GetAvailableMonitors();
            }
            return null;
        }

        /// <summary>
        /// Gets the monitor value for the specified monitor Id.
        /// </summary>
        /// <returns>A string with monitor value</returns>
        public string GetMonitorValue(uint id)
        {
            // The value is turned into a string using the current culture. Callers parse it back
            // with Convert.ToDecimal.
            return monitors.GetValue(id).ToString();
        }

        /// <summary>
        /// Start and Stop pass any library exception through to the caller.
        /// </summary>
        public void Start()
        {
            monitors.Start();
        }

        public void Stop()
        {
            monitors.Stop();
        }
    }
}
