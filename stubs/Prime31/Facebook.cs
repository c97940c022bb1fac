// Stand-in for Prime31's Facebook plug-in (a sign-in and social service that can't be had here):
// one stand-in user whose session holds the permissions asked for; share dialogs, score posts and
// graph requests are printed. Not the plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public enum HTTPVerb { GET, POST }

	public class FacebookMeResult
	{
		public string id;
		public string name;
		public string gender;
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<string> shareDialogSucceededEvent;

		internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void ShareDialogSucceeded(string postId) { if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(postId); }
	}

	public static class FacebookCombo
	{
		internal static List<object> permissions;
		static int shares;

		public static void init() { }

		public static bool isSessionValid() { return permissions != null; }

		public static List<object> getSessionPermissions() { return permissions == null ? null : new List<object>(permissions); }

		public static void loginWithReadPermissions(string[] asked) { Login("read", asked); }

		public static void loginWithPublishPermissions(string[] asked) { Login("publish", asked); }

		static void Login(string kind, string[] asked)
		{
			// Login always succeeds at once with every permission asked, and sessionOpenedEvent
			// fires inside the call; the real plug-in shows a login the user can refuse and
			// answers later.
			permissions = (permissions ?? new List<object>()).Union(asked).ToList();
			Console.WriteLine("[facebook] logged in as " + Facebook.instance.me.name + " with " + kind + " permissions: " + string.Join(", ", asked));
			FacebookManager.SessionOpened();
		}

		public static void logout()
		{
			permissions = null;
			Console.WriteLine("[facebook] logged out");
		}

		public static void showFacebookShareDialog(Dictionary<string, object> options)
		{
			Console.WriteLine("[facebook] share dialog: " + string.Join(", ", options.Select(o => o.Key + "=" + o.Value)));
			// The dialog always succeeds here; with the real plug-in the user can cancel it.
			FacebookManager.ShareDialogSucceeded("post" + ++shares);
		}
	}

	public class Facebook
	{
		public static Facebook instance = new Facebook();

		internal readonly FacebookMeResult me = new FacebookMeResult { id = "100001", name = "Stand-in User", gender = "female" };
		public bool debugRequests;

		static string NoSession() { return FacebookCombo.isSessionValid() ? null : "no Facebook session"; }

		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			var error = NoSession();
			completionHandler(error, error == null ? me : null);
		}

		public void postScore(int score, Action<bool> completionHandler)
		{
			var error = NoSession();
			Console.WriteLine(error ?? "[facebook] score posted: " + score);
			completionHandler(error == null);
		}

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			var error = NoSession();
			Console.WriteLine(error ?? "[facebook] " + httpMethod + " " + graphPath + ": " + string.Join(", ", parameters.Select(o => o.Key + "=" + o.Value)));
			completionHandler(error, error == null ? "request done" : null);
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			var list = obj as System.Collections.IEnumerable;
			Console.WriteLine(list == null || obj is string ? obj : string.Join(", ", list.Cast<object>()));
		}
	}
}
