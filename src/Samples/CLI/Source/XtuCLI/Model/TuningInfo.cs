using IronCity.Common;
using Intel.Overclocking.SDK.Tuning;
using IntelOverclockingSDK.Common;
using System.Collections.Generic;
using System.Linq;

namespace XtuCLI.Model
{
    /// <summary>
    /// A class that interfaces to the XTU tuning control library.
    /// </summary>
    public class TuningInfo
    {
        /// <summary>
        /// Wraps the shared tuning library instance, which is initialized on every construction.
        /// </summary>
        private readonly ITuningControlLibrary tuningController;

        /// <summary>
        /// Initialize an instance of the tuning control information class.
        /// </summary>
        public TuningInfo()
        {
            tuningController = TuningControlLibrary.Instance;           
            tuningController.Initialize();
        }

        /// <summary>
        /// Asks the library for the list on every call, so values reflect the current state.
        /// </summary>
        public List<ClientTuningControl> GetAvailableControls()
        {
            XtuLog.Debug("Getting the runtime available controls.");
            if (tuningController != null)
            {
                return tuningController.GetAvailableControls();
            }
            return null;
        }

        /// <summary>
        /// Sets the tuning control with the specified Id to the value passed to it.
        /// </summary>
        /// <returns>true if the value was set successfully</returns>
        public bool Tune(uint Id, decimal value, bool test = false)
        {
            XtuLog.Debug($"Tuning the selected tunecontrol Id: {Id}");
            // The test flag is passed through unchanged. Any result other than Success returns
            // false and logs both the id and the value.
            if (tuningController.SetValue(Id, value, test) == ClientResult.Success)
            {
                return true;
            }

            XtuLog.Debug($"Unable to Tune the selected tune Id: {Id} and value: {value}");
            return false;
        }

        public bool ApplyProposedChanges()
        {
            // Any result other than Success returns false without logging.
            if (tuningController.ApplyProposedChanges() == ClientResult.Success)
            {
                XtuLog.Debug("Proposed Profiles changes applied.");
                return true;
            }
            return false;
        }

        public ClientTuningControl GetClientTuningControl(uint Id)
        {
            // The control list is fetched twice, once to match the id and once to return the
            // control.
            if(Id == GetAvailableControls().FirstOrDefault(x => x.Id == Id).Id)
                 return GetAvailableControls().FirstOrDefault(x => x.Id == Id);

            return null;
        }

        public bool IsIntelSpeedOptimizerSupported()
        {
            return tuningController.IsIntelSpeedOptimizerSupported();
        }

        public Constants.SPEED_OPTIMIZER_RESULT GetSpeedOptimizerState()
        {
            return tuningController.GetSpeedOptimizerState();
        }

        /// <summary>
        /// Turns Intel Speed Optimizer on (saving the current state) or off (restoring it).
        /// </summary>
        public Constants.SPEED_OPTIMIZER_RESULT SetSpeedOptimizerState(bool enable)
        {
            XtuLog.Debug($"Setting the Intel Speed Optimizer state: {enable}");
            return tuningController.SetSpeedOptimizerState(enable);
        }
    }
}
