// Stand-in for the Umeng analytics SDK: levels and payments printed; online parameters read from online_params.txt in the data folder.
using System;
using System.IO;

namespace Umeng
{
	public class Analytics
	{
		static string ParamsPath => Path.Combine(UnityEngine.Application.persistentDataPath ?? ".", "online_params.txt");

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) =>
			Console.WriteLine("[analytics] started: app key " + appKey + ", channel " + channelId);

		public static void UpdateOnlineConfig() =>
			Console.WriteLine("[analytics] online config " + (File.Exists(ParamsPath) ? "read from " + ParamsPath : "absent, defaults hold"));

		/// <summary>The value of a key=value line of online_params.txt; null when the file or the key is absent.</summary>
		public static string GetConfigParamForKey(string key)
		{
			if (!File.Exists(ParamsPath))
			{
				return null;
			}
			foreach (string line in File.ReadAllLines(ParamsPath))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && line.Substring(0, eq).Trim() == key)
				{
					return line.Substring(eq + 1).Trim();
				}
			}
			return null;
		}
	}

	public class GA : Analytics
	{
		public enum PaySource
		{
			AppStore = 1,
			Alipay,
			Paypal
		}

		public static void StartLevel(string level) => Console.WriteLine("[analytics] level " + level + " started");
		public static void FinishLevel(string level) => Console.WriteLine("[analytics] level " + level + " finished");

		public static void Pay(double cash, PaySource source, double coin) =>
			Console.WriteLine("[analytics] pay " + cash + " by " + source + " for " + coin + " coin");
	}
}

namespace UMGameAnalyticsForAndroid
{
	/// <summary>Only here so the namespace exists for the scripts that import it.</summary>
	public static class UMGameAgent { }
}
