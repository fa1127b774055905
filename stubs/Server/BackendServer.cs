// Stand-in for the CaldeTo backend API (the service behind https://api.grocery-app.example/apps/).
// A loopback ASP.NET Core server that keeps its data in memory, seeded from seed.json beside it,
// and answers the routes the client library sends under /apps/ with {Error, Message, Data}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    /// <summary>
    /// The backend replacement. Start it with <see cref="StartAsync"/>; dispose it to stop.
    /// </summary>
    public sealed partial class BackendServer : IAsyncDisposable
    {
        /// <summary>
        /// One request as the server saw it, kept for tests and the device host.
        /// </summary>
        public sealed class RecordedRequest
        {
            public string Method { get; set; }
            public string Path { get; set; }
            public int Status { get; set; }
            public Dictionary<string, string> Headers { get; set; }
        }

        /// <summary>
        /// Who may call a route: anyone, a signed-in user, or a user with a staff role.
        /// </summary>
        enum Access
        {
            Public,
            User,
            Staff
        }

        /// <summary>
        /// What a handler sees of a request.
        /// </summary>
        sealed class Call
        {
            public string[] Args;
            public JToken Body;
            public Dictionary<string, string> Fields;
            public JObject User;
            public string Geo;

            /// <summary>
            /// A query-string or form value, by case-insensitive name; null when absent.
            /// </summary>
            public string this[string name] => Fields.TryGetValue(name, out var v) ? v : null;

            public string UserId => User == null ? null : (string)User["Profile"]["Id"];
        }

        /// <summary>
        /// A reply: HTTP status and JSON body.
        /// </summary>
        sealed class Reply
        {
            public int Status = 200;
            public JToken Body;
        }

        sealed class Route
        {
            public string Verb;
            public string[] Parts;
            public Access Access;
            public Func<Call, Reply> Handler;
        }

        readonly object sync = new object();
        readonly List<Route> routes = new List<Route>();
        readonly List<RecordedRequest> requests = new List<RecordedRequest>();
        readonly Dictionary<string, (string UserId, DateTime Expires)> accessTokens = new Dictionary<string, (string, DateTime)>();
        readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();
        readonly Random random = new Random();
        JObject db;
        WebApplication app;

        /// <summary>
        /// The port the server listens on (127.0.0.1).
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// The base URL the app's API-URL setting takes: http://127.0.0.1:PORT/apps/.
        /// </summary>
        public string ApiUrl => "http://127.0.0.1:" + Port + "/apps/";

        /// <summary>
        /// How long an issued access token is accepted. Starts from Settings.TokenLifetimeSeconds.
        /// </summary>
        public TimeSpan TokenLifetime { get; set; }

        /// <summary>
        /// The last text message (SMS) the server would have sent, e.g. a phone verification code.
        /// </summary>
        public string LastTextMessage { get; private set; }

        /// <summary>
        /// The requests received so far (the last thousand), oldest first (a copy).
        /// </summary>
        public IReadOnlyList<RecordedRequest> Requests
        {
            get
            {
                lock (sync)
                {
                    return requests.ToList();
                }
            }
        }

        BackendServer()
        {
        }

        /// <summary>
        /// Starts the server on 127.0.0.1:port (0 picks a free port) with data from seedPath
        /// (default: seed.json beside this assembly).
        /// </summary>
        public static async Task<BackendServer> StartAsync(int port, string seedPath = null)
        {
            var server = new BackendServer();
            seedPath = seedPath ?? Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "seed.json");
            server.Load(File.ReadAllText(seedPath));
            server.MapRoutes();

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            server.app = builder.Build();
            server.app.Run(server.HandleAsync);
            await server.app.StartAsync();
            server.Port = new Uri(server.app.Urls.First()).Port;
            return server;
        }

        /// <summary>
        /// Completes when the process is asked to stop (Ctrl+C or SIGTERM).
        /// </summary>
        public Task WaitForShutdownAsync()
        {
            return app.WaitForShutdownAsync();
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (app != null)
            {
                await app.StopAsync();
                await app.DisposeAsync();
                app = null;
            }
        }

        /// <summary>
        /// Reads the seed: order and transaction "DaysAgo" values become dates relative to now, and
        /// each order's Can* flags follow its status.
        /// </summary>
        void Load(string json)
        {
            db = JObject.Parse(json);
            TokenLifetime = TimeSpan.FromSeconds((int)db["Settings"]["TokenLifetimeSeconds"]);
            foreach (var o in db.SelectTokens("Orders[*]").Concat(db.SelectTokens("Orders[*].Transactions[*]")).Cast<JObject>().ToList())
            {
                var when = DateTime.UtcNow.AddDays(-(double)o["DaysAgo"]);
                o.Remove("DaysAgo");
                o["Date"] = when;
                if (o["Items"] != null)
                {
                    o["DesiredDateTime"] = when;
                    o["ActualTime"] = when;
                    Flags(o);
                }
            }
        }

        /// <summary>
        /// Adds a route; pattern is the path after /apps/.
        /// </summary>
        void Map(string verb, string pattern, Access access, Func<Call, Reply> handler)
        {
            routes.Add(new Route { Verb = verb, Parts = pattern.Split('/'), Access = access, Handler = handler });
        }

        /// <summary>
        /// Matches a route (case-insensitive; "{x}" takes one segment, "{x?}" an optional last one),
        /// checks the bearer token, runs the handler under one lock and writes the reply.
        /// </summary>
        async Task HandleAsync(HttpContext ctx)
        {
            var req = ctx.Request;
            var headers = req.Headers.ToDictionary(h => h.Key, h => h.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var q in req.Query)
            {
                fields[q.Key] = q.Value.ToString();
            }
            JToken body = null;
            if (req.HasFormContentType)
            {
                foreach (var f in await req.ReadFormAsync())
                {
                    fields[f.Key] = f.Value.ToString();
                }
            }
            else
            {
                var text = await new StreamReader(req.Body).ReadToEndAsync();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    try
                    {
                        body = JToken.Parse(text);
                    }
                    catch (JsonException)
                    {
                        body = null;
                    }
                }
            }

            var path = req.Path.Value ?? "";
            Reply reply;
            lock (sync)
            {
                reply = Dispatch(req.Method, path, headers, fields, body);
                requests.Add(new RecordedRequest { Method = req.Method, Path = path + req.QueryString, Status = reply.Status, Headers = headers });
                if (requests.Count > 1000)
                {
                    requests.RemoveAt(0);
                }
            }
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.Body.ToString(Formatting.None));
        }

        Reply Dispatch(string method, string path, Dictionary<string, string> headers, Dictionary<string, string> fields, JToken body)
        {
            const string prefix = "/apps/";
            if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return Fail("No route " + path, 404);
            }
            var segs = path.Substring(prefix.Length).TrimEnd('/').Split('/');
            foreach (var route in routes)
            {
                var args = Match(route, method, segs);
                if (args == null)
                {
                    continue;
                }
                var call = new Call { Args = args, Body = body, Fields = fields, Geo = headers.TryGetValue("X-Geo-Location", out var g) ? g : null };
                if (headers.TryGetValue("Authorization", out var auth) && auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    var token = auth.Substring(7).Trim();
                    if (!accessTokens.TryGetValue(token, out var t) || t.Expires < DateTime.UtcNow)
                    {
                        return Fail("Authorization has been denied for this request.", 401);
                    }
                    call.User = UserById(t.UserId);
                }
                if (route.Access != Access.Public && call.User == null)
                {
                    return Fail("Authorization has been denied for this request.", 401);
                }
                if (route.Access == Access.Staff && !IsStaff(call.User))
                {
                    return Fail("This account has no staff role.", 403);
                }
                try
                {
                    return route.Handler(call);
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is NullReferenceException || ex is OverflowException)
                {
                    return Fail("Bad request: " + ex.Message, 400);
                }
                catch (Exception ex)
                {
                    return Fail("Server error: " + ex.Message, 500);
                }
            }
            return Fail("No route " + method + " " + path, 404);
        }

        static string[] Match(Route route, string method, string[] segs)
        {
            if (!string.Equals(route.Verb, method, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            var parts = route.Parts;
            var optional = parts[parts.Length - 1].EndsWith("?}");
            if (segs.Length != parts.Length && !(optional && segs.Length == parts.Length - 1))
            {
                return null;
            }
            var args = new List<string>();
            for (int i = 0; i < parts.Length; i++)
            {
                var value = i < segs.Length ? Uri.UnescapeDataString(segs[i]) : "";
                if (parts[i].StartsWith("{"))
                {
                    args.Add(value);
                }
                else if (!string.Equals(parts[i], value, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            return args.ToArray();
        }

        // ---- replies ----

        static Reply Ok(JToken data = null, string message = null)
        {
            return new Reply { Body = new JObject { ["Error"] = null, ["Message"] = message, ["Data"] = data } };
        }

        /// <summary>
        /// A refusal carrying its Error text. It answers 200 unless a status is given: endpoints
        /// whose app caller reads only the HTTP status give an error status.
        /// </summary>
        static Reply Fail(string error, int status = 200)
        {
            return new Reply { Status = status, Body = new JObject { ["Error"] = error, ["Message"] = null, ["Data"] = null } };
        }

        /// <summary>
        /// One page of a list as {HasNext, Results}; page is zero-based.
        /// </summary>
        static JObject Page(IEnumerable<JToken> all, int page = 0, int size = int.MaxValue)
        {
            var list = all.ToList();
            var skip = (long)page * size;
            var results = list.Skip((int)Math.Min(skip, list.Count)).Take(size).ToList();
            return new JObject { ["HasNext"] = skip + results.Count < list.Count, ["Results"] = new JArray(results) };
        }

        // ---- data helpers ----

        /// <summary>
        /// A top-level list of the data, created empty when the seed has none (tickets, claims, logs).
        /// </summary>
        JArray Arr(string name) => (JArray)(db[name] ?? (db[name] = new JArray()));

        /// <summary>
        /// The per-user list under a keyed section (Cards, Locations, Notifications), created empty.
        /// </summary>
        JArray UserList(string section, string userId)
        {
            var map = (JObject)db[section];
            if (map[userId] == null)
            {
                map[userId] = new JArray();
            }
            return (JArray)map[userId];
        }

        static string S(JToken o, string name) => (string)((o as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase));

        static decimal D(JToken o, string name)
        {
            var v = (o as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return v == null || v.Type == JTokenType.Null ? 0m : (decimal)v;
        }

        static bool B(JToken o, string name)
        {
            var v = (o as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return v != null && v.Type == JTokenType.Boolean && (bool)v;
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        string NewId(string prefix) => prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        JObject UserById(string id) => Arr("Users").Cast<JObject>().FirstOrDefault(u => (string)u["Profile"]["Id"] == id);

        JObject Business(string id) => Arr("Businesses").Cast<JObject>().FirstOrDefault(b => Same((string)b["Id"], id));

        /// <summary>
        /// A store location by id, with its business; nulls when unknown.
        /// </summary>
        (JObject Business, JObject Location) StoreLocation(string locationId)
        {
            foreach (JObject b in Arr("Businesses"))
            {
                foreach (JObject l in (JArray)b["Locations"])
                {
                    if (Same((string)l["Id"], locationId))
                    {
                        return (b, l);
                    }
                }
            }
            return (null, null);
        }

        JObject MenuItem(string id) => Arr("MenuItems").Cast<JObject>().FirstOrDefault(i => Same((string)i["objectId"], id));

        JObject Order(string idOrCode) => Arr("Orders").Cast<JObject>().FirstOrDefault(o => Same((string)o["Id"], idOrCode) || Same((string)o["ConfirmationCode"], idOrCode));

        /// <summary>
        /// An order the caller may see: the customer's own, or any for staff.
        /// </summary>
        JObject OrderFor(Call c, string idOrCode)
        {
            var o = Order(idOrCode);
            if (o == null || ((string)o["CustomerId"] != c.UserId && !IsStaff(c.User)))
            {
                return null;
            }
            return o;
        }

        static bool IsStaff(JObject user) => user != null && ((JArray)user["Profile"]["Roles"]).Any(r => (string)r != "User" && (string)r != "Claim");

        /// <summary>
        /// A menu item as the caller sees it: a copy with isFavorite/IsWishList and the business name set.
        /// </summary>
        JObject ItemView(JObject item, Call c)
        {
            var copy = (JObject)item.DeepClone();
            var id = (string)item["objectId"];
            copy["isFavorite"] = c.User != null && ((JArray)c.User["Favorites"]).Any(f => (string)f == id);
            copy["IsWishList"] = c.User != null && ((JArray)c.User["Wishlist"]).Any(f => (string)f == id);
            copy["businessName"] = (string)Business((string)item["businessId"])?["Name"];
            return copy;
        }

        /// <summary>
        /// Great-circle distance in miles.
        /// </summary>
        static double Miles(double lat1, double lon1, double lat2, double lon2)
        {
            const double r = 3958.8;
            double rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
            return 2 * r * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>
        /// Parses a coordinate written with either decimal separator.
        /// </summary>
        static double Coord(string s) => double.Parse(s.Trim().Replace(',', '.'), CultureInfo.InvariantCulture);

        /// <summary>
        /// The X-Geo-Location header ("lat, lon", either decimal separator), or null.
        /// </summary>
        static (double Lat, double Lon)? ParseGeo(string geo)
        {
            if (string.IsNullOrEmpty(geo))
            {
                return null;
            }
            var parts = geo.Split(new[] { ", " }, StringSplitOptions.None);
            if (parts.Length != 2)
            {
                parts = geo.Split(',');
            }
            try
            {
                return parts.Length == 2 ? (Coord(parts[0]), Coord(parts[1])) : ((double, double)?)null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// A random token of url-safe characters.
        /// </summary>
        static string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        /// <summary>
        /// Writes to the console what a real backend would text to the user.
        /// </summary>
        void SendText(JObject user, string text)
        {
            LastTextMessage = text;
            Console.WriteLine("[SMS to " + (string)user["Profile"]["PhoneNumber"] + "] " + text);
        }
    }
}
