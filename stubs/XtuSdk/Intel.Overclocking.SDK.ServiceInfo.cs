// Stand-in for the Intel XTU SDK (Intel.Overclocking.SDK.ServiceInfo) and the service behind it:
// the system information is read from this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Intel.Overclocking.SDK.ServiceInfo
{
    public class ClientSystemInfoItem
    {
        internal ClientSystemInfoItem(uint id, string name, string value)
        {
            Id = id;
            Name = name;
            Value = value;
        }

        public uint Id { get; }
        public string Name { get; }
        public string Value { get; }
    }

    public interface IServiceInfoLibrary
    {
        void Initialize();
        ServiceInfoLibrary ServiceInfo { get; }
    }

    public class ServiceInfoLibrary : IServiceInfoLibrary
    {
        public static ServiceInfoLibrary Instance { get; } = new ServiceInfoLibrary();

        public ServiceInfoLibrary ServiceInfo => this;

        public void Initialize()
        {
        }

        public List<ClientSystemInfoItem> GetAvailableSystemInfo()
        {
            var items = new List<ClientSystemInfoItem>
            {
                new ClientSystemInfoItem(1, "Processor", Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER")
                    ?? ProcValue("/proc/cpuinfo", "model name") ?? RuntimeInformation.ProcessArchitecture + " processor"),
                new ClientSystemInfoItem(2, "Logical Processors", Environment.ProcessorCount.ToString()),
                new ClientSystemInfoItem(3, "Operating System", RuntimeInformation.OSDescription),
                new ClientSystemInfoItem(4, "Machine Name", Environment.MachineName)
            };
            string memory = ProcValue("/proc/meminfo", "MemTotal");
            if (memory != null)
            {
                items.Add(new ClientSystemInfoItem(5, "Physical Memory", memory));
            }
            return items;
        }

        /// <summary>
        /// The value of the first "key: value" line of a /proc file, or null where there is none.
        /// </summary>
        private static string ProcValue(string file, string key)
        {
            string line = File.Exists(file) ? File.ReadLines(file).FirstOrDefault(l => l.StartsWith(key)) : null;
            return line?.Substring(line.IndexOf(':') + 1).Trim();
        }
    }
}
