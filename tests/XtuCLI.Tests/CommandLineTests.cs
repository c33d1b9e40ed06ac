/*
 * Runs the command line end to end: each test passes arguments to CommandLineHelper with the
 * console captured, then checks the printed text and usually the file written under
 * C:\XTU_xmlFiles, most often against what the Model classes report directly. Tests share that
 * folder, the process-wide console writer and the tuning state that Tune changes, which is why the
 * assembly attribute turns off parallel runs. Tests that tune read the old value first and put it
 * back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using XtuCLI.Model;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XtuCLI.Tests
{
    /// <summary>
    /// The command line's options, through CommandLineHelper as App.OnStartup builds it.
    /// </summary>
    public class CommandLineTests
    {
        /// <summary>
        /// Runs the command line and returns what it printed.
        /// </summary>
        private static string Run(params string[] args)
        {
            // The old writer is kept so the finally block can restore it even when the constructor
            // throws; otherwise every later test would print into this StringWriter.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Building the helper runs the command; the instance is not kept, and only what it
                // printed and wrote is checked.
                new CommandLineHelper(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// The command line writes its result files into this fixed folder; tests read them from
        /// here and some delete them first.
        /// </summary>
        private static string OutputFile(string fileName)
        {
            return @"C:\XTU_xmlFiles\" + fileName;
        }

        /// <summary>
        /// The line that the tuning output shows for control 29.
        /// </summary>
        private static string Control29Line(string text)
        {
            // Single fails unless exactly one line starts with "29 " and names "1 Active Core", so
            // a missing or repeated row for control 29 fails here; the '\r' that Split('\n') can
            // leave at a line end doesn't matter to StartsWith or Contains.
            return text.Split('\n').Single(line => line.StartsWith("29 ") && line.Contains("1 Active Core"));
        }

        [Fact]
        public void SystemInfoPrintsAndWritesEachItem()
        {
            string output = Run("-i", "system");

            string written = File.ReadAllText(OutputFile("System.txt"));
            // Each item must appear as "Id:Data" in both the printed text and System.txt; Contains
            // checks only presence, not order.
            foreach (ServiceInfoData item in new ServiceInfo().GetServiceInfoList())
            {
                Assert.Contains(item.Id + ":" + item.Data, output);
                Assert.Contains(item.Id + ":" + item.Data, written);
            }
            // Checks one item against the machine's own processor count rather than against the
            // Model's list.
            Assert.Contains("Logical Processors:" + Environment.ProcessorCount, output);
        }

        [Fact]
        public void SystemInfoXmlHasAnElementPerItem()
        {
            Run("-i", "system", "xml");

            // ID and Data are joined as "ID:Data" so the elements can be compared with the Model's
            // list in the same order and number.
            var items = XDocument.Load(OutputFile("System.xml")).Root.Elements("Sytem")
                .Select(item => item.Element("ID").Value + ":" + item.Element("Data").Value);
            Assert.Equal(new ServiceInfo().GetServiceInfoList().Select(item => item.Id + ":" + item.Data), items);
        }

        [Fact]
        public void TuningInfoShowsValueMinMaxStepAndCount()
        {
            string output = Run("-i", "tuning");

            var control = new TuningInfo().GetClientTuningControl(29);
            string line = Control29Line(output);
            Assert.Equal(line, Control29Line(File.ReadAllText(OutputFile("Tuning.txt"))));
            // Everything after "Core" is split on spaces into five fields: active value with
            // units, first and last supported value, the step between the first two, and the
            // count; with active 44 and supported values 8 to 80 in steps of 1 they must read 44x,
            // 8, 80, 1, 73.
            string[] fields = line.Substring(line.IndexOf("Core") + 4).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[]
            {
                control.ActiveValue + control.Units, control.SupportedValues.First().ToString(), control.SupportedValues.Last().ToString(),
                (control.SupportedValues[1] - control.SupportedValues[0]).ToString(), control.SupportedValues.Count.ToString()
            }, fields);
        }

        [Fact]
        public void TuningInfoXmlHasAnElementPerControl()
        {
            Run("-i", "tuning", "xml");

            var tuningInfo = new TuningInfo();
            var elements = XDocument.Load(OutputFile("Tuning.xml")).Root.Elements("TuningInfo").ToList();
            // Tuning.xml must hold one element per available control, with IDs in the Model's
            // order.
            Assert.Equal(tuningInfo.GetAvailableControls().Select(control => control.Id.ToString()), elements.Select(element => element.Element("ID").Value));
            XElement control29 = elements.Single(element => element.Element("ID").Value == "29");
            var expected = tuningInfo.GetClientTuningControl(29);
            // In the XML the value and units are separated by a space, while the text output
            // writes them together.
            Assert.Equal(expected.ActiveValue + " " + expected.Units, control29.Element("Data").Value);
            Assert.Equal(expected.GetMaxPossibleValue(), control29.Element("Max").Value);
        }

        [Fact]
        public void MonitoringInfoShowsEachMonitorWithItsValue()
        {
            string output = Run("-i", "monitoring");

            var monitorInfo = new MonitorInfo();
            string written = File.ReadAllText(OutputFile("Monitor.txt"));
            foreach (var monitor in monitorInfo.GetAvailableMonitors())
            {
                // The reading is taken again after Run, so this check holds only while the monitor
                // gives the same value on both reads.
                string reading = monitorInfo.GetMonitorValue(monitor.Id) + monitor.Units;
                // A monitor's line must start with its id and a space, contain its name and end in
                // the value with its units; TrimEnd drops a trailing '\r'.
                Assert.Contains(output.Split('\n'), line => line.StartsWith(monitor.Id + " ") && line.Contains(monitor.Name) && line.TrimEnd().EndsWith(reading));
                Assert.Contains(monitor.Name, written);
            }
        }

        [Fact]
        public void MonitoringInfoXmlHasAnElementPerMonitor()
        {
            Run("-i", "monitoring", "xml");

            var monitorInfo = new MonitorInfo();
            // Expected rows are built as "id name value units" so they line up with the elements,
            // whose Data must hold the value and units separated by a space.
            var expected = monitorInfo.GetAvailableMonitors()
                .Select(monitor => monitor.Id + " " + monitor.Name + " " + monitorInfo.GetMonitorValue(monitor.Id) + " " + monitor.Units);
            var elements = XDocument.Load(OutputFile("Monitor.xml")).Root.Elements("Monitor")
                .Select(element => element.Element("ID").Value + " " + element.Element("Name").Value + " " + element.Element("Data").Value);
            Assert.Equal(expected, elements);
        }

        [Fact]
        public void InfoAllWritesTheThreeFiles()
        {
            // Deleting first makes the existence checks prove that this run wrote all three files,
            // not an earlier test.
            foreach (string file in new[] { "System.txt", "Tuning.txt", "Monitor.txt" })
            {
                File.Delete(OutputFile(file));
            }

            Run("-i", "all");

            Assert.True(File.Exists(OutputFile("System.txt")));
            Assert.True(File.Exists(OutputFile("Tuning.txt")));
            Assert.True(File.Exists(OutputFile("Monitor.txt")));
        }

        [Fact]
        public void TuneShowsOneControlAndRefusesAnUnknownId()
        {
            string output = Run("-t", "-id", "29");

            var control = new TuningInfo().GetClientTuningControl(29);
            Assert.Contains(control.ActiveValue + control.Units, Control29Line(output));
            Assert.Contains(control.ActiveValue + control.Units, Control29Line(File.ReadAllText(OutputFile("Control29.txt"))));
            // The test takes 12345 as an id that no control has.
            Assert.Contains("Invalid Id", Run("-t", "-id", "12345"));
        }

        [Fact]
        public void TuneSetsASupportedValueAndRefusesAnotherOne()
        {
            var tuningInfo = new TuningInfo();
            decimal original = tuningInfo.GetClientTuningControl(29).ActiveValue;
            // Picks a supported value other than the active one, so the tune really changes
            // something; First throws if the control supports a single value.
            decimal other = tuningInfo.GetClientTuningControl(29).SupportedValues.First(value => value != original);
            try
            {
                string output = Run("-t", "-id", "29", "-v", other.ToString());

                Assert.Contains("Tune Successful", output);
                Assert.Contains(other + "x", Control29Line(output));

                // 1000 is expected to be outside the supported values; the refusal must leave the
                // value just set in place, which the second Control29Line check proves.
                output = Run("-t", "-id", "29", "-v", "1000");

                Assert.Contains("Tune Unsuccessful", output);
                Assert.Contains(other + "x", Control29Line(output));
            }
            finally
            {
                // Restores the ratio the test found, so later tests see the old state.
                tuningInfo.Tune(29, original);
            }
        }

        [Fact]
        public void SpeedOptimizerRaisesThenRestoresTheCoreRatio()
        {
            var tuningInfo = new TuningInfo();
            decimal original = tuningInfo.GetClientTuningControl(29).ActiveValue;

            // The steps depend on their order and on the optimizer being off at the start: 0
            // reports it already off, 1 raises control 29 above its old ratio, a second 1 reports
            // it already optimized, and 0 must bring back exactly the original ratio.
            Assert.Contains("already OFF", Run("-s", "0"));
            Assert.Contains("successfully optimized", Run("-s", "1"));
            Assert.True(tuningInfo.GetClientTuningControl(29).ActiveValue > original);
            Assert.Contains("Already Optimized", Run("-s", "1"));
            Assert.Contains("Successfully disabled", Run("-s", "0"));
            Assert.Equal(original, tuningInfo.GetClientTuningControl(29).ActiveValue);
        }

        [Fact]
        public void MonitorShowsOneMonitorAndRefusesAnUnknownId()
        {
            string output = Run("-m", "-id", "6");

            string reading = new MonitorInfo().GetMonitorValue(6) + "MHz";
            Assert.Contains(output.Split('\n'), line => line.StartsWith("6 ") && line.Contains("Processor Graphics Frequency") && line.TrimEnd().EndsWith(reading));
            Assert.Contains("Processor Graphics Frequency", File.ReadAllText(OutputFile("Monitor6.txt")));
            Assert.Contains("Invalid Id", Run("-m", "-id", "12345"));
        }

        /// <summary>
        /// Help, an unknown option, an unknown info kind and a non-numeric id must all fall back to
        /// the usage text.
        /// </summary>
        [Theory]
        [InlineData("-h")]
        [InlineData("-x", "y")]
        [InlineData("-i", "nothing")]
        [InlineData("-m", "-id", "six")]
        public void HelpIsShownForHelpALoneOrABadArgument(params string[] args)
        {
            // Deleting first makes the file check prove that this run wrote Help.txt.
            File.Delete(OutputFile("Help.txt"));

            Assert.Contains("XtuCLI Command Line Usage", Run(args));
            Assert.Contains("XtuCLI Command Line Usage", File.ReadAllText(OutputFile("Help.txt")));
        }
    }
}
