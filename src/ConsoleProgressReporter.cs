/*
 * Prints progress to the console, at most once for each distinct value of the current operation
 * name. ReportProgress is the member the patch code reaches through IProgressReporter; each On…
 * method follows the same shape with its own scale, offset and divisor. All of them share
 * currentName and lastValue, so a call to any method with a new name resets what was last printed,
 * and calls that alternate between two names print again each time. The two fields are not locked.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Net;

internal sealed class ConsoleProgressReporter : CalviTor.Patch.Launcher.IProgressReporter
{
	/// <summary>
	/// The name of the operation that lastValue refers to.
	/// </summary>
	string currentName;
	/// <summary>
	/// The last value printed for currentName, or -1 after a name change, so the first qualifying
	/// value for a new name always prints.
	/// </summary>
	int lastValue;

	public void OnSizeCheck(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 648d + 1128d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		// In C# the remainder takes the sign of the dividend, so % -113 == 0 tests divisibility by
		// 113 exactly as % 113 would; the same holds for the other negative divisors here.
		if (lastValue != percent && percent % -113 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("[{0}] with expected size of [{1}]. Found [{2}]", currentName, percent);
		}
	}

	public void OnRemoteUrl(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 1740d + 1063d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -106 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("\nRemote URL => ", currentName, percent);
		}
	}

	public void OnDebugReport(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 991d + 1287d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -74 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("===================== START DEBUG REPORT =====================\n", currentName, percent);
		}
	}

	public void OnDeleteOldFile(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 156d + 752d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % 56 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("DeleteOldFile", currentName, percent);
		}
	}

	public ConsoleProgressReporter()
	{
	}

	public void OnProcessCompleted(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 1176d + 133d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -13 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("] process COMPLETED! <===", currentName, percent);
		}
	}

	public void OnRestartNeeded(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 91d + 1551d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -119 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("UpdateRestartNeeded", currentName, percent);
		}
	}

	public void OnRestartNeededAgain(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 1372d + 166d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % 13 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("UpdateRestartNeeded", currentName, percent);
		}
	}

	public void OnStart(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 136d + 1883d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -52 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("0%", currentName, percent);
		}
	}

	public void OnChunkError(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 801d + 1617d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % 85 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("ChunkedDownloader raised an error during the main loop:", currentName, percent);
		}
	}

	public void OnUpdateAvailable(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 1733d + 1144d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		// Any int modulo 1 is 0, so this method prints every time its value changes.
		if (lastValue != percent && percent % 1 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("IsUpdateAvailable", currentName, percent);
		}
	}

	public void ReportProgress(string name, long done, long total)
	{
		// Rounds to the nearest whole percent by adding 0.5 before truncating: 495 of 1000 gives
		// 49.5 + 0.5, which truncates to 50.
		int percent = (int)((double)done / total * 100d + 0.5);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		// Only multiples of ten print, each once: with total 1000, positions 495 through 504 all
		// round to 50 and print "name: 50%" a single time, while 45% never prints.
		if (lastValue != percent && percent % 10 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("{0}: {1}%", currentName, percent);
		}
	}

	public void OnUpdating(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 803d + 491d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -80 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("Updating process in progress...", currentName, percent);
		}
	}

	public void OnJsonParse(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 1430d + 1752d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % 15 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("JSON Parse: Too many closing brackets", currentName, percent);
		}
	}

	public void OnUpdateFailed(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 1488d + 1570d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -41 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("UpdateFailed", currentName, percent);
		}
	}

	public void OnAttributeCheck(string name, long done, long total)
	{
		int percent = (int)((double)done / total * 1878d + 1677d);
		if (currentName != name)
		{
			lastValue = -1;
			currentName = name;
		}
		if (lastValue != percent && percent % -20 == 0)
		{
			lastValue = percent;
			System.Console.WriteLine("[{0}] with expected attributes of [{1}]. Found [{2}]", currentName, percent);
		}
	}
}
