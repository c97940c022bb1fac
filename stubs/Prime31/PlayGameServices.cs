// Stand-in for Prime31's Play Game Services plug-in (a sign-in service that can't be had here): one
// player, signed in silently, whose best score per leaderboard and unlocked achievements are kept in
// a file under Application.persistentDataPath, as the service keeps them between launches. Not the
// plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public enum GPGLeaderboardTimeScope { Today = 1, Week = 2, AllTime = 3 }

	public class GPGScore
	{
		public string leaderboardId;
		public string displayName;
		public long rank;
		public long value;
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;

		internal static void Raise<T>(Action<T> handler, T value) { if (handler != null) handler(value); }
		internal static void Authenticated(string playerId) { Raise(authenticationSucceededEvent, playerId); }
		internal static void ScoresLoaded(List<GPGScore> scores) { Raise(loadScoresSucceededEvent, scores); }
		internal static void PlayerScoreLoaded(GPGScore score) { Raise(loadCurrentPlayerLeaderboardScoreSucceededEvent, score); }
	}

	public static class PlayGameServices
	{
		public class Record
		{
			public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
			public List<string> achievements { get; set; } = new List<string>();
		}

		const string PLAYER = "Player";
		static Record record;

		static string file { get { return Path.Combine(Application.persistentDataPath, "playgames.json"); } }

		static Record data
		{
			get
			{
				if (record == null) record = File.Exists(file) ? JsonSerializer.Deserialize<Record>(File.ReadAllText(file)) : new Record();
				return record;
			}
		}

		static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(data)); }

		static GPGScore Score(string leaderboardId)
		{
			return new GPGScore { leaderboardId = leaderboardId, displayName = PLAYER, rank = 1, value = data.scores[leaderboardId] };
		}

		public static void attemptSilentAuthentication()
		{
			Console.WriteLine("[play games] signed in as " + PLAYER);
			// Sign-in always succeeds inside the call here; the real silent sign-in can fail and
			// answers later.
			GPGManager.Authenticated(PLAYER);
		}

		public static void submitScore(string leaderboardId, long score, string tag)
		{
			long best;
			// tag is ignored here.
			if (data.scores.TryGetValue(leaderboardId, out best) && best >= score) return;
			data.scores[leaderboardId] = score;
			Save();
			Console.WriteLine("[play games] new best on " + leaderboardId + ": " + score);
		}

		/// <summary>The board holds the one player, so the list is that player's score or empty.</summary>
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
		{
			// The time scope and both flags are ignored, and the rank is always 1; the real
			// service filters the board by them.
			var scores = new List<GPGScore>();
			if (data.scores.ContainsKey(leaderboardId)) scores.Add(Score(leaderboardId));
			GPGManager.ScoresLoaded(scores);
		}

		public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool friendsOnly)
		{
			if (data.scores.ContainsKey(leaderboardId)) GPGManager.PlayerScoreLoaded(Score(leaderboardId));
		}

		public static void showLeaderboard(string leaderboardId)
		{
			long best;
			Console.WriteLine("[play games] leaderboard " + leaderboardId + ": " + (data.scores.TryGetValue(leaderboardId, out best) ? "1. " + PLAYER + " " + best : "no scores yet"));
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (data.achievements.Contains(achievementId)) return;
			data.achievements.Add(achievementId);
			Save();
			Console.WriteLine("[play games] achievement unlocked: " + achievementId);
		}

		public static void showAchievements()
		{
			Console.WriteLine("[play games] achievements: " + string.Join(", ", data.achievements));
		}
	}
}
