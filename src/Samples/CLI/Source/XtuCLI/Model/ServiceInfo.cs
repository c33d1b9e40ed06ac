using System.Collections.Generic;
using Intel.Overclocking.SDK.ServiceInfo;
using IronCity.Common;

namespace XtuCLI.Model
{
    /// <summary>
    /// A class that interfaces to the XTU service information library.
    /// </summary>
    public class ServiceInfo
    {
        /// <summary>
        /// Holds an instance of the service information library.
        /// </summary>
        private readonly IServiceInfoLibrary service;
       

        /// <summary>
        /// Initialize an instance of the service information class.
        /// </summary>
        public ServiceInfo()
        {
            // Uses the shared service information library instance, which is initialized on every
            // construction.
            service = ServiceInfoLibrary.Instance;
            service.Initialize();
        }

        /// <summary>
        /// Gets the system information items..
        /// </summary>
        /// <returns>A list with system information items .</returns>
        public List<ClientSystemInfoItem> GetServiceInformationList()
        {
            XtuLog.Info("Getting tuning profiles.");
            List<ClientSystemInfoItem> serviceinfolist = service.ServiceInfo.GetAvailableSystemInfo();

            if (service != null)
            {
                return serviceinfolist;
            }
            return null;
        }

        /// <summary>
        /// Gets the system information items as name and value pairs.
        /// </summary>
        /// <returns>A list with a name and value pair for each system information item.</returns>
        public List<ServiceInfoData> GetServiceInfoList()
        {
            // Each item's Name goes into Id and its Value into Data. AutomationId is "SystemInfo:"
            // plus the item's Id, so Id 7 gives "SystemInfo:7".
            return GetServiceInformationList().ConvertAll(
                item => ServiceInfoData.CreateServiceInfoData(item.Name, item.Value, "SystemInfo:" + item.Id));
        }
    }
}
