/*
 * Calls the Model classes directly, without the command line: system information, a profile that
 * is imported, applied, exported and imported again, refused imports, and how tuning shows in
 * running monitors. Tests that change control 29 or the graphics ratio read the old values first
 * and tune them back in finally blocks, because that state outlives the test. Profile files are
 * written to the working directory.
 */
using System.IO;
using System.Linq;
using Intel.Overclocking.SDK.Profile;
using Xunit;
using XtuCLI.Model;

namespace XtuCLI.Tests
{
    /// <summary>
    /// What the window does, through the Model classes as ViewModelMain joins them.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// TuningInfo.
        /// </summary>
        private readonly TuningInfo tuningInfo = new TuningInfo();

        private decimal ActiveValue(uint id)
        {
            return tuningInfo.GetClientTuningControl(id).ActiveValue;
        }

        private uint GraphicsRatioId()
        {
            // The graphics ratio is found by name; Single fails unless exactly one control's name
            // contains "Graphics".
            return tuningInfo.GetAvailableControls().Single(control => control.Name.Contains("Graphics")).Id;
        }

        [Fact]
        public void SystemInformationItemsAreFilled()
        {
            var items = new ServiceInfo().GetServiceInfoList();

            Assert.NotEmpty(items);
            // Every item needs both a non-empty Id and non-empty Data.
            Assert.All(items, item => Assert.False(string.IsNullOrEmpty(item.Id) || string.IsNullOrEmpty(item.Data)));
        }

        [Fact]
        public void ProfileImportsAppliesAndExports()
        {
            uint graphicsRatio = GraphicsRatioId();
            decimal core = ActiveValue(29), graphics = ActiveValue(graphicsRatio);
            string path = Path.GetFullPath("Applied.xtu"), exported = Path.GetFullPath("Exported.xtu");
            // The profile sets both controls one above their current values, so applying it shows
            // a change that can be checked.
            File.WriteAllText(path, $"<Profile><Control Id=\"29\" Value=\"{core + 1}\" /><Control Id=\"{graphicsRatio}\" Value=\"{graphics + 1}\" /></Profile>");
            var profileInfo = new ProfileInfo();
            try
            {
                // The profile is added from its full path but listed under its file name,
                // "Applied.xtu".
                Assert.Equal(ImportState.Completed, profileInfo.AddProfile(path));
                Assert.Contains(profileInfo.GetAvailableProfiles(), profile => profile.ProfileName == "Applied.xtu");

                // Proposing alone is not checked for any effect; ApplyProposedChanges makes the
                // values active, and && skips applying when proposing fails.
                Assert.True(profileInfo.ProposeProfile(path) && tuningInfo.ApplyProposedChanges());
                Assert.Equal(core + 1, ActiveValue(29));
                Assert.Equal(graphics + 1, ActiveValue(graphicsRatio));

                // Exporting and importing the file again must give the same control ids and values
                // under the new name "Exported.xtu".
                Assert.True(profileInfo.ExportProfile("Applied.xtu", exported));
                Assert.Equal(ImportState.Completed, profileInfo.AddProfile(exported));
                var profiles = profileInfo.GetAvailableProfiles();
                Assert.Equal(profiles.Single(p => p.ProfileName == "Applied.xtu").ControlValues, profiles.Single(p => p.ProfileName == "Exported.xtu").ControlValues);
            }
            finally
            {
                tuningInfo.Tune(29, core);
                tuningInfo.Tune(graphicsRatio, graphics);
            }
        }

        [Fact]
        public void ProfileImportRefusesAMissingFileOrAnUnknownControl()
        {
            var profileInfo = new ProfileInfo();
            string unknown = Path.GetFullPath("Unknown.xtu");
            File.WriteAllText(unknown, "<Profile><Control Id=\"12345\" Value=\"1\" /></Profile>");

            // A file that doesn't exist must be refused.
            Assert.NotEqual(ImportState.Completed, profileInfo.AddProfile(Path.GetFullPath("Missing.xtu")));
            Assert.NotEqual(ImportState.Completed, profileInfo.AddProfile(unknown));
            // A refused import must not be listed, so proposing it by name fails.
            Assert.False(profileInfo.ProposeProfile("Unknown.xtu"));
        }

        [Fact]
        public void TuningShowsInTheMonitorsWhileTheyRun()
        {
            uint graphicsRatio = GraphicsRatioId();
            decimal graphics = ActiveValue(graphicsRatio);
            var monitor = new MonitorInfo();
            monitor.Start();
            try
            {
                // Monitor 6 is the one the command-line tests know as Processor Graphics
                // Frequency.
                string before = monitor.GetMonitorValue(6);
                Assert.True(tuningInfo.Tune(graphicsRatio, graphics + 1));
                // While the monitors run, raising the graphics ratio must change monitor 6's
                // reading.
                Assert.NotEqual(before, monitor.GetMonitorValue(6));

                monitor.Stop();
                // After Stop the reading must stay as it was, even when the ratio is tuned back.
                string stopped = monitor.GetMonitorValue(6);
                Assert.True(tuningInfo.Tune(graphicsRatio, graphics));
                Assert.Equal(stopped, monitor.GetMonitorValue(6));
            }
            finally
            {
                // Stop is called again here so a failed assertion doesn't leave the monitors
                // running.
                monitor.Stop();
                tuningInfo.Tune(graphicsRatio, graphics);
            }
        }
    }
}
