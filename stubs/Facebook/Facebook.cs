// Stand-in for the Facebook SDK for Unity (a sign-in service): FB.Init/Login/API/Logout answer on a later frame
// from the account the host set with Facebook.FacebookAccount (no account: login is cancelled). Not the real SDK.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; }
	public string Error { get; }
}

public static class FB
{
	static bool initialized;
	static int photoId = 100000000;

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";

	internal static void SignOut()
	{
		IsLoggedIn = false;
		UserId = "";
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null) =>
		FacebookAnswers.Later(() =>
		{
			initialized = true;
			onInitComplete?.Invoke();
		});

	/// <summary>
	/// The scope argument is ignored and no dialog is shown: the account the host set signs in at
	/// once. Facebook's SDK instead shows a login dialog and asks the user for the permissions
	/// named in scope.
	/// </summary>
	public static void Login(string scope = "", FacebookDelegate callback = null) =>
		FacebookAnswers.Later(() =>
		{
			FBResult result;
			if (!initialized)
				result = new FBResult("", "FB.Init() has not been called");
			else if (FacebookAccount.Id == null)
				result = new FBResult("{\"is_logged_in\":false,\"user_id\":\"\",\"access_token\":\"\",\"cancelled\":true}");
			else
			{
				IsLoggedIn = true;
				UserId = FacebookAccount.Id;
				result = new FBResult(Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object>
				{
					{ "is_logged_in", true }, { "user_id", UserId }, { "access_token", "token-" + UserId },
				}));
			}
			callback?.Invoke(result);
		});

	public static void Logout() => SignOut();

	/// <summary>
	/// The formData argument is ignored, so nothing posted with a request ever reaches the answer.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null) =>
		FacebookAnswers.Later(() => callback?.Invoke(Answer(query ?? "", method)));

	static FBResult Answer(string query, HttpMethod method)
	{
		if (!IsLoggedIn || FacebookAccount.Id == null)
			return Failure("An active access token must be used to query information about the current user.");
		var parts = query.TrimStart('/').Split('?');
		string fields = "id,name,first_name,last_name,email,location";
		if (parts.Length > 1)
			foreach (var p in parts[1].Split('&'))
				if (p.StartsWith("fields="))
					fields = Uri.UnescapeDataString(p.Substring(7));
		object answer;
		switch (parts[0].ToLowerInvariant())
		{
			case "me":
				var me = new Dictionary<string, object>();
				foreach (var f in fields.Split(','))
				{
					var v = Field(f.Trim());
					if (v != null)
						me[f.Trim()] = v;
				}
				answer = me;
				break;
			case "me/friends":
				// Always an empty friend list here, whatever the account, unlike the Graph API,
				// which lists the user's friends who also use the app.
				answer = new Dictionary<string, object> { { "data", new List<object>() } };
				break;
			case "me/photos" when method == HttpMethod.POST:
				// Only a fresh counter id comes back, and no photo is stored or uploaded, unlike
				// the Graph API, where a POST to me/photos stores the posted image.
				answer = new Dictionary<string, object> { { "id", (++photoId).ToString() } };
				break;
			default:
				return Failure("Unsupported request: " + method + " " + query);
		}
		return new FBResult(Facebook.MiniJSON.Json.Serialize(answer));
	}

	static object Field(string name)
	{
		var a = FacebookAccount.Current;
		switch (name)
		{
			case "id": return a.Id;
			case "first_name": return a.First;
			case "last_name": return a.Last;
			case "name": return a.First + " " + a.Last;
			case "email": return a.Email;
			case "location":
			case "hometown": return new Dictionary<string, object> { { "name", a.City } };
			default: return null;
		}
	}

	static FBResult Failure(string message) =>
		new FBResult(Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object>
		{
			{ "error", new Dictionary<string, object> { { "message", message } } },
		}), message);
}

namespace Facebook
{
	public enum HttpMethod { GET, POST }

	/// <summary>The account the sign-in service answers with (set by the host).</summary>
	public static class FacebookAccount
	{
		internal sealed class Account
		{
			public string Id, First, Last, Email, City;
		}

		internal static Account Current;
		internal static string Id => Current?.Id;

		public static void Set(string id, string first, string last, string email, string city) =>
			Current = new Account { Id = id, First = first, Last = last, Email = email, City = city };

		/// <summary>No account: a login is answered as cancelled; also signs out.</summary>
		public static void Clear()
		{
			Current = null;
			FB.SignOut();
		}
	}

	/// <summary>Hidden object that gives the service's answers on a later frame.</summary>
	internal sealed class FacebookAnswers : MonoBehaviour
	{
		static FacebookAnswers instance;
		static readonly List<(int frame, Action answer)> pending = new List<(int, Action)>();

		internal static void Later(Action answer)
		{
			if (instance == null)
			{
				pending.Clear();
				var go = new GameObject("_FacebookAnswers");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FacebookAnswers>();
			}
			pending.Add((Time.frameCount, answer));
		}

		void Update()
		{
			int now = Time.frameCount;
			var due = pending.FindAll(p => p.frame < now);
			pending.RemoveAll(p => p.frame < now);
			foreach (var p in due)
				p.answer();
		}
	}
}
