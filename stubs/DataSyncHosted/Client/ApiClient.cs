// Stand-in for the generated client of the DataSync Hosted (DSH) server, which is the maker's:
// the calls 002_HostedInterface makes, over HTTP with JSON to the server stand-in beside it
// (stubs/DataSyncHosted/Server). Every request carries the access token in the header
// "AccessToken"; an answer other than 2xx throws SwaggerException with its status code, and
// 204 (no content) gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DataSyncHostedData;
using Newtonsoft.Json;

namespace DataSyncHostedClient
{
	public class SwaggerException : Exception
	{
		public SwaggerException(string message, int statusCode, string response) : base(message)
		{
			StatusCode = statusCode;
			Response = response;
		}

		public int StatusCode { get; private set; }

		public string Response { get; private set; }
	}

	public class ApiClient
	{
		private static readonly HttpClient http = new HttpClient();
		private readonly string baseUrl;
		private readonly Guid accessToken;

		public ApiClient(string baseUrl, Guid accessToken)
		{
			this.baseUrl = baseUrl.Trim().TrimEnd('/');
			this.accessToken = accessToken;
		}

		public Task<AccessTokenModel> AccessTokensGet(Guid token)
		{
			return Send<AccessTokenModel>(HttpMethod.Get, $"api/AccessTokens/{token}", null, default(CancellationToken));
		}

		public Task<Client> ClientsGetBySite(Guid token, string site)
		{
			return Send<Client>(HttpMethod.Get, $"api/Clients/{Escape(site)}?token={token}", null, default(CancellationToken));
		}

		public Task ClientsAddOrUpdate(Guid token, Client client)
		{
			return Send<object>(HttpMethod.Put, $"api/Clients?token={token}", Json(client), default(CancellationToken));
		}

		public Task ClientsAddOrUpdateClientSideSyncConfigs(Guid token, string site, IEnumerable<SyncConfig> configs)
		{
			return Send<object>(HttpMethod.Put, $"api/Clients/{Escape(site)}/SyncConfigs?token={token}", Json(configs), default(CancellationToken));
		}

		public Task<List<Notification>> ClientsGetNotifications(Guid token, string site, string filter, CancellationToken cancellationToken)
		{
			return Send<List<Notification>>(HttpMethod.Get, $"api/Clients/{Escape(site)}/Notifications?token={token}&filter={Escape(filter)}", null, cancellationToken);
		}

		public Task NotificationsMarkIdsAsHandled(IEnumerable<Guid> ids, CancellationToken cancellationToken)
		{
			return Send<object>(HttpMethod.Post, "api/Notifications/Handled", Json(ids), cancellationToken);
		}

		public Task<Guid> ClientsAddOrUpdateLatestSync(Guid token, string site, string direction, SyncHistory syncHistory)
		{
			return Send<Guid>(HttpMethod.Put, $"api/Clients/{Escape(site)}/LatestSync/{Escape(direction)}?token={token}", Json(syncHistory), default(CancellationToken));
		}

		public Task<SyncHistory> ClientsGetLatestSync(Guid token, string site, string direction)
		{
			return Send<SyncHistory>(HttpMethod.Get, $"api/Clients/{Escape(site)}/LatestSync/{Escape(direction)}?token={token}", null, default(CancellationToken));
		}

		public Task SyncHistoriesAddOrUpdateData(Guid id, Stream data)
		{
			return Send<object>(HttpMethod.Put, $"api/SyncHistories/{id}/Data", new StreamContent(data), default(CancellationToken));
		}

		/// <summary>
		/// Stores a zip of the client's log files on the server, as that client's Log.
		/// </summary>
		public Task ClientsAddLog(Guid token, string site, Stream data)
		{
			return Send<object>(HttpMethod.Put, $"api/Clients/{Escape(site)}/Logs?token={token}", new StreamContent(data), default(CancellationToken));
		}

		public Task<byte[]> SyncHistoriesGetData(Guid id)
		{
			return Send<byte[]>(HttpMethod.Get, $"api/SyncHistories/{id}/Data", null, default(CancellationToken));
		}

		public Task ServersAddOrUpdateNotifications(Guid token, Notification notification)
		{
			return Send<object>(HttpMethod.Post, $"api/Servers/Notifications?token={token}", Json(notification), default(CancellationToken));
		}

		private static string Escape(string text)
		{
			return Uri.EscapeDataString(text ?? string.Empty);
		}

		private static HttpContent Json(object value)
		{
			return new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
		}

		private async Task<T> Send<T>(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
		{
			var request = new HttpRequestMessage(method, baseUrl + "/" + path) { Content = content };
			request.Headers.Add("AccessToken", accessToken.ToString());
			using (var response = await http.SendAsync(request, cancellationToken).ConfigureAwait(false))
			{
				var body = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					throw new SwaggerException($"The HTTP status code of the response was not expected ({(int)response.StatusCode}).", (int)response.StatusCode, Encoding.UTF8.GetString(body));
				}
				if (response.StatusCode == HttpStatusCode.NoContent)
				{
					return default(T);
				}
				if (typeof(T) == typeof(byte[]))
				{
					return (T)(object)body;
				}
				return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(body));
			}
		}
	}
}
