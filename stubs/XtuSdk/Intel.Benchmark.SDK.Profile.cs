// Stand-in for the Intel XTU SDK (Intel.Benchmark.SDK.Profile) and the service and hardware behind it:
// a fixed CPU workload on a background thread, sampling the monitoring stand-in; no online service.
using System;
using System.Diagnostics;
using System.Threading;
using Intel.Overclocking.SDK.Monitoring;
using IronCity.Common;

namespace Intel.Benchmark.SDK.Profile
{
    public struct XtuBenchmarkData
    {
        public long BenchmarkScore;
        public decimal MaxPcoreFrequency;
        public decimal HighestCpuTemperature;
    }

    public enum BenchMarkStatus
    {
        Success,
        SystemFailure,
        Stopped
    }

    public class Benchmark
    {
    }

    public interface IBenchmarkLibrary
    {
        event Action BenchmarkRunStarted;
        event Action<XtuBenchmarkData> BenchmarkfullRunCompleted;
        event Action<BenchMarkStatus> BenchmarkRunFailed;
        void Initialize(bool enable);
        void StartBenchmarkRun();
        void StopBenchmarkRun(bool userRequested);
        void CompareOnline(string comment);
    }

    public class BenchmarkLibrary : IBenchmarkLibrary
    {
        private const int Rounds = 300;
        private const int NumbersPerRound = 2000000;

        private volatile bool stopRequested;
        private XtuBenchmarkData lastResult;

        public static BenchmarkLibrary Instance { get; } = new BenchmarkLibrary();

        public event Action BenchmarkRunStarted;
        public event Action<XtuBenchmarkData> BenchmarkfullRunCompleted;
        public event Action<BenchMarkStatus> BenchmarkRunFailed;

        public void Initialize(bool enable)
        {
            MonitoringLibrary.Instance.Initialize();
        }

        public void StartBenchmarkRun()
        {
            stopRequested = false;
            BenchmarkRunStarted?.Invoke();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void StopBenchmarkRun(bool userRequested)
        {
            stopRequested = true;
        }

        /// <summary>
        /// The online service can't be reached: the last result goes to the XTU log.
        /// </summary>
        public void CompareOnline(string comment)
        {
            XtuLog.Info($"Compare online: the online service is not reachable. Last result: score {lastResult.BenchmarkScore}, " +
                $"maximum frequency {lastResult.MaxPcoreFrequency} MHz, highest temperature {lastResult.HighestCpuTemperature} °C. {comment}");
        }

        /// <summary>
        /// Sieves for primes round after round; the score is the millions of numbers sieved per second.
        /// </summary>
        private void Run()
        {
            try
            {
                MonitoringLibrary monitors = MonitoringLibrary.Instance;
                var result = default(XtuBenchmarkData);
                Stopwatch clock = Stopwatch.StartNew();
                for (int round = 0; round < Rounds; round++)
                {
                    if (stopRequested)
                    {
                        BenchmarkRunFailed?.Invoke(BenchMarkStatus.Stopped);
                        return;
                    }
                    var composite = new bool[NumbersPerRound];
                    for (int i = 2; i * i < NumbersPerRound; i++)
                    {
                        if (composite[i])
                        {
                            continue;
                        }
                        for (int j = i * i; j < NumbersPerRound; j += i)
                        {
                            composite[j] = true;
                        }
                    }
                    result.MaxPcoreFrequency = Math.Max(result.MaxPcoreFrequency, monitors.GetValue(MonitoringLibrary.MaxCoreFrequency));
                    result.HighestCpuTemperature = Math.Max(result.HighestCpuTemperature, monitors.GetValue(MonitoringLibrary.PackageTemperature));
                }
                result.BenchmarkScore = (long)((double)Rounds * NumbersPerRound / 1000000 / clock.Elapsed.TotalSeconds);
                lastResult = result;
                BenchmarkfullRunCompleted?.Invoke(result);
            }
            catch (Exception e)
            {
                XtuLog.Info("Benchmark run failed: " + e.Message);
                BenchmarkRunFailed?.Invoke(BenchMarkStatus.SystemFailure);
            }
        }
    }
}
