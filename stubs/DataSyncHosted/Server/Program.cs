// Stand-in for the DataSync Hosted (DSH) server, which is the maker's: a small HTTP server on
// 127.0.0.1 for the calls of the client stand-in (stubs/DataSyncHosted/Client), plus a few for a
// person. It keeps everything in memory, starting from a seed file:
//   { "AccessTokens": [ "<guid>", ... ], "Sites": [ "A", ... ] }
// and plays the DataSync server's part of a sync: a "SyncAvailable" server notification naming a
// site whose latest "out" sync has data makes an "in" sync for that site, whose data is a zip
// holding svr_result.txt (first line 1 when the uploaded zip opened and held files, -1 when it
// did not open, -2 when it was empty; then the names of the files received), and a
// "SyncAvailable" notification for that client.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DataSyncHostedData;
using Newtonsoft.Json;

namespace DataSyncHostedServer
{
	class Seed
	{
		public List<Guid> AccessTokens { get; set; } = new List<Guid>();
		public List<string> Sites { get; set; } = new List<string>();
	}

	class Program
	{
		private static Seed seed;
		private static readonly Dictionary<string, Client> clients = new Dictionary<string, Client>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, EntitySyncConfigsModel> syncConfigs = new Dictionary<string, EntitySyncConfigsModel>(StringComparer.OrdinalIgnoreCase);
		private static readonly List<Notification> notifications = new List<Notification>();
		private static readonly List<SyncHistory> syncHistories = new List<SyncHistory>();
		private static readonly Dictionary<Guid, byte[]> syncData = new Dictionary<Guid, byte[]>();
		private static readonly HashSet<Guid> answered = new HashSet<Guid>();
		private static readonly List<Log> logs = new List<Log>();

		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: DataSyncHostedServer <port> <seed file>");
				return 2;
			}
			seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(args[1]));
			foreach (var site in seed.Sites)
			{
				clients[site] = new Client { Id = Guid.NewGuid(), Name = site, Site = site, Type = "Client", AllowSync = "True", AccessToken = seed.AccessTokens.FirstOrDefault() };
			}

			var listener = new HttpListener();
			listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
			listener.Start();
			Console.WriteLine($"DataSync Hosted stand-in listening on http://127.0.0.1:{args[0]}/ with {seed.Sites.Count} site(s)");
			while (true)
			{
				var context = listener.GetContext();
				int status;
				object result;
				try
				{
					status = Handle(context.Request, out result);
				}
				catch (Exception ex)
				{
					status = 500;
					result = ex.Message;
				}
				Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {status}");
				var body = result is byte[] ? (byte[])result : result == null ? new byte[0] : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
				try
				{
					context.Response.StatusCode = result == null && status == 200 ? 204 : status;
					context.Response.ContentType = result is byte[] ? "application/octet-stream" : "application/json";
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
				catch (ObjectDisposedException)
				{
					// HttpListener has already answered this request itself (411 for a POST without a length).
				}
			}
		}

		private static T Read<T>(HttpListenerRequest request)
		{
			using (var reader = new StreamReader(request.InputStream))
			{
				return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
			}
		}

		private static bool Known(string token)
		{
			return Guid.TryParse(token, out var guid) && seed.AccessTokens.Contains(guid);
		}

		/// <summary>
		/// Answers one request: the status code, and the result (JSON, bytes, or null for no content).
		/// </summary>
		private static int Handle(HttpListenerRequest request, out object result)
		{
			result = null;
			var path = request.Url.AbsolutePath.TrimEnd('/');
			var route = request.HttpMethod + " " + path;
			Match match;

			if ((match = Regex.Match(route, "^GET /api/AccessTokens/([^/]+)$")).Success)
			{
				if (!Known(match.Groups[1].Value))
				{
					return 404;
				}
				result = new AccessTokenModel { AccessToken = Guid.Parse(match.Groups[1].Value) };
				return 200;
			}
			if (route == "GET /api/State")
			{
				result = new { AccessTokens = seed.AccessTokens, Clients = clients.Values, SyncConfigs = syncConfigs.Values, Notifications = notifications, SyncHistories = syncHistories, Logs = logs.Select(l => new { l.EntityId, l.TimeUpdated, Size = l.Data.Length }) };
				return 200;
			}
			if (!Known(request.QueryString["token"] ?? request.Headers["AccessToken"]))
			{
				return 401;
			}

			if ((match = Regex.Match(route, "^(GET|PUT|POST) /api/Clients/([^/]+)(/.*)?$")).Success || route == "PUT /api/Clients")
			{
				var site = match.Success ? Uri.UnescapeDataString(match.Groups[2].Value) : null;
				var rest = match.Success ? match.Groups[3].Value : string.Empty;
				if (site == null)
				{
					var update = Read<Client>(request);
					if (!clients.ContainsKey(update.Site ?? string.Empty))
					{
						return 404;
					}
					clients[update.Site] = update;
					update.LastUpdate = DateTimeOffset.Now;
					return 200;
				}
				if (!clients.TryGetValue(site, out var client))
				{
					return 404;
				}
				if (request.HttpMethod == "GET" && rest == string.Empty)
				{
					result = client;
					return 200;
				}
				if (request.HttpMethod == "PUT" && rest == "/SyncConfigs")
				{
					syncConfigs[site] = new EntitySyncConfigsModel { EntityId = client.Id, Configs = JsonConvert.SerializeObject(Read<List<SyncConfig>>(request)) };
					return 200;
				}
				if (request.HttpMethod == "PUT" && rest == "/Logs")
				{
					var data = new MemoryStream();
					request.InputStream.CopyTo(data);
					logs.Add(new Log { EntityId = client.Id, Data = data.ToArray() });
					return 200;
				}
				if (request.HttpMethod == "GET" && (match = Regex.Match(rest, "^/Logs/([0-9]+)$")).Success)
				{
					var clientLogs = logs.Where(l => l.EntityId == client.Id).ToList();
					var index = int.Parse(match.Groups[1].Value);
					result = index < clientLogs.Count ? clientLogs[index].Data : null;
					return result == null ? 404 : 200;
				}
				if (request.HttpMethod == "GET" && rest == "/Notifications")
				{
					result = notifications.Where(n => string.Equals(n.DestKey, site, StringComparison.OrdinalIgnoreCase) && (request.QueryString["filter"] != "unhandled" || !n.Handled)).ToList();
					return 200;
				}
				if (request.HttpMethod == "POST" && (match = Regex.Match(rest, "^/Notifications/(SyncNow|SendLogs)$")).Success)
				{
					result = Notify(client, match.Groups[1].Value).Id;
					return 200;
				}
				if ((match = Regex.Match(rest, "^/LatestSync/(in|out)$")).Success)
				{
					var direction = match.Groups[1].Value;
					if (request.HttpMethod == "PUT")
					{
						var history = Read<SyncHistory>(request);
						history.Id = Guid.NewGuid();
						history.Added = DateTimeOffset.Now;
						history.HasData = false;
						SetEnds(history, client, direction);
						syncHistories.Add(history);
						result = history.Id;
						return 200;
					}
					result = Latest(client, direction);
					return result == null ? 404 : 200;
				}
				return 404;
			}
			if (route == "POST /api/Notifications/Handled")
			{
				var ids = Read<List<Guid>>(request);
				foreach (var notification in notifications.Where(n => ids.Contains(n.Id)))
				{
					notification.Handled = true;
				}
				return 200;
			}
			if ((match = Regex.Match(route, "^(GET|PUT) /api/SyncHistories/([^/]+)/Data$")).Success)
			{
				var history = syncHistories.FirstOrDefault(h => h.Id.ToString() == match.Groups[2].Value);
				if (history == null)
				{
					return 404;
				}
				if (request.HttpMethod == "PUT")
				{
					var data = new MemoryStream();
					request.InputStream.CopyTo(data);
					syncData[history.Id] = data.ToArray();
					history.HasData = true;
					return 200;
				}
				result = history.HasData ? syncData[history.Id] : null;
				return 200;
			}
			if (route == "POST /api/Servers/Notifications")
			{
				var notification = Read<Notification>(request);
				if (notification.Type == "SyncAvailable" && clients.TryGetValue(notification.Data ?? string.Empty, out var client))
				{
					var uploaded = Latest(client, "out");
					if (uploaded != null && uploaded.HasData && answered.Add(uploaded.Id))
					{
						SyncIn(client, uploaded);
					}
				}
				return 200;
			}
			return 404;
		}

		private static void SetEnds(SyncHistory history, Client client, string direction)
		{
			if (direction == "out")
			{
				history.SourceKey = client.Site;
				history.SourceName = client.Name;
				history.DestKey = "server";
				history.DestName = "DataSync server";
			}
			else
			{
				history.SourceKey = "server";
				history.SourceName = "DataSync server";
				history.DestKey = client.Site;
				history.DestName = client.Name;
			}
		}

		private static SyncHistory Latest(Client client, string direction)
		{
			return syncHistories.LastOrDefault(h => string.Equals(direction == "out" ? h.SourceKey : h.DestKey, client.Site, StringComparison.OrdinalIgnoreCase));
		}

		private static Notification Notify(Client client, string type)
		{
			var notification = new Notification { Id = Guid.NewGuid(), DestKey = client.Site, DestName = client.Name, Data = client.Site, Type = type, CreationTime = DateTimeOffset.Now };
			notifications.Add(notification);
			return notification;
		}

		/// <summary>
		/// The DataSync server's part: reads the uploaded zip and answers with an "in" sync.
		/// </summary>
		private static void SyncIn(Client client, SyncHistory uploaded)
		{
			var names = new List<string>();
			int result;
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(syncData[uploaded.Id]), ZipArchiveMode.Read))
				{
					names.AddRange(zip.Entries.Where(e => e.Name != string.Empty).Select(e => e.FullName));
				}
				result = names.Count > 0 ? 1 : -2;
			}
			catch (InvalidDataException)
			{
				result = -1;
			}

			var answer = new MemoryStream();
			using (var zip = new ZipArchive(answer, ZipArchiveMode.Create, true))
			using (var writer = new StreamWriter(zip.CreateEntry("svr_result.txt").Open()))
			{
				writer.WriteLine(result);
				foreach (var name in names)
				{
					writer.WriteLine(name);
				}
			}
			var history = new SyncHistory { Id = Guid.NewGuid(), SyncGen = uploaded.SyncGen, Status = result, Message = result > 0 ? "Received " + names.Count + " file(s)" : "Nothing received", Added = DateTimeOffset.Now, HasData = true };
			SetEnds(history, client, "in");
			syncHistories.Add(history);
			syncData[history.Id] = answer.ToArray();
			Notify(client, "SyncAvailable");
		}
	}
}
