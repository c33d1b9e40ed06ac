using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XtuCLI.Tests
{
    /// <summary>
    /// The command-line jobs, through CommandLineHelper as App.OnStartup builds it.
    /// </summary>
    public class CommandLineTests
    {
        /// <summary>
        /// Runs the command line and returns what it printed.
        /// </summary>
        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                new CommandLineHelper(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private static string Written(string fileName)
        {
            return File.ReadAllText(@"C:\XTU_xmlFiles\" + fileName);
        }

        [Fact]
        public void SystemInfoPrintsAndWritesEachItem()
        {
            string output = Run("-i", "system");

            string expected = "Logical Processors:" + Environment.ProcessorCount;
            Assert.Contains(expected, output);
            Assert.Contains(expected, Written("System.txt"));
        }
    }
}
