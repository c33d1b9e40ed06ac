/*
 * Backs the main window with data from the XTU SDK: the constructor reads system information,
 * monitors, tuning controls and profiles once, converts system information into ServiceInfoData
 * rows, and binds seven RelayCommands to handler methods. Selecting a tuning control or monitor
 * fans out into derived properties, each raising its own PropertyChanged. Profiles follow import
 * then apply, with EnableImportButton and EnableApplyButton swapped between Visible and Hidden to
 * show which step is next. Every command handler catches and discards exceptions, so a failure
 * ends the handler at the throwing step; Start and Stop also update the
 * SampleAppCommon.IsMonitorStarted flag that MainWindow checks before a benchmark.
 */
using System;
using System.Collections.Generic;

namespace XtuCLI.ViewModel
{
    using XtuCLI.Helpers;
    using XtuCLI.Model;
    using Intel.Overclocking.SDK.Profile;
    using Intel.Overclocking.SDK.Tuning;
    using Intel.Overclocking.SDK.ServiceInfo;
    using Intel.Overclocking.SDK.Monitoring;
    using System.Windows;

    /// <summary>
    /// View model for the main window of the XTU CLI.
    /// </summary>
    public class ViewModelMain : ViewModelBase
    {
        /// <summary>
        /// Wrappers created once in the constructor and reused by the command handlers.
        /// </summary>
        private readonly MonitorInfo monitor;
        private readonly TuningInfo tuningInfo;
        private readonly ProfileInfo profileInfo;
        private string selectedTuneControlUnits;
        private ClientMonitor selectedMonitor;
        private string selectedMonitorValue;
        private string selectedUnit;
        /// <summary>
        /// Assigned at field initialization, so the constructor can initialize it before any other
        /// step.
        /// </summary>
        private IServiceInfoLibrary serviceInfoLibrary = Intel.Overclocking.SDK.ServiceInfo.ServiceInfoLibrary.Instance;
        private ClientTuningControl selectedTuneControl;
        private decimal selectedTuneControlValue;
        private uint selectedTuneControlId;
        private string selectedTuneControlMin;
        private string selectedTuneControlMax;
        private uint selectedMonitorControlId;
        private decimal selectedMonitorControlMin;
        private decimal selectedMonitorControlMax;
        private XtuTuningProfile selectedprofile;
        private Visibility enableApplyButton;
        private string importProfileFilePath;
        private Visibility enableImportButton;
        private List<XtuTuningProfile> profileList;

        /// <summary>
        /// Creates a view model for the main window of the XTU CLI.
        /// </summary>
        public ViewModelMain()
        {
            serviceInfoLibrary.Initialize();
            // Kept raw in NewServiceInfo and also mapped below into display rows.
            NewServiceInfo = serviceInfoLibrary.ServiceInfo.GetAvailableSystemInfo();

            ServiceInfo = new List<ServiceInfoData>();
            // Maps Name to Id and Value to Data; an item with Id 7 gets AutomationId
            // "SystemInfo:7".
            NewServiceInfo.ForEach(item => ServiceInfo.Add(new ServiceInfoData()
            {
                Id = item.Name,
                Data = item.Value,
                AutomationId = "SystemInfo:" + item.Id
            }));


            // A second MonitorInfo alongside MainWindow's; both wrappers call
            // MonitoringLibrary.Instance.
            monitor = new MonitorInfo();
            MonitorControls = monitor.GetAvailableMonitors();

            tuningInfo = new TuningInfo();
            TuningControls = tuningInfo.GetAvailableControls();

            profileInfo = new ProfileInfo();
            ProfileList = profileInfo.GetAvailableProfiles();
            // Starting state: import available, apply hidden until an import completes.
            EnableApplyButton = Visibility.Hidden;
            EnableImportButton = Visibility.Visible;
            // Each command is bound to the handler with the matching name.
            UpdateCommand = new RelayCommand(Update);
            TuneCommand = new RelayCommand(Tune);
            ImportCommand = new RelayCommand(Import);
            ApplyCommand = new RelayCommand(Apply);
            ExportCommand = new RelayCommand(Export);
            StopCommand = new RelayCommand(Stop);
            StartCommand = new RelayCommand(Start);
        }

        /// <summary>
        /// Gets the available service info items.
        /// </summary>
        public List<ServiceInfoData> ServiceInfo { get; set; }
        /// <summary>
        /// Unconverted items behind ServiceInfo, filled in the constructor.
        /// </summary>
        public List<ClientSystemInfoItem> NewServiceInfo { get; set; }

        /// <summary>
        /// Gets the available monitors.
        /// </summary>
        public List<ClientMonitor> MonitorControls { get; set; }

        /// <summary>
        /// Gets the available tuning controls.
        /// </summary>
        public List<ClientTuningControl> TuningControls { get; set; }

        /// <summary>
        /// Update command for monitor.
        /// </summary>
        public RelayCommand UpdateCommand { get; set; }

        /// <summary>
        /// Tune command for tuning control.
        /// </summary>
        public RelayCommand TuneCommand { get; set; }

        /// <summary>
        /// Import the profile file into the application.
        /// </summary>
        public RelayCommand ImportCommand { get; set; }

        /// <summary>
        /// Apply any changes that are proposed as a result of modifications to the profile.
        /// </summary>
        public RelayCommand ApplyCommand { get; set; }
        /// <summary>
        /// Export profile to user defined location.
        /// </summary>
        public RelayCommand ExportCommand { get; set; }

        public RelayCommand StopCommand { get; set; }
        public RelayCommand StartCommand { get; set; }

        /// <summary>
        /// Copies value, id, range and units out of the chosen control; each derived setter
        /// notifies before SelectedTuneControl itself does.
        /// </summary>
        public ClientTuningControl SelectedTuneControl
        {
            get => selectedTuneControl;
            set
            {
                selectedTuneControl = value;
                SelectedTuneControlValue = value.ActiveValue;
                SelectedTuneControlId = value.Id;
                // The min and max pass through the string setters below, which parse and round
                // them.
                SelectedTuneControlMin = value.GetMinPossibleValue();
                SelectedTuneControlMax = value.GetMaxPossibleValue();
                SelectedTuneControlUnits = value.Units;
                RaisePropertyChanged("SelectedTuneControl");
            }
        }

        public decimal SelectedTuneControlValue
        {
            get => selectedTuneControlValue;
            set
            {
                selectedTuneControlValue = value;
                RaisePropertyChanged("SelectedTuneControlValue");
            }
        }

        public uint SelectedTuneControlId
        {
            get => selectedTuneControlId;
            set
            {
                selectedTuneControlId = value;
                RaisePropertyChanged("SelectedTuneControlId");
            }
        }

        /// <summary>
        /// Parses, rounds to three decimals and drops trailing zeros, e.g. "1.23456" gives "1.235"
        /// and "4.5000" gives "4.5"; text that fails to parse keeps the old value and raises no
        /// notification.
        /// </summary>
        public string SelectedTuneControlMin
        {
            get => selectedTuneControlMin;
            set
            {
                try
                {
                    decimal minValue = Convert.ToDecimal(value);
                    selectedTuneControlMin = (Math.Round(minValue, 3)).ToString("#0.####");
                    RaisePropertyChanged("SelectedTuneControlMin");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same formatting as the minimum, but a parse error here propagates to the caller.
        /// </summary>
        public string SelectedTuneControlMax
        {
            get => selectedTuneControlMax;
            set
            {
                decimal maxValue = Convert.ToDecimal(value);
                selectedTuneControlMax = (Math.Round(maxValue, 3)).ToString("#0.####");
                RaisePropertyChanged("SelectedTuneControlMax");
            }
        }

        public string SelectedTuneControlUnits
        {
            get => selectedTuneControlUnits;
            set
            {
                selectedTuneControlUnits = value;
                RaisePropertyChanged("SelectedTuneControlUnits");
            }
        }
        /// <summary>
        /// Stores the selection first; a null selection leaves the derived monitor properties
        /// unchanged, and an exception from a derived setter is swallowed after the field is
        /// already set.
        /// </summary>
        public ClientMonitor SelectedMonitor
        {
            get => selectedMonitor;
            set
            {
                try
                {
                    selectedMonitor = value;

                    if (value != null)
                    {
                        SelectedUnit = value.Units;
                        // Combines the snapshot value and units, e.g. 3600 with "MHz" gives "3600
                        // MHz"; Update refreshes it later.
                        SelectedMonitorValue = $"{value.Value} {SelectedUnit}";
                        SelectedMonitorControlId = value.Id;
                        SelectedMonitorControlMin = value.Minimum;
                        SelectedMonitorControlMax = value.Maximum;
                    }
                    RaisePropertyChanged("SelectedMonitor");
                }
                catch (Exception)
                {
                }
            }
        }
        public string SelectedMonitorValue
        {
            get => selectedMonitorValue;
            set
            {
                selectedMonitorValue = value;
                RaisePropertyChanged("SelectedMonitorValue");
            }
        }

        public uint SelectedMonitorControlId
        {
            get => selectedMonitorControlId;
            set
            {
                selectedMonitorControlId = value;
                RaisePropertyChanged("SelectedMonitorControlId");
            }
        }

        public decimal SelectedMonitorControlMin
        {
            get => selectedMonitorControlMin;
            set
            {
                // Math.Round on a decimal rounds half to even, so 2.0005 becomes 2.000 and 2.0015
                // becomes 2.002.
                selectedMonitorControlMin = Math.Round(value, 3);
                RaisePropertyChanged("SelectedMonitorControlMin");
            }
        }

        public decimal SelectedMonitorControlMax
        {
            get => selectedMonitorControlMax;
            set
            {
                selectedMonitorControlMax = Math.Round(value, 3);
                RaisePropertyChanged("SelectedMonitorControlMax");
            }
        }

        public string SelectedUnit
        {
            get => selectedUnit;
            set
            {
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
            }
        }
        public List<XtuTuningProfile> ProfileList
        {
            get => profileList;
            set
            {
                profileList = value;
                RaisePropertyChanged("ProfileList");
            }
        }

        /// <summary>
        /// Path used by both Import and Apply; Apply takes only its file name.
        /// </summary>
        public string ImportProfileFilePath
        {
            get => importProfileFilePath;
            set
            {
                importProfileFilePath = value;
                RaisePropertyChanged("ImportProfileFilePath");
            }
        }

        /// <summary>
        /// Plain auto property with no change notification.
        /// </summary>
        public string ExportProfileFilePath { get; set; }

        /// <summary>
        /// Import shows this and hides import; Apply or a successful Export swaps them back.
        /// </summary>
        public Visibility EnableApplyButton
        {
            get => enableApplyButton;
            set
            {
                enableApplyButton = value;
                RaisePropertyChanged("EnableApplyButton");
            }
        }

        public Visibility EnableImportButton
        {
            get => enableImportButton;
            set
            {
                enableImportButton = value;
                RaisePropertyChanged("EnableImportButton");
            }
        }

        public XtuTuningProfile SelectedProfile
        {
            get => selectedprofile;
            set
            {
                selectedprofile = value;
                RaisePropertyChanged("SelectedProfile");
            }
        }

        /// <summary>
        /// Reads a fresh value for SelectedMonitor.Id and formats it to at most two decimals, e.g.
        /// "52.347" with "MHz" gives "52.35 MHz"; the parameter is ignored, and with no monitor
        /// selected the exception is swallowed and the value stays.
        /// </summary>
        public void Update(object id)
        {
            try
            {
                SelectedMonitorValue = $"{Convert.ToDecimal(monitor.GetMonitorValue(SelectedMonitor.Id)).ToString("#0.##")} {SelectedUnit}";
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The flag is cleared only after the library stops without throwing; MainWindow then
        /// refuses to start benchmarks.
        /// </summary>
        public void Stop(object id)
        {
            try
            {
                monitor.Stop();
                SampleAppCommon.IsMonitorStarted = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors Stop: the flag is set only if the library start returns normally.
        /// </summary>
        public void Start(object id)
        {
            try
            {
                monitor.Start();
                SampleAppCommon.IsMonitorStarted = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing without a path; only ImportState.Completed swaps the buttons and reloads
        /// ProfileList, and any other state leaves everything as it was.
        /// </summary>
        public void Import(object id)
        {
            try
            {
                if (ImportProfileFilePath != null)
                {
                    var import = profileInfo.AddProfile(ImportProfileFilePath);
                    if (import == ImportState.Completed)
                    {
                        EnableApplyButton = Visibility.Visible;
                        EnableImportButton = Visibility.Hidden;
                        ProfileList = profileInfo.GetAvailableProfiles();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Apply(object id)
        {
            try
            {
                // The && means changes are applied only after the library accepts the proposal;
                // the profile is named by the imported file's name, e.g. oc.xtu.
                if (profileInfo.ProposeProfile(System.IO.Path.GetFileName(ImportProfileFilePath)) && 
                    tuningInfo.ApplyProposedChanges())
                {
                    EnableApplyButton = Visibility.Hidden;
                    EnableImportButton = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        }

        public void Export(object id)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
                saveFile.DefaultExt = ".xtu";
                // Stays null unless the dialog returns true with a file name.
                string ProfilePath = null;

                // Process save file dialog box results
                if (saveFile.ShowDialog() == true)
                {
                    if (saveFile.FileName != null)
                    {
                        ProfilePath = System.IO.Path.GetFullPath(saveFile.FileName);
                    }
                }

                // Exports the profile chosen in SelectedProfile; with none selected the property
                // access throws and the catch ends the handler.
                if (profileInfo.ExportProfile(SelectedProfile.ProfileName, ProfilePath))
                {
                    EnableApplyButton = Visibility.Hidden;
                    EnableImportButton = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        }

        public void Tune(object value)
        {
            try
            {
                // Applies the value directly since test is false; e.g. "1.5" converts to 1.5.
                if (!tuningInfo.Tune(SelectedTuneControl.Id, Convert.ToDecimal(value), false))
                {
                    // On rejection the displayed value is reset to the control's current active
                    // value, looked up again by the id stored when the control was selected.
                    SelectedTuneControlValue = tuningInfo.GetClientTuningControl(selectedTuneControlId).ActiveValue;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
