// Stand-in for the Google Play Games SDK: sign-in, leaderboard, and saved games kept as files in a folder that stands for the cloud.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		/// <summary>The cloud folder; null means "cloud" beside the data folder, so installs side by side share it.</summary>
		public static string CloudFolder;
		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

		internal bool signedIn;
		string defaultBoard;
		readonly LocalUser user;

		PlayGamesPlatform()
		{
			user = new LocalUser(this);
			SavedGame = new SavedGameClient(this);
		}

		public ILocalUser localUser => user;
		public ISavedGameClient SavedGame { get; }

		/// <summary>A fresh platform, nobody signed in.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			// The configuration is ignored, so saved games answer whether or not EnableSavedGames
			// was called, while the plugin's saved-game client needs it enabled.
			instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Console.WriteLine("[games] activated");
			return Instance;
		}

		public void SetDefaultLeaderboardForUI(string leaderboardId) => defaultBoard = leaderboardId;

		/// <summary>A silent sign-in fails unless already signed in; one the player asks for succeeds.</summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			// The plugin's silent sign-in can succeed with an account used before; here it only
			// keeps a sign-in already made on this instance.
			signedIn |= !silent;
			Console.WriteLine("[games] sign-in" + (silent ? " (silent)" : "") + ": " + (signedIn ? "signed in" : "failed"));
			callback?.Invoke(signedIn);
		}

		public void SignOut()
		{
			signedIn = false;
			Console.WriteLine("[games] signed out");
		}

		public void ShowLeaderboardUI() => Console.WriteLine("[games] leaderboard UI " + defaultBoard);

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			// The score is only printed, never kept, so the leaderboard UI shows nothing from it,
			// while the plugin submits it to the service.
			Console.WriteLine("[games] report score " + score + " to " + board + (signedIn ? "" : ": not signed in"));
			callback?.Invoke(signedIn);
		}

		internal static string CloudPath()
		{
			if (CloudFolder != null)
			{
				return CloudFolder;
			}
			string data = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Application.persistentDataPath ?? "."));
			return Path.Combine(Path.GetDirectoryName(data) ?? data, "cloud");
		}

		class LocalUser : ILocalUser
		{
			readonly PlayGamesPlatform platform;

			public LocalUser(PlayGamesPlatform platform) => this.platform = platform;
			public bool authenticated => platform.signedIn;
			public void Authenticate(Action<bool> callback) => platform.Authenticate(callback, false);
		}

		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
			public TimeSpan TotalTimePlayed { get; set; }
		}

		/// <summary>Each saved game is the file &lt;cloud&gt;/&lt;filename&gt;, its played time in &lt;filename&gt;.playedtime; every call answers at once.</summary>
		class SavedGameClient : ISavedGameClient
		{
			readonly PlayGamesPlatform platform;

			public SavedGameClient(PlayGamesPlatform platform) => this.platform = platform;

			SavedGameRequestStatus Status(string what, string filename)
			{
				Console.WriteLine("[games] saved game " + what + " " + filename + (platform.signedIn ? "" : ": not signed in"));
				return platform.signedIn ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError;
			}

			public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
				ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				// The data source and conflict strategy are ignored, since there is one file and
				// never a conflict; the plugin reads by source and merges by strategy.
				SavedGameRequestStatus status = Status("open", filename);
				string played = Path.Combine(CloudPath(), filename + ".playedtime");
				callback(status, status != SavedGameRequestStatus.Success ? null : new Metadata { Filename = filename,
					TotalTimePlayed = File.Exists(played) ? TimeSpan.FromTicks(long.Parse(File.ReadAllText(played))) : TimeSpan.Zero });
			}

			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
				Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				SavedGameRequestStatus status = Status("write", metadata?.Filename);
				if (status == SavedGameRequestStatus.Success)
				{
					Directory.CreateDirectory(CloudPath());
					File.WriteAllBytes(Path.Combine(CloudPath(), metadata.Filename), updatedBinaryData ?? new byte[0]);
					// The description in the update is dropped here, while the plugin stores it in
					// the saved game's metadata.
					if (updateForMetadata?.PlayedTime != null)
						File.WriteAllText(Path.Combine(CloudPath(), metadata.Filename + ".playedtime"), updateForMetadata.PlayedTime.Value.Ticks.ToString());
				}
				callback(status, metadata);
			}

			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
			{
				SavedGameRequestStatus status = Status("read", metadata?.Filename);
				string path = status == SavedGameRequestStatus.Success ? Path.Combine(CloudPath(), metadata.Filename) : null;
				completedCallback(status, path == null ? null : File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
			}
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames() => this;
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }

	public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success = 1,
		TimeoutError = -1,
		InternalError = -2,
		AuthenticationError = -3,
		BadInputError = -4
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
		UseOriginal,
		UseUnmerged
	}

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}

	public class SavedGameMetadataUpdate
	{
		public string Description { get; private set; }
		public TimeSpan? PlayedTime { get; private set; }

		public class Builder
		{
			readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

			public Builder WithUpdatedDescription(string description)
			{
				update.Description = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
			{
				update.PlayedTime = playedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build() => update;
		}
	}
}
