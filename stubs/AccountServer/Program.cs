// Stand-in for the game's account web server, written for this project: accounts in memory,
// HttpListener on 127.0.0.1, "mails" printed on the console and kept in LastMail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class AccountServer
{
    // The player data, with the field names of src/PlayerData.cs.
    class Player
    {
        public int id;
        public string username;
        public string email;
        public string name = "";
        public string avatar = "";
        public string tokenKey = "";
        public int playerDataId;
        public int level = 1;
        public string stars = "";
        public int musicVolume = 75;
        public int effectsVolume = 75;
        public int gold;
        public int sappire;
        public int currentSkin;
        public string skins = "10";
        public int moreFiveMoves;
        public int changeCubePosition;
        public int destroyCube;
        public string lastUpdate;
        public string resolution = "";
    }

    class Account
    {
        public string password;
        public bool confirmed;
        public Player pd;
    }

    class Refusal : Exception
    {
        public int status;
        public Refusal(int status, string message) : base(message)
        {
            this.status = status;
        }
    }

    static readonly JsonSerializerOptions opts = new JsonSerializerOptions
    {
        IncludeFields = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };
    static readonly string[] fixedFields = { "id", "username", "tokenKey", "playerDataId" };
    readonly List<Account> accounts = new List<Account>();
    readonly Dictionary<string, Account> keys = new Dictionary<string, Account>();   // e-mail confirmation keys
    readonly Dictionary<string, Account> codes = new Dictionary<string, Account>();  // password reset codes
    HttpListener listener;

    // The key or code of the last mail sent.
    public string LastMail { get; private set; }

    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--port");
        int port = i >= 0 ? int.Parse(args[i + 1]) : 5080;
        new AccountServer().Start(port);
        Console.WriteLine("account server on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(int port)
    {
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.GetContext();
            }
            catch (Exception)
            {
                return;  // closed
            }
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        int status = 200;
        object answer;
        try
        {
            string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            JsonElement json = body.Trim() == "" ? default : JsonDocument.Parse(body).RootElement;
            string[] path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
            lock (this)
                answer = Answer(ctx.Request.HttpMethod, path, json, ctx.Request.Headers["Authorization"], ref status);
        }
        catch (Refusal r)
        {
            status = r.status;
            answer = new { error = r.Message };
        }
        catch (Exception e) when (e is JsonException || e is FormatException || e is OverflowException || e is InvalidOperationException)
        {
            status = 400;
            answer = new { error = "dados inválidos" };
        }
        byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(answer, opts);
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    object Answer(string method, string[] path, JsonElement json, string auth, ref int status)
    {
        string user = Str(json, "username"), pass = Str(json, "password"), email = Str(json, "email");
        Account a;
        switch (method + " " + string.Join("/", path))
        {
            case "POST accounts":
                if (user == "" || pass == "" || email == "")
                    throw new Refusal(400, "preencha todos os campos");
                if (accounts.Any(x => x.pd.username == user))
                    throw new Refusal(400, "usuário já existe");
                if (accounts.Any(x => x.pd.email == email))
                    throw new Refusal(400, "email já cadastrado");
                int id = accounts.Count + 1;
                a = new Account { password = pass, pd = new Player { id = id, playerDataId = id, username = user, email = email, lastUpdate = Now() } };
                accounts.Add(a);
                keys[Mail(email)] = a;
                status = 201;
                return new { username = user, email };
            case "POST accounts/confirm":
                if (!keys.Remove(Str(json, "key"), out a))
                    throw new Refusal(400, "código inválido");
                a.confirmed = true;
                return new { a.pd.username };
            case "POST login":
                a = accounts.Find(x => x.pd.username == user && x.password == pass);
                if (a == null)
                    throw new Refusal(401, "usuário ou senha inválidos");
                if (!a.confirmed)
                    throw new Refusal(401, "conta não confirmada");
                a.pd.tokenKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
                return a.pd;
            case "POST password/reset":
                a = accounts.Find(x => x.pd.email == email);
                if (a == null)
                    throw new Refusal(400, "email não encontrado");
                codes[Mail(email)] = a;
                return new { email };
            case "POST password/new":
                string code = Str(json, "code");
                if (!codes.TryGetValue(code, out a))
                    throw new Refusal(400, "código inválido");
                if (pass == "")
                    throw new Refusal(400, "preencha todos os campos");
                if (pass != Str(json, "password2"))
                    throw new Refusal(400, "senhas diferentes");
                codes.Remove(code);
                a.password = pass;
                return new { a.pd.username };
        }
        if (path[0] == "players" && path.Length is 2 or 3 && int.TryParse(path[1], out int pid))
        {
            a = accounts.Find(x => x.pd.id == pid);
            if (a == null || a.pd.tokenKey == "" || auth != "Token " + a.pd.tokenKey)
                throw new Refusal(401, "token inválido");
            string sub = path.Length == 3 ? path[2] : "";
            if (method == "GET" && sub == "")
                return a.pd;
            if (method == "PATCH" && sub == "")
            {
                JsonObject node = JsonSerializer.SerializeToNode(a.pd, opts).AsObject();
                foreach (JsonProperty p in json.EnumerateObject())
                    if (node.ContainsKey(p.Name) && !fixedFields.Contains(p.Name))
                        node[p.Name] = JsonNode.Parse(p.Value.GetRawText());
                a.pd = node.Deserialize<Player>(opts);
                a.pd.lastUpdate = Now();
                return a.pd;
            }
            if (method == "GET" && sub == "stars")
                return new { a.pd.stars };
            if (method == "POST" && sub == "stars")
            {
                int level = int.Parse(Str(json, "level"));
                string star = Str(json, "stars");
                if (level < 1 || star.Length != 1 || !char.IsAsciiDigit(star[0]))
                    throw new Refusal(400, "dados inválidos");
                string s = (a.pd.stars ?? "").PadRight(level, '0');
                a.pd.stars = s.Substring(0, level - 1) + star + s.Substring(level);
                a.pd.lastUpdate = Now();
                return new { a.pd.stars };
            }
        }
        throw new Refusal(404, "não encontrado");
    }

    // A string or number field of the body as text; "" when missing or null.
    static string Str(JsonElement json, string name)
    {
        return json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out JsonElement v) && v.ValueKind != JsonValueKind.Null ? v.ToString() : "";
    }

    static string Now()
    {
        return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
    }

    string Mail(string email)
    {
        string key = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
        LastMail = key;
        Console.WriteLine("mail to " + email + ": " + key);
        Console.Out.Flush();
        return key;
    }
}
