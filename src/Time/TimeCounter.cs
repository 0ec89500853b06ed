/*
 * Measures elapsed time with the Windows high-resolution performance counter through P/Invoke.
 * Reset stores the counter frequency and a start count. Duration reads the counter again and
 * converts the difference to milliseconds. ToString reuses the count stored by the last Reset or
 * Duration call and does not read the counter.
 */
using System.Runtime.InteropServices;

namespace Peltaro.Time
{
	public class TimeCounter
	{
		#region here be dragons

		//timer
		[DllImport("Kernel32.dll")]
		private static extern int QueryPerformanceFrequency(ref long lpFrequency);	//frequency
		[DllImport("Kernel32.dll")]
		private static extern int QueryPerformanceCounter(ref long lpPerformanceCount);

		#endregion here be dragons

		long _timerFrequency;
		long _timerPerformanceCountStart;
		long _timerPerformanceCount;

		public TimeCounter()
		{
			Reset();
		}

		public void Reset()
		{
			// The frequency is queried again on every reset.
			QueryPerformanceFrequency(ref _timerFrequency);
			QueryPerformanceCounter(ref _timerPerformanceCountStart);
			QueryPerformanceCounter(ref _timerPerformanceCount);
		}

		public double Duration
		{
			get
			{
				QueryPerformanceCounter(ref _timerPerformanceCount);
				long performanceCountDifference = _timerPerformanceCount - _timerPerformanceCountStart;
				// The double cast keeps the fraction: 3,000,000 counts at 10,000,000 Hz give 300
				// ms.
				return performanceCountDifference / (double)_timerFrequency * 1000.0; // ms
			}
		}

		public string GetTime()
		{
			// N3 gives three decimals with culture group separators.
			return "dt="+Duration.ToString("N3")+" ms";
		}

		public override string ToString()
		{
			// Uses the count stored by the last read, so right after Reset this shows 0 ms.
			long performanceCountDifference = _timerPerformanceCount - _timerPerformanceCountStart;
			double ms = performanceCountDifference / (double)_timerFrequency * 1000.0; // ms
			string s = "tc=("
				+ "time=" + ms.ToString("N3") + " ms; "
				+ "diff=" + performanceCountDifference.ToString("N") + "; "
				+ "Frequency=" + _timerFrequency.ToString("N") + " Hz"
				+ ")";
			return s;
		}
	}
}
