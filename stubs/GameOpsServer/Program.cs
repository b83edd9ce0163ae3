// Stand-in for the GameOps backend that src/GameOps.cs talks to (it can't be had here): an HttpListener on 127.0.0.1
// answering v1/config/, v2/events/, v1/game_data/ and v1/user_email_set/ in the form GameOps.cs reads, keeping and
// printing what it receives. Start: GameOpsServer PORT CONFIG.json, then run the game with GAMEOPS_URL=http://127.0.0.1:PORT/
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameOpsServer
{
    public class Server
    {
        class Token { public string State, UserId; public int Uses; public double ElapsedGameTime; }

        HttpListener listener;
        string configPath;
        readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>();

        public readonly List<JsonObject> Events = new List<JsonObject>();              // every event received, in order
        public readonly Dictionary<string, string> Emails = new Dictionary<string, string>(); // user_id -> e-mail

        public void Start(int port, string configPath)
        {
            this.configPath = configPath;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // stopped
                lock (this) Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
            int status = 200;
            JsonObject answer = new JsonObject();
            string line = request.HttpMethod + " " + request.Url.AbsolutePath;

            if (request.HttpMethod == "POST" && path == "v1/config")
            {
                string userId = form["user_id"] ?? Guid.NewGuid().ToString("N");
                answer["session_id"] = Guid.NewGuid().ToString("N");
                answer["user_id"] = userId;
                answer["config"] = JsonNode.Parse(File.ReadAllText(configPath));
                line += " user " + userId + (form["user_id"] == null ? " (new)" : "") + ", session " + answer["session_id"];
            }
            else if (request.HttpMethod == "POST" && path == "v2/events")
            {
                JsonObject data = JsonNode.Parse(form["data"]).AsObject();
                List<string> types = new List<string>();
                foreach (JsonNode e in data["events"].AsArray())
                {
                    Events.Add(e.AsObject());
                    types.Add((string)e["event_type"]);
                }
                line += " user " + data["uuid"] + ": " + string.Join(", ", types);
            }
            else if (request.HttpMethod == "POST" && path == "v1/game_data")
            {
                string token = Guid.NewGuid().ToString("N").Substring(0, 10);
                tokens[token] = new Token {
                    State = form["game_state"], UserId = form["user_id"],
                    Uses = form["uses_num"] != null ? int.Parse(form["uses_num"]) : 1,
                    ElapsedGameTime = form["elapsed_game_time"] != null ? double.Parse(form["elapsed_game_time"]) : 0 };
                answer["token"] = token;
                line += " token " + token + " (" + tokens[token].Uses + " uses): " + form["game_state"];
            }
            else if (request.HttpMethod == "GET" && path.StartsWith("v1/game_data/"))
            {
                string key = path.Substring("v1/game_data/".Length);
                Token token;
                if (tokens.TryGetValue(key, out token) && token.Uses > 0)
                {
                    token.Uses--;
                    answer["game_state"] = token.State;
                    answer["user_id"] = token.UserId;
                    answer["elapsed_game_time"] = token.ElapsedGameTime;
                    line += " token " + key + " used (" + token.Uses + " uses left)";
                }
                else
                {
                    status = 404;
                    line += " token " + key + " unknown or used up";
                }
            }
            else if (request.HttpMethod == "POST" && path == "v1/user_email_set")
            {
                Emails[form["user_id"] ?? ""] = form["email"];
                line += " user " + form["user_id"] + " e-mail " + form["email"];
            }
            else
            {
                status = 404;
            }

            Console.WriteLine("[GameOpsServer] " + line + (status == 200 ? "" : " -> " + status));
            byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: GameOpsServer PORT CONFIG.json");
                return;
            }
            new Server().Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("GameOps server stand-in listening; start the game with GAMEOPS_URL=http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
