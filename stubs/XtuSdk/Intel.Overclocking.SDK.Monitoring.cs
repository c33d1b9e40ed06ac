// Stand-in for the Intel XTU SDK (Intel.Overclocking.SDK.Monitoring) and the service and hardware behind it:
// frequencies come from the tuning stand-in's ratios, temperature and utilisation from this machine's CPU load.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK.Monitoring
{
    /// <summary>
    /// A monitor with its last reading and the lowest and highest readings since monitoring started.
    /// </summary>
    public class ClientMonitor
    {
        private readonly Func<decimal, decimal> read;

        internal ClientMonitor(uint id, string name, string units, Func<decimal, decimal> read)
        {
            Id = id;
            Name = name;
            Units = units;
            this.read = read;
        }

        public uint Id { get; }
        public string Name { get; }
        public string Units { get; }
        public decimal Value { get; private set; }
        public decimal Minimum { get; private set; }
        public decimal Maximum { get; private set; }

        internal void Read(decimal cpuLoad)
        {
            Value = read(cpuLoad);
            Minimum = Math.Min(Minimum, Value);
            Maximum = Math.Max(Maximum, Value);
        }

        internal void ResetRange()
        {
            Minimum = Maximum = Value;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public interface IMonitoringLibrary
    {
        void Initialize();
        List<ClientMonitor> GetAvailableMonitors();
        decimal GetValue(uint id);
        void Start();
        void Stop();
    }

    public class MonitoringLibrary : IMonitoringLibrary
    {
        internal const uint PackageTemperature = 1;
        internal const uint MaxCoreFrequency = 8;

        /// <summary>
        /// The shortest time between two readings of the CPU load; shorter ones are not reliable.
        /// </summary>
        private const int LoadInterval = 250;

        private readonly List<ClientMonitor> monitors = new List<ClientMonitor>();
        private PerformanceCounter processorTime;
        private Stopwatch sinceLoadRead;
        private decimal cpuLoad;
        private bool started;

        public static MonitoringLibrary Instance { get; } = new MonitoringLibrary();

        /// <summary>
        /// Sets up the monitors and takes their first reading; readings change only between Start and Stop.
        /// </summary>
        public void Initialize()
        {
            lock (monitors)
            {
                if (monitors.Count > 0)
                {
                    return;
                }
                TuningControlLibrary tuning = TuningControlLibrary.Instance;
                tuning.Initialize();
                Func<uint, decimal> ratio = id => tuning.Find(id).ActiveValue;
                monitors.Add(new ClientMonitor(PackageTemperature, "Package Temperature", "°C", load => 30 + load * 0.6m));
                monitors.Add(new ClientMonitor(2, "CPU Utilization", "%", load => load));
                monitors.Add(new ClientMonitor(6, "Processor Graphics Frequency", "MHz",
                    load => ratio(TuningControlLibrary.GraphicsRatio) * 50));
                monitors.Add(new ClientMonitor(MaxCoreFrequency, "Max Core Frequency", "MHz",
                    load => ratio(TuningControlLibrary.OneActiveCoreRatio) * ratio(TuningControlLibrary.ReferenceClock)));
                processorTime = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                processorTime.NextValue();
                sinceLoadRead = Stopwatch.StartNew();
                Thread.Sleep(LoadInterval);
                Sample();
                monitors.ForEach(monitor => monitor.ResetRange());
            }
        }

        public List<ClientMonitor> GetAvailableMonitors()
        {
            return monitors;
        }

        public decimal GetValue(uint id)
        {
            lock (monitors)
            {
                if (started)
                {
                    Sample();
                }
                return monitors.First(monitor => monitor.Id == id).Value;
            }
        }

        public void Start()
        {
            lock (monitors)
            {
                started = true;
                Sample();
                monitors.ForEach(monitor => monitor.ResetRange());
            }
        }

        public void Stop()
        {
            lock (monitors)
            {
                started = false;
            }
        }

        private void Sample()
        {
            if (sinceLoadRead.ElapsedMilliseconds >= LoadInterval)
            {
                cpuLoad = Math.Round((decimal)processorTime.NextValue(), 1);
                sinceLoadRead.Restart();
            }
            monitors.ForEach(monitor => monitor.Read(cpuLoad));
        }
    }
}
