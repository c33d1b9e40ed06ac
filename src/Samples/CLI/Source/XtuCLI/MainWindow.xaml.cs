/*
 * Drives the benchmark window: the constructor sets up logging, the singleton benchmark library
 * and monitoring, then subscribes three library events whose handlers refresh the score area. A
 * run goes from the Run click to StartBenchmarkRun, then BenchmarkRunStarted shows the spinner.
 * Then either BenchmarkfullRunCompleted writes score, frequency and temperature, or
 * BenchmarkRunFailed writes placeholders, and both end by hiding the spinner. The static
 * SampleAppCommon.IsMonitorStarted flag is set here and by the view model's Start and Stop
 * commands, and it decides whether Run may start a benchmark.
 */
using IronCity.Common;
using Intel.Benchmark.SDK.Profile;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Threading;

namespace XtuCLI
{
    using XtuCLI.Model;
    using XtuCLI.Helpers;
    using MessageBox = System.Windows.Forms.MessageBox;
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// This window's MonitorInfo wrapper; its constructor initializes the monitoring library,
        /// and StartMonitors starts it.
        /// </summary>
        private MonitorInfo monitor;

        /// <summary>
        /// Holds an instance of the benchmark library.
        /// </summary>
        private IBenchmarkLibrary benchLib; 
        /// <summary>
        /// Holds the last completed run's score, maximum P-core frequency and highest CPU
        /// temperature, written by CaptureBenchResults.
        /// </summary>
        private static XtuBenchmarkData benchmarkRunResult = default(XtuBenchmarkData);

        /// <summary>
        /// Focus bookkeeping for the benchmark control; these three statics are written only by the
        /// two focus handlers.
        /// </summary>
        private static bool controlFocus = false;
        private static bool benchmarkRunValid = false;
        private static bool benchmarkRunning = false;

        /// <summary>
        /// Initializes the main window for the XTU CLI.
        /// </summary>
        public MainWindow()
        {
            // Initialize the logger for XtuCliSample.
            Log.Initialize("XtuCLI", FileSystemCommon.XtuLogDataDirectory);

            // Must run before the named elements below are touched, since it creates them from the
            // XAML.
            InitializeComponent();

            benchLib = BenchmarkLibrary.Instance;
            benchLib.Initialize(true);

            // Idle state: Run enabled, Stop collapsed, and Compare disabled until a run has
            // produced results.
            RunBenchmark.IsEnabled = true;
            StopBenchmark.Visibility = Visibility.Collapsed;
            CompareButton.IsEnabled = false;

            ScoreGrid.Visibility = Visibility.Visible;
            SpinnerGrid.Visibility = Visibility.Hidden;

            // Each handler reaches controls only through Dispatcher.BeginInvoke, so it works
            // whichever thread the library raises it on.
            benchLib.BenchmarkfullRunCompleted += CaptureBenchResults;
            benchLib.BenchmarkRunStarted += OnBenchControlStart;
            benchLib.BenchmarkRunFailed += OnBenchmarkingRunningFail;

            // Initializing the variables for monitor
            monitor = new MonitorInfo();
            // Sets the shared IsMonitorStarted flag that RunBenchmark_Click checks.
            StartMonitors();
        }

        private void OnBenchControlStart()
        {
            UpdateSpinnerVisibility(true);
        }

        /// <summary>
        /// Toggles the two grids as a pair, so exactly one of score and spinner is visible;
        /// BeginInvoke queues the change without waiting for it.
        /// </summary>
        private void UpdateSpinnerVisibility(bool spinnerVisible)
        {
            if (spinnerVisible)
            {
                this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                {
                    ScoreGrid.Visibility = Visibility.Hidden;
                    SpinnerGrid.Visibility = Visibility.Visible;
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                {
                    ScoreGrid.Visibility = Visibility.Visible;
                    SpinnerGrid.Visibility = Visibility.Hidden;
                }));
            }
        }

        private void OnBenchmarkingRunningFail(BenchMarkStatus failure)
        {
            // Success and any unlisted status show "--" in all three fields; only SystemFailure
            // shows "Error".
            switch (failure)
            {
                case BenchMarkStatus.Success:
                    this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                    {
                        benchmarkingScore.Text = "--";
                        maximumFrequency.Text = "--";
                        highestCpuTemperature.Text = "--";
                    }
                    ));
                    break;
                case BenchMarkStatus.SystemFailure:
                    this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                    {
                        benchmarkingScore.Text = "Error";
                        maximumFrequency.Text = "Error";
                        highestCpuTemperature.Text = "Error";
                    }
                    ));
                    break;
                default:
                    this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                    {
                        benchmarkingScore.Text = "--";
                        maximumFrequency.Text = "--";
                        highestCpuTemperature.Text = "--";
                    }
                    ));
                    break;
            }
            // Queued after the text update, so the placeholders are in place when the score grid
            // reappears.
            UpdateSpinnerVisibility(false);
        }

        /// <summary>
        /// The UI lambda captures benchResultsList, while the three values are also stored
        /// synchronously on the calling thread.
        /// </summary>
        private void CaptureBenchResults(XtuBenchmarkData benchResultsList)
        {
            // This is UI binding function. Lets ui decide
            this.Dispatcher.BeginInvoke((ThreadStart)(() =>
            {
                benchmarkingScore.Text = benchResultsList.BenchmarkScore.ToString() + " Marks";
                // Rounded to two decimals before formatting, e.g. 4712.456 becomes "4712.46 MHz".
                maximumFrequency.Text = (Math.Round(benchResultsList.MaxPcoreFrequency, 2)).ToString() + " MHz";
                highestCpuTemperature.Text = (Math.Round(benchResultsList.HighestCpuTemperature, 2)).ToString() + " °C";
                RunBenchmark.IsEnabled = true;
                // Re-enables Run and Compare here, because RunBenchmark_Click disabled them when
                // the run started.
                StopBenchmark.Visibility = System.Windows.Visibility.Hidden;
                CompareButton.IsEnabled = true;
            }
            ));
            benchmarkRunResult.BenchmarkScore = benchResultsList.BenchmarkScore;
            benchmarkRunResult.MaxPcoreFrequency = benchResultsList.MaxPcoreFrequency;
            benchmarkRunResult.HighestCpuTemperature = benchResultsList.HighestCpuTemperature;
            // Queued after the result lambda, so the score grid shows the new values when it
            // becomes visible.
            UpdateSpinnerVisibility(false);
        }

        private void Exit_onClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ImportTextBlock_OnClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.AutoUpgradeEnabled = false;
            openFile.Multiselect = true;
            openFile.DefaultExt = ".xtu";
            openFile.InitialDirectory = System.IO.Path.Combine(
                     Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Intel XTU Profiles");

            // Stays None if ShowDialog throws, which sends control to the else branch and clears
            // the text.
            DialogResult result = System.Windows.Forms.DialogResult.None;
            try
            {
                result = openFile.ShowDialog();
            }
            catch (Exception)
            {
            }

            if (result == System.Windows.Forms.DialogResult.OK || (result == System.Windows.Forms.DialogResult.Yes))
            {
                // Each iteration overwrites the text, so with several files selected only the last
                // one's full path remains.
                foreach (string file in openFile.FileNames)
                {
                    ImportTextBlock.Text = System.IO.Path.GetFullPath(file);
                }
            }
            else
            {
                ImportTextBlock.Text = string.Empty;
            }
        }

        private void BenchMarkControl_OnGotFocus(object sender, RoutedEventArgs e)
        {
            controlFocus = true;
            benchmarkRunning = true;
            // benchmarkRunning is only ever set to true, so once focus has been gained this stays
            // true even after LostFocus clears controlFocus.
            benchmarkRunValid = controlFocus || benchmarkRunning;
        }

        private void BenchMarkControl_OnLostFocus(object sender, RoutedEventArgs e)
        {
            controlFocus = false;
            benchmarkRunValid = controlFocus || benchmarkRunning;
        }

        private void RunBenchmark_OnPreviewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Marks each key press as handled so it goes no further.
            e.Handled = true;
        }

        /// <summary>
        /// Start the benchmark run
        /// </summary>
        private void RunBenchmark_Click(object sender, RoutedEventArgs e)
        {
            // Refuses to start unless monitoring is running, as recorded by StartMonitors or the
            // view model's Start and Stop commands.
            if (SampleAppCommon.IsMonitorStarted)
            {
                // Switches to the running state: Run disabled, Stop shown, and Compare disabled
                // until results arrive.
                this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                {
                    RunBenchmark.IsEnabled = false;
                    StopBenchmark.Visibility = System.Windows.Visibility.Visible;
                    CompareButton.IsEnabled = false;
                }
            ));
                benchLib.StartBenchmarkRun();
            }
            else
            {
                MessageBox.Show("The benchmark process has failed and no score was generated as a result or " +
                    "Monitoring process is stopped.", "Error Message");
            }
        }

        /// <summary>
        /// Stop the benchmark run
        /// </summary>
        private void StopBenchmark_Click(object sender, RoutedEventArgs e)
        {
            // Runs on the UI thread, so controls are set directly; Compare keeps whatever state it
            // had.
            RunBenchmark.IsEnabled = true;
            StopBenchmark.Visibility = Visibility.Hidden;
            benchLib.StopBenchmarkRun(true);
        }

        private void CompareOnline(object sender, RoutedEventArgs e)
        {
            benchLib.CompareOnline(string.Empty);
        }

        private void StartMonitors()
        {
            // If Start throws, the exception is swallowed and IsMonitorStarted is not set.
            try
            {
                monitor.Start();
                SampleAppCommon.IsMonitorStarted = true;
            }
            catch (Exception)
            {
            }
        }


    }
}
