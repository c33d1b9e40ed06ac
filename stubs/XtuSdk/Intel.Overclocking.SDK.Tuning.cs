// Stand-in for the Intel XTU SDK (Intel.Overclocking.SDK.Tuning) and the service and hardware behind it:
// a small set of tuning controls held for this process; no hardware is tuned.
using System.Collections.Generic;
using System.Linq;
using IntelOverclockingSDK.Common;

namespace Intel.Overclocking.SDK.Tuning
{
    public enum ClientResult
    {
        Success,
        Failure
    }

    /// <summary>
    /// A tuning control with its active value and the values it supports, lowest first.
    /// </summary>
    public class ClientTuningControl
    {
        internal ClientTuningControl(uint id, string name, string units, decimal activeValue, IEnumerable<decimal> supportedValues)
        {
            Id = id;
            Name = name;
            Units = units;
            ActiveValue = activeValue;
            SupportedValues = supportedValues.ToList();
        }

        public uint Id { get; }
        public string Name { get; }
        public string Units { get; }
        public decimal ActiveValue { get; internal set; }
        public List<decimal> SupportedValues { get; }

        public string GetMinPossibleValue()
        {
            return SupportedValues.First().ToString();
        }

        public string GetMaxPossibleValue()
        {
            return SupportedValues.Last().ToString();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public interface ITuningControlLibrary
    {
        void Initialize();
        List<ClientTuningControl> GetAvailableControls();
        ClientResult SetValue(uint id, decimal value, bool test);
        ClientResult ApplyProposedChanges();
        bool IsIntelSpeedOptimizerSupported();
        Constants.SPEED_OPTIMIZER_RESULT GetSpeedOptimizerState();
        Constants.SPEED_OPTIMIZER_RESULT SetSpeedOptimizerState(bool enable);
    }

    public class TuningControlLibrary : ITuningControlLibrary
    {
        internal const uint OneActiveCoreRatio = 29;
        internal const uint TwoActiveCoresRatio = 30;
        internal const uint ReferenceClock = 48;
        internal const uint GraphicsRatio = 59;
        private static readonly uint[] CoreRatios = { OneActiveCoreRatio, TwoActiveCoresRatio };

        private readonly List<ClientTuningControl> controls = new List<ClientTuningControl>();
        private Dictionary<uint, decimal> proposedValues = new Dictionary<uint, decimal>();

        /// <summary>
        /// The values that the speed optimizer changed, as they were before; null while it is off.
        /// </summary>
        private Dictionary<uint, decimal> valuesBeforeSpeedOptimizer;

        public static TuningControlLibrary Instance { get; } = new TuningControlLibrary();

        public void Initialize()
        {
            if (controls.Count > 0)
            {
                return;
            }
            // The four controls, their starting values and their supported ranges are fixed in
            // this stub; the real XTU library lists whatever controls the processor and its
            // service report.
            controls.Add(new ClientTuningControl(OneActiveCoreRatio, "1 Active Core", "x", 42, Range(8, 60)));
            controls.Add(new ClientTuningControl(TwoActiveCoresRatio, "2 Active Cores", "x", 41, Range(8, 60)));
            controls.Add(new ClientTuningControl(ReferenceClock, "Reference Clock", "MHz", 100, Range(100, 100)));
            controls.Add(new ClientTuningControl(GraphicsRatio, "Processor Graphics Ratio Limit", "x", 22, Range(6, 40)));
        }

        public List<ClientTuningControl> GetAvailableControls()
        {
            return controls;
        }

        /// <summary>
        /// Sets a control to one of its supported values; with test set, only checks that it could.
        /// </summary>
        public ClientResult SetValue(uint id, decimal value, bool test)
        {
            ClientTuningControl control = Find(id);
            if (control == null || !control.SupportedValues.Contains(value))
            {
                return ClientResult.Failure;
            }
            if (!test)
            {
                control.ActiveValue = value;
            }
            return ClientResult.Success;
        }

        /// <summary>
        /// Applies the values that the profile library proposed, all or none.
        /// </summary>
        public ClientResult ApplyProposedChanges()
        {
            Dictionary<uint, decimal> changes = proposedValues;
            proposedValues = new Dictionary<uint, decimal>();
            if (changes.Any(change => SetValue(change.Key, change.Value, true) != ClientResult.Success))
            {
                return ClientResult.Failure;
            }
            foreach (KeyValuePair<uint, decimal> change in changes)
            {
                SetValue(change.Key, change.Value, false);
            }
            return ClientResult.Success;
        }

        public bool IsIntelSpeedOptimizerSupported()
        {
            // Always true in this stub, whatever the processor; the real XTU library reports
            // whether the machine's hardware supports the speed optimizer.
            return true;
        }

        public Constants.SPEED_OPTIMIZER_RESULT GetSpeedOptimizerState()
        {
            return valuesBeforeSpeedOptimizer == null
                ? Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_NOT_CONFIGURED
                : Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_CONFIGURED;
        }

        /// <summary>
        /// On: saves the core ratios and raises each by two steps within its supported values. Off: restores them.
        /// </summary>
        public Constants.SPEED_OPTIMIZER_RESULT SetSpeedOptimizerState(bool enable)
        {
            if (enable == (valuesBeforeSpeedOptimizer != null))
            {
                return enable
                    ? Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_CONFIGURED
                    : Constants.SPEED_OPTIMIZER_RESULT.SPEED_OPTIMIZER_ALREADY_DISABLED;
            }
            if (enable)
            {
                valuesBeforeSpeedOptimizer = CoreRatios.ToDictionary(id => id, id => Find(id).ActiveValue);
                foreach (ClientTuningControl control in CoreRatios.Select(Find))
                {
                    int raised = control.SupportedValues.IndexOf(control.ActiveValue) + 2;
                    control.ActiveValue = control.SupportedValues[System.Math.Min(raised, control.SupportedValues.Count - 1)];
                }
            }
            else
            {
                foreach (KeyValuePair<uint, decimal> saved in valuesBeforeSpeedOptimizer)
                {
                    Find(saved.Key).ActiveValue = saved.Value;
                }
                valuesBeforeSpeedOptimizer = null;
            }
            return Constants.SPEED_OPTIMIZER_RESULT.API_SUCCESS;
        }

        /// <summary>
        /// Called by the profile library: the values that <see cref="ApplyProposedChanges"/> applies next.
        /// </summary>
        internal void Propose(Dictionary<uint, decimal> values)
        {
            proposedValues = new Dictionary<uint, decimal>(values);
        }

        internal ClientTuningControl Find(uint id)
        {
            return controls.FirstOrDefault(control => control.Id == id);
        }

        private static IEnumerable<decimal> Range(int first, int last)
        {
            return Enumerable.Range(first, last - first + 1).Select(value => (decimal)value);
        }
    }
}
