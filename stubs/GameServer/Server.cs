// Stands in for the game's server (SpaceClient.SERVER_ADDRESS, and any other address the client
// posts to when the client reaches this stand-in through http_proxy). It is not a rebuild of the
// server: it applies no game rules. It listens on 127.0.0.1, logs each request on one line, and
// answers every command with serverTime, the echoed cmdId, codexVersion and the codex when the
// client's is older, the user and planet of the signed-in commander (from world.json), and
// replies/<cmd>.json merged in; user.planet of a registered commander gives that commander's own
// planet. register and login remember the name and hand back a userKey (changePassword keeps the
// new password and email); a request whose userKey does not match gets the error 996 (no such
// user). In the data files a date may be written {"in": seconds from now}, and a string "$user",
// "$planet" or "$<form field>" is filled in per request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace GameServer {

	public static class Server {
		public const int DEFAULT_PORT = 5080;

		// Error codes as the client reads them (SpaceClient.ERROR_CODE_*, ClientError "code"/"desc").
		public const int ERROR_NO_SUCH_USER = 996;
		public const int ERROR_LOGIN = 1;
		public const int ERROR_REGISTER = 2;

		/// <summary>Where the one-line request log goes; the console unless a test sets it.</summary>
		public static Action<string> Log = Console.WriteLine;

		private class Account {
			public string name;
			public string password;
			public string key;
			public string email;
			public string galaxy;
			public long galaxySaved;
			// The planet's alliance membership as the last alliance.* reply set it (null: none).
			public JsonNode alliance;
		}

		private static readonly object sync = new object();
		private static WebApplication app;
		private static string dataDir;
		private static string usersFile;
		private static Dictionary<string, Account> accounts = new Dictionary<string, Account>();

		/// <summary>
		/// Starts listening on 127.0.0.1:port (0 picks a free port) and returns the port in use.
		/// dataDir holds world.json and replies/ (null: the folder of this assembly). usersFile, when
		/// given, keeps the registered commanders between runs; otherwise they live in memory only.
		/// </summary>
		public static int Start(int port, string dataDir, string usersFile = null) {
			if (app != null) {
				throw new InvalidOperationException("The server stand-in is already running.");
			}
			Server.dataDir = string.IsNullOrEmpty(dataDir) ? AppContext.BaseDirectory : dataDir;
			Server.usersFile = usersFile;
			LoadAccounts();

			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions() { ContentRootPath = Server.dataDir, Args = new string[0] });
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
			app = builder.Build();
			app.Run(Handle);
			app.StartAsync().GetAwaiter().GetResult();

			string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			return new Uri(address).Port;
		}

		public static void Stop() {
			if (app == null) {
				return;
			}
			app.StopAsync().GetAwaiter().GetResult();
			app.DisposeAsync().AsTask().GetAwaiter().GetResult();
			app = null;
		}

		/// <summary>Blocks until the process is asked to stop (Ctrl+C, SIGTERM), then stops.</summary>
		public static void WaitForShutdown() {
			if (app != null) {
				app.Lifetime.ApplicationStopping.WaitHandle.WaitOne();
			}
			Stop();
		}

		private static async Task Handle(HttpContext context) {
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (KeyValuePair<string, StringValues> pair in context.Request.Query) {
				form[pair.Key] = pair.Value.ToString();
			}
			if (context.Request.HasFormContentType) {
				IFormCollection posted = await context.Request.ReadFormAsync();
				foreach (KeyValuePair<string, StringValues> pair in posted) {
					form[pair.Key] = pair.Value.ToString();
				}
			} else if (string.IsNullOrEmpty(context.Request.ContentType)) {
				// A body posted without a content type is read as a urlencoded form.
				string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
				foreach (KeyValuePair<string, StringValues> pair in QueryHelpers.ParseQuery(body)) {
					form[pair.Key] = pair.Value.ToString();
				}
			}

			JsonObject reply = Reply(form);
			LogRequest(context.Request, form, reply);

			context.Response.ContentType = "application/json";
			await context.Response.WriteAsync(reply.ToJsonString(new JsonSerializerOptions() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		/// <summary>
		/// The reply to one request, given its form fields. Always a JSON object; errors are reported
		/// inside it as {"error": {"code", "desc"}}, never by the HTTP status.
		/// </summary>
		private static JsonObject Reply(IDictionary<string, string> form) {
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JsonObject world = ReadJson("world.json") as JsonObject ?? new JsonObject();
			string cmd = Field(form, "cmd");

			JsonObject reply = new JsonObject();
			reply["serverTime"] = Date(now);
			int cmdId;
			if (int.TryParse(Field(form, "cmdId"), out cmdId)) {
				reply["cmdId"] = cmdId;
			}
			int codexVersion = world["codexVersion"] != null ? world["codexVersion"].GetValue<int>() : 1;
			int clientCodexVersion;
			reply["codexVersion"] = codexVersion;
			if (int.TryParse(Field(form, "codexVersion"), out clientCodexVersion) && clientCodexVersion < codexVersion && world["codex"] != null) {
				reply["codex"] = world["codex"].DeepClone();
			}

			Account account = null;
			JsonObject error = null;
			lock (sync) {
				if (cmd == "register") {
					error = Register(Field(form, "registerUsername").Trim(), Field(form, "registerPassword"), out account);
				} else if (cmd == "login") {
					error = Login(Field(form, "loginUsername").Trim(), Field(form, "loginPassword"), out account);
				} else if (cmd.Length > 0 && Field(form, "username").Length > 0) {
					account = Find(Field(form, "username"), Field(form, "userKey"));
					if (account == null) {
						error = Error(ERROR_NO_SUCH_USER, "No such user");
					}
				}

				if (account != null && error == null) {
					if (cmd == "changePassword" && Field(form, "newPassword").Length > 0) {
						account.password = Field(form, "newPassword");
						account.email = Field(form, "newEmail");
						SaveAccounts();
					} else if (cmd == "galaxy.save") {
						account.galaxy = Field(form, "data");
						account.galaxySaved = now;
						SaveAccounts();
					}
				}
			}

			JsonObject extra = null;
			if (error != null) {
				reply["error"] = error;
			} else {
				if (account != null) {
					if (cmd == "register" || cmd == "login") {
						reply["userKey"] = account.key;
						reply["username"] = account.name;
					}
					reply["user"] = UserOf(world, account);
					reply["planet"] = PlanetOf(world, account);
				}
				extra = ReplyFile(cmd);
				if (extra != null) {
					Merge(reply, extra);
				}
				if (cmd == "galaxy.load" && account != null && account.galaxy != null) {
					reply["data"] = account.galaxy;
				}
				// A registered commander's planet is their own, as their planet reply gives it.
				if (cmd == "user.planet") {
					Account owner;
					lock (sync) {
						accounts.TryGetValue(Field(form, "userId").ToLowerInvariant(), out owner);
					}
					if (owner != null) {
						reply["userPlanet"] = PlanetOf(world, owner);
					}
				}
			}
			JsonObject resolved = (JsonObject)Resolve(reply, now, account, form);
			// An alliance.* reply file that sets the planet's alliance (create, join, leave) is the
			// membership after the command: later replies carry it.
			JsonObject replyPlanet = resolved["planet"] as JsonObject;
			if (account != null && cmd.StartsWith("alliance.") && extra != null && extra["planet"] is JsonObject && ((JsonObject)extra["planet"]).ContainsKey("alliance") && replyPlanet != null) {
				lock (sync) {
					account.alliance = replyPlanet["alliance"] == null ? null : replyPlanet["alliance"].DeepClone();
				}
			}
			return resolved;
		}

		private static JsonObject Register(string name, string password, out Account account) {
			account = null;
			if (name.Length == 0 || string.IsNullOrEmpty(password)) {
				return Error(ERROR_REGISTER, "Please enter a commander name and a password.");
			}
			if (accounts.ContainsKey(name.ToLowerInvariant())) {
				return Error(ERROR_REGISTER, "That commander name is taken.");
			}
			account = new Account() { name = name, password = password, key = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16)) };
			accounts[name.ToLowerInvariant()] = account;
			SaveAccounts();
			return null;
		}

		private static JsonObject Login(string name, string password, out Account account) {
			if (!accounts.TryGetValue(name.ToLowerInvariant(), out account) || account.password != password) {
				account = null;
				return Error(ERROR_LOGIN, "Wrong commander name or password.");
			}
			return null;
		}

		/// <summary>The account whose key matches: userKey = lower-case hex MD5 of (key + username).</summary>
		private static Account Find(string username, string userKey) {
			Account account;
			if (!accounts.TryGetValue(username.ToLowerInvariant(), out account)) {
				return null;
			}
			string expected = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(account.key + username)));
			return expected == userKey.ToLowerInvariant() ? account : null;
		}

		private static JsonObject Error(int code, string description) {
			return new JsonObject() { ["code"] = code, ["desc"] = description };
		}

		private static string PlanetId(Account account) {
			return "planet-" + account.name.ToLowerInvariant();
		}

		private static JsonObject UserOf(JsonObject world, Account account) {
			JsonObject user = world["user"] != null ? (JsonObject)world["user"].DeepClone() : new JsonObject();
			user["_id"] = account.name.ToLowerInvariant();
			user["username"] = account.name;
			user["planet"] = PlanetId(account);
			if (!string.IsNullOrEmpty(account.email)) {
				user["email"] = account.email;
			}
			return user;
		}

		private static JsonObject PlanetOf(JsonObject world, Account account) {
			JsonObject planet = world["planet"] != null ? (JsonObject)world["planet"].DeepClone() : new JsonObject();
			planet["_id"] = PlanetId(account);
			planet["o"] = account.name.ToLowerInvariant();
			if (account.alliance != null) {
				planet["alliance"] = account.alliance.DeepClone();
			}
			// A saved galaxy map is offered for loading from the date it was saved.
			if (account.galaxy != null) {
				planet["mapSave"] = Date(account.galaxySaved);
			}
			return planet;
		}

		private static JsonObject ReplyFile(string cmd) {
			// Only plain command names map to a file (no paths).
			if (cmd.Length == 0 || cmd.StartsWith(".") || cmd.Any(c => !(char.IsLetterOrDigit(c) || c == '.' || c == '_' || c == '-'))) {
				return null;
			}
			return ReadJson(Path.Combine("replies", cmd + ".json")) as JsonObject;
		}

		private static JsonNode ReadJson(string relativePath) {
			string path = Path.Combine(dataDir ?? AppContext.BaseDirectory, relativePath);
			return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) : null;
		}

		/// <summary>Objects are merged key by key; any other value, or a date written {"in": seconds}, replaces the one in target.</summary>
		private static void Merge(JsonObject target, JsonObject source) {
			foreach (KeyValuePair<string, JsonNode> pair in source) {
				JsonObject targetChild = target[pair.Key] as JsonObject;
				JsonObject sourceChild = pair.Value as JsonObject;
				if (targetChild != null && sourceChild != null && !(sourceChild.Count == 1 && sourceChild["in"] is JsonValue)) {
					Merge(targetChild, sourceChild);
				} else {
					target[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
				}
			}
		}

		/// <summary>A MongoDate as the client reads it.</summary>
		private static JsonObject Date(long sec) {
			return new JsonObject() { ["sec"] = sec, ["usec"] = 0 };
		}

		/// <summary>
		/// A copy of node in which every date written in the data files as {"in": seconds} becomes the
		/// date that many seconds from now (negative: in the past), the strings "$user" and "$planet" the
		/// signed-in commander's user id and planet id, and any other "$field" the posted form field of
		/// that name (e.g. "$search", "$name").
		/// </summary>
		private static JsonNode Resolve(JsonNode node, long now, Account account, IDictionary<string, string> form) {
			JsonObject obj = node as JsonObject;
			if (obj != null) {
				if (obj.Count == 1 && obj["in"] is JsonValue) {
					return Date(now + (long)obj["in"].GetValue<double>());
				}
				JsonObject copy = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> pair in obj) {
					copy[pair.Key] = Resolve(pair.Value, now, account, form);
				}
				return copy;
			}
			JsonArray array = node as JsonArray;
			if (array != null) {
				JsonArray copy = new JsonArray();
				foreach (JsonNode item in array) {
					copy.Add(Resolve(item, now, account, form));
				}
				return copy;
			}
			if (node == null) {
				return null;
			}
			string text;
			if (node is JsonValue && ((JsonValue)node).TryGetValue<string>(out text) && text.StartsWith("$")) {
				string name = text.Substring(1);
				if (account != null && name == "user") {
					return JsonValue.Create(account.name.ToLowerInvariant());
				} else if (account != null && name == "planet") {
					return JsonValue.Create(PlanetId(account));
				} else if (form.ContainsKey(name)) {
					return JsonValue.Create(Field(form, name));
				}
			}
			return node.DeepClone();
		}

		private static string Field(IDictionary<string, string> form, string name) {
			string value;
			return form.TryGetValue(name, out value) && value != null ? value : string.Empty;
		}

		private static void LogRequest(HttpRequest request, Dictionary<string, string> form, JsonObject reply) {
			StringBuilder line = new StringBuilder();
			line.Append("[GameServer] ").Append(request.Method).Append(' ').Append(request.Host.Value).Append(request.Path.Value);
			line.Append(" cmd=").Append(Field(form, "cmd"));
			foreach (KeyValuePair<string, string> pair in form) {
				if (pair.Key == "cmd") {
					continue;
				}
				string value = pair.Key.ToLowerInvariant().Contains("password") ? "***" : pair.Value;
				line.Append(' ').Append(pair.Key).Append('=').Append(value.Replace("\r", "\\r").Replace("\n", "\\n"));
			}
			JsonObject error = reply["error"] as JsonObject;
			if (error != null) {
				line.Append(" -> error ").Append(error["code"].ToJsonString());
			}
			Log(line.ToString());
		}

		private static void LoadAccounts() {
			accounts = new Dictionary<string, Account>();
			if (string.IsNullOrEmpty(usersFile) || !File.Exists(usersFile)) {
				return;
			}
			JsonObject saved = JsonNode.Parse(File.ReadAllText(usersFile)) as JsonObject;
			foreach (KeyValuePair<string, JsonNode> pair in saved) {
				accounts[pair.Key] = new Account() {
					name = (string)pair.Value["name"],
					password = (string)pair.Value["password"],
					key = (string)pair.Value["key"],
					email = (string)pair.Value["email"],
					galaxy = (string)pair.Value["galaxy"],
					galaxySaved = pair.Value["galaxySaved"] != null ? (long)pair.Value["galaxySaved"] : 0
				};
			}
		}

		private static void SaveAccounts() {
			if (string.IsNullOrEmpty(usersFile)) {
				return;
			}
			JsonObject saved = new JsonObject();
			foreach (KeyValuePair<string, Account> pair in accounts) {
				saved[pair.Key] = new JsonObject() { ["name"] = pair.Value.name, ["password"] = pair.Value.password, ["key"] = pair.Value.key, ["email"] = pair.Value.email, ["galaxy"] = pair.Value.galaxy, ["galaxySaved"] = pair.Value.galaxySaved };
			}
			File.WriteAllText(usersFile, saved.ToJsonString());
		}
	}
}
