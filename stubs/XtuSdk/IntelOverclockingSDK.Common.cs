// Stand-in for the Intel XTU SDK (IntelOverclockingSDK.Common) and the service and hardware behind it.
namespace IntelOverclockingSDK.Common
{
    public static class Constants
    {
        /// <summary>
        /// Results of the Intel Speed Optimizer calls of the tuning library.
        /// </summary>
        public enum SPEED_OPTIMIZER_RESULT
        {
            API_SUCCESS,
            SPEED_OPTIMIZER_CONFIGURED,
            SPEED_OPTIMIZER_NOT_CONFIGURED,
            SPEED_OPTIMIZER_ALREADY_DISABLED
        }
    }
}
