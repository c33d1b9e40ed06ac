namespace XtuCLI.Helpers
{
    /// <summary>
    /// State shared by the main window and its view model.
    /// </summary>
    public static class SampleAppCommon
    {
        /// <summary>
        /// True while the monitors run; the benchmark runs only then.
        /// </summary>
        public static bool IsMonitorStarted { get; set; }
    }
}
