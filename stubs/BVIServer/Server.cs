// Stand-in for the app's web service (the /Plugins/BVI/*.ashx handlers), which can't be had here:
// a small working replacement on HttpListener at 127.0.0.1. Users, tokens and scores live in
// memory; the lifestyle items, feelings, Facebook settings and recommendations come from data.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace BVIServer
{
	public class Server
	{
		class User
		{
			public string Password;
			public double Timezone;
			public readonly List<KeyValuePair<DateTime, double>> Scores = new List<KeyValuePair<DateTime, double>>();
			public DateTime Local(DateTime utc) { return utc.AddHours(Timezone); }
		}

		private readonly Dictionary<string, User> users = new Dictionary<string, User>();
		private readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
		private readonly JsonObject data;
		private readonly string folder = AppContext.BaseDirectory;
		private HttpListener listener;

		public Server()
		{
			data = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "data.json"))).AsObject();
		}

		/// <summary>Listens on a free 127.0.0.1 port; returns the port.</summary>
		public int Start()
		{
			int port = FreePort();
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			return port;
		}

		/// <summary>A loopback port that nothing listens on now.</summary>
		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Stop()
		{
			listener.Close();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception) { context.Response.StatusCode = 500; context.Response.Close(); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			byte[] body;
			string type = "application/json";
			string image = Path.Combine(folder, path.TrimStart('/'));
			if (path.StartsWith("/Images/") && File.Exists(image))
			{
				body = File.ReadAllBytes(image);
				type = "image/png";
			}
			else
			{
				string text = new StreamReader(context.Request.InputStream).ReadToEnd();
				Dictionary<string, string> form = text.Split('&', StringSplitOptions.RemoveEmptyEntries)
					.Select(p => p.Split('=', 2)).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
				JsonObject answer = Handle(path, form);
				if (answer == null)
				{
					context.Response.StatusCode = 404;
					context.Response.Close();
					return;
				}
				body = Encoding.UTF8.GetBytes(answer.ToJsonString());
			}
			context.Response.ContentType = type;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		static JsonObject Result(bool success, string describe, JsonNode context = null)
		{
			return new JsonObject { ["Success"] = success, ["Describe"] = describe, ["Context"] = context };
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) ? value : string.Empty;
		}

		static double Number(Dictionary<string, string> form, string name)
		{
			double value;
			return double.TryParse(Field(form, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		static long Ticks(Dictionary<string, string> form, string name)
		{
			long value;
			return long.TryParse(Field(form, name), out value) ? value : 0;
		}

		JsonObject Handle(string path, Dictionary<string, string> form)
		{
			switch (path)
			{
				case "/Plugins/BVI/GeneralData.ashx":
					return Result(true, "", new JsonObject
					{
						["ProfileItems"] = data["ProfileItems"].DeepClone(),
						["Feelings"] = data["Feelings"].DeepClone(),
						["FacebookSettings"] = data["FacebookSettings"].DeepClone()
					});
				case "/Plugins/BVI/SignUp.ashx":
					return SignUp(Field(form, "UserName"), Field(form, "Password"));
				case "/Plugins/BVI/Login.ashx":
					return Login(Field(form, "UserName"), Field(form, "Password"), Number(form, "Timezone"));
			}
			User user;
			if (path == "/Plugins/BVI/SubmitData.ashx")
				return tokens.TryGetValue(Field(form, "token"), out user) ? Submit(user, Number(form, "score")) : Result(false, "Unknown token");
			if (path == "/Plugins/BVI/Stat.ashx")
			{
				if (!tokens.TryGetValue(Field(form, "Token"), out user)) return Result(false, "Unknown token");
				int year = (int)Number(form, "Year");
				if (form.ContainsKey("Start")) return Result(true, "", Datums(user, Ticks(form, "Start"), Ticks(form, "End")));
				if (form.ContainsKey("Month")) return Result(true, "", Daily(user, year, (int)Number(form, "Month")));
				return Result(true, "", Monthly(user, year));
			}
			return null;
		}

		JsonObject SignUp(string name, string password)
		{
			if (name.Length == 0 || password.Length == 0) return Result(false, "A user name and a password are needed");
			if (users.ContainsKey(name)) return Result(false, "The user name is already taken");
			users[name] = new User { Password = password };
			return Result(true, "");
		}

		JsonObject Login(string name, string password, double timezone)
		{
			User user;
			if (!users.TryGetValue(name, out user) || user.Password != password) return Result(false, "Wrong user name or password");
			user.Timezone = timezone;
			string token = Guid.NewGuid().ToString("N");
			tokens[token] = user;
			return Result(true, "", token);
		}

		JsonObject Submit(User user, double score)
		{
			user.Scores.Add(new KeyValuePair<DateTime, double>(DateTime.UtcNow, score));
			DateTime today = user.Local(DateTime.UtcNow).Date;
			JsonArray recommendations = data["Recommendations"].AsArray();
			JsonNode recommendation = recommendations.FirstOrDefault(r => score >= (double)r["From"] && score < (double)r["To"]) ?? recommendations.Last();
			return Result(true, "", new JsonObject
			{
				["TodayAverageScore"] = Average(user, d => d.Date == today),
				["Recommendation"] = recommendation["Text"].DeepClone(),
				["RecommendationImage"] = recommendation["Image"].DeepClone()
			});
		}

		/// <summary>The average of the user's scores whose local time passes the test, 0 for none.</summary>
		static double Average(User user, Func<DateTime, bool> test)
		{
			List<double> scores = user.Scores.Where(s => test(user.Local(s.Key))).Select(s => s.Value).ToList();
			return scores.Count == 0 ? 0 : scores.Average();
		}

		static JsonArray Datums(User user, long localStart, long localEnd)
		{
			var list = new JsonArray();
			foreach (var s in user.Scores.Where(s => user.Local(s.Key).Ticks >= localStart && user.Local(s.Key).Ticks <= localEnd))
				list.Add(new JsonObject { ["Score"] = s.Value, ["Ticks"] = s.Key.Ticks });
			return list;
		}

		static JsonArray Daily(User user, int year, int month)
		{
			var rows = new JsonArray();
			for (int m = month == 0 ? 1 : month; m <= (month == 0 ? 12 : month); m++)
			{
				var row = new JsonObject { ["Month"] = m };
				for (int day = 1; day <= DateTime.DaysInMonth(year, m); day++)
					row["D_" + day] = Average(user, d => d.Date == new DateTime(year, m, day));
				rows.Add(row);
			}
			return rows;
		}

		static JsonArray Monthly(User user, int year)
		{
			var rows = new JsonArray();
			for (int m = 1; m <= 12; m++)
				rows.Add(new JsonObject { ["Month"] = m, ["Average"] = Average(user, d => d.Year == year && d.Month == m) });
			return rows;
		}
	}
}
