namespace XtuCLI.Model
{
    /// <summary>
    /// Callers put the item's display name in Id and its value in Data.
    /// </summary>
    public class ServiceInfoData
    {
        // these values mirror what are found in ServiceInfoItem
        public string Id { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Stays null when CreateServiceInfoData is called without an automation id.
        /// </summary>
        public string AutomationId { get; set; }

        /// <summary>
        /// Construct a single ServiceInfoData item.
        /// </summary>
        /// <param name="id">A unique string identifier for the ServiceInfoItem.</param>
        /// <param name="data">The data value/value for the ServiceInfoItem.</param>
        /// <param name="automationId">A unique string used by UIAutomation to identify the ServiceInfoData item.</param>
        /// <returns>ServiceInfo as part of ServiceInfoData</returns>
        public static ServiceInfoData CreateServiceInfoData(string id, string data, string automationId = null)
        {
            return new ServiceInfoData
            {
                Id = id,
                Data = data,
                AutomationId = automationId
            };
        }
    }
}
