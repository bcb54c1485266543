// Stand-in for the game's rewards web API server: an in-memory HTTP server on 127.0.0.1 that answers
// /Version, /RandomValueSpec, /CheckUser, /Payment and /Ranking in JSON. Each device has 3 tickets in any
// window of `cooldown` seconds. Signatures are not checked; no referral program runs (the game sends no ref code).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using LitJson;

public class RewardsServer : IDisposable
{
	public int cooldown = 1800;
	public string version = "1";
	public bool maintenance;
	public readonly HashSet<string> blacklist = new HashSet<string>();
	const string Root = "/faas/v1";
	public readonly string BaseAPI;
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, string> refCodes = new Dictionary<string, string>();
	readonly List<(string user, string device, int amount, DateTime time)> payments = new List<(string, string, int, DateTime)>();

	public RewardsServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		BaseAPI = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + Root;
		probe.Stop();
		listener.Prefixes.Add(BaseAPI + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose() { listener.Close(); }

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			NameValueCollection fields = context.Request.QueryString;
			if (context.Request.HttpMethod == "POST")
				fields = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
			object answer;
			lock (payments)
				answer = Answer(context.Request.Url.AbsolutePath.Substring(Root.Length), fields);
			if (answer == null)
				context.Response.StatusCode = 404;
			byte[] body = Encoding.UTF8.GetBytes(JsonMapper.ToJson(answer));
			context.Response.ContentType = "application/json";
			context.Response.KeepAlive = false;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	object Answer(string path, NameValueCollection fields)
	{
		string user = fields["user"] ?? string.Empty, device = fields["device_id"] ?? string.Empty;
		int blacklisted = blacklist.Contains(user) ? 1 : 0;
		(int left, int wait) = Tickets(device);
		switch (path)
		{
			case "/Version":
				return new { version };
			case "/RandomValueSpec":
				return new[] { new { values = new[] { new { p = 0.6, r = 10 }, new { p = 0.3, r = 50 }, new { p = 0.1, r = 100 } } } };
			case "/CheckUser":
				string error = maintenance ? "System under maintenance" : user == string.Empty ? "A user is required" : null;
				if (error == null && !refCodes.ContainsKey(user))
					refCodes[user] = "PH" + (1000 + refCodes.Count);
				return new { blacklist = blacklisted, error_message = error, ref_code = RefCode(user), fb_link = Link(user), tickets_remaining_device = left, time_remaining_device = wait, payments = Paid(user).Count() };
			case "/Payment":
				if (left == 0 || blacklisted == 1)
					return new { success = 0, error_message = blacklisted == 1 ? "Payments are disabled for this user" : "No claims left on this device", blacklist = blacklisted };
				payments.Add((user, device, int.Parse(fields["amount"]), DateTime.UtcNow));
				(left, wait) = Tickets(device);
				return new { success = 1, referal = string.Empty, fb_link = Link(user), status = "paid", ref_code = RefCode(user), tickets_remaining_device = left, time_remaining_device = wait, payments = Paid(user).Count() };
			case "/Ranking":
				if (!refCodes.ContainsKey(user))
					return new { success = 0, error_message = "Unknown user " + user };
				var ranks = refCodes.Keys.Select(u => new { username = u, amount = Paid(u).Sum(p => p.amount) }).OrderByDescending(r => r.amount).ThenBy(r => r.username).ToList();
				int position = ranks.FindIndex(r => r.username == user);
				var near = ranks.Select((r, i) => new { position = i + 1, r.username, r.amount }).Skip(Math.Max(0, Math.Min(position - 5, ranks.Count - 10))).Take(10);
				return new { success = 1, earned_today = Paid(user).Where(p => p.time.Date == DateTime.UtcNow.Date).Sum(p => p.amount), earned_all_time = ranks[position].amount, player_position = position + 1, earned_by_referrals_today = 0, earned_by_referrals_all_time = 0, near_players = near.ToArray() };
		}
		return null;
	}

	IEnumerable<(string user, string device, int amount, DateTime time)> Paid(string user) => payments.Where(p => p.user == user);

	string RefCode(string user) => refCodes.TryGetValue(user, out string code) ? code : string.Empty;

	string Link(string user) => BaseAPI + "/invite?ref=" + RefCode(user);

	/// <summary>The device's tickets left in the last cooldown seconds, and the whole seconds until the oldest of them frees one.</summary>
	(int, int) Tickets(string device)
	{
		DateTime now = DateTime.UtcNow;
		var recent = payments.Where(p => p.device == device && (now - p.time).TotalSeconds < cooldown).ToList();
		int left = 3 - recent.Count;
		return (left, left > 0 ? 0 : (int)Math.Ceiling(cooldown - (now - recent[0].time).TotalSeconds));
	}
}
