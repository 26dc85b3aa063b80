using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

// Runs the start as a child process on a data folder with a few commands, as a player would.
static class Start
{
	static readonly string Dll = Path.Combine(AppContext.BaseDirectory, "CoinPusherStart.dll");

	// A fresh install's data folder; its parent is its own, so the cloud folder beside it is too.
	public static string NewData()
	{
		return Path.Combine(Path.GetTempPath(), "coinpusher-tests", Guid.NewGuid().ToString("N"), "data");
	}

	// What the start printed (standard output, then the engine's log on standard error).
	public static string Run(string data, params string[] commands)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		psi.ArgumentList.Add(Dll);
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(data);
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", commands) + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + string.Join("\n", err.Result.Split('\n').Where(l => !l.Contains("++++")));
		}
	}

	// Runs SQL on the install's data.db.
	public static void Sql(string data, string sql)
	{
		using (Process p = Process.Start("sqlite3", new[] { Path.Combine(data, "data.db"), sql }))
		{
			p.WaitForExit();
			Xunit.Assert.Equal(0, p.ExitCode);
		}
	}

	// The first group of the last match of a pattern, e.g. Last(output, @"coins: (\d+)").
	public static string Last(string output, string pattern)
	{
		MatchCollection m = Regex.Matches(output, pattern);
		return m.Count == 0 ? null : m[m.Count - 1].Groups[1].Value;
	}

	public static int LastInt(string output, string pattern)
	{
		return int.Parse(Last(output, pattern) ?? "-1");
	}

	// The commands that drop a coin and push it into the get box, n times.
	public static string[] Catch(int n)
	{
		return Enumerable.Repeat(new[] { "tap", "wait 0.5", "trigger GetBox Coin_1" }, n).SelectMany(x => x).ToArray();
	}

	public static string[] Cmds(params object[] parts)
	{
		return parts.SelectMany(p => p is string[] ? (string[])p : new[] { (string)p }).ToArray();
	}
}
