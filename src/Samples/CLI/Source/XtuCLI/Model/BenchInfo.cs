namespace XtuCLI.Model
{
    using Intel.Benchmark.SDK.Profile;

    /// <summary>
    /// A class that interfaces to the XTU benchmark library.
    /// </summary>
    public class BenchInfo
    {
        /// <summary>
        /// Holds an instance of the benchmark library.
        /// </summary>
        private readonly IBenchmarkLibrary benchLib;

        /// <summary>
        /// Initialize an instance of the benchmark information class.
        /// </summary>
        public BenchInfo()
        {
        }

        /// <summary>
        /// Gets the instance of the benchmark library.
        /// </summary>
        /// <returns></returns>
        public IBenchmarkLibrary GetBenchLibrary()
        {
            return null;
        }

        /// <summary>
        /// Both members return null for every argument, so callers must check for null.
        /// </summary>
        public Benchmark[] RunBenchmarks(string filepath = null)
        {
            return null;
        }
            
    }
}
