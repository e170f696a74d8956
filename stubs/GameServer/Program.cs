// Stand-in for the publisher config, update and game HTTP servers (the real servers are not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

class Account
{
    public string Name;
    public long Uid;
    public string Session;
    public string RoleName = string.Empty;
    public long Gold;
    public List<Dictionary<string, object>> Mails = new List<Dictionary<string, object>>();
}

static class Program
{
    const string Platform = "zhandouli";
    static readonly string UpdateKey = Env("GAME_UPDATE_KEY", "localkey");
    static readonly string LoginKey = Env("GAME_LOGIN_KEY", "YOUR_KEY_HERE");
    static readonly string AppVersion = Env("GAME_SERVER_APP_VERSION", "v1.0.6");
    static readonly string PackageVersion = Env("GAME_SERVER_PACKAGE_VERSION", "2");
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
    static int Port;
    static string Root;
    static string Self;
    static byte[] Package;
    static string PackageName;

    static void Main(string[] args)
    {
        Port = int.Parse(args.Length > 0 ? args[0] : Env("GAME_SERVER_PORT", "8765"));
        Root = args.Length > 1 ? Path.GetFullPath(args[1]) : FindRoot();
        Self = "http://127.0.0.1:" + Port + "/";
        BuildPackage();
        Room.Listen();
        TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
        listener.Start();
        Console.WriteLine("listening on " + Self + " root=" + Root + " updatekey=" + UpdateKey);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    static string Env(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }

    static string FindRoot()
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets")) && Directory.Exists(Path.Combine(dir.FullName, "src")))
                {
                    return dir.FullName;
                }
            }
        }
        return Directory.GetCurrentDirectory();
    }

    static void BuildPackage()
    {
        string dir = Path.Combine(Root, "Assets", "StreamingAssets");
        if (!Directory.Exists(dir))
        {
            Console.WriteLine("package: " + dir + " missing, update.php lists no package");
            return;
        }
        using (MemoryStream ms = new MemoryStream())
        {
            ZipFile.CreateFromDirectory(dir, ms, CompressionLevel.Fastest, true);
            Package = ms.ToArray();
        }
        PackageName = "res_" + PackageVersion + ".zip";
        Console.WriteLine("package: " + PackageName + " version=" + PackageVersion + " bytes=" + Package.Length + " from " + dir);
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8, false, 4096, true);
                string[] line = (reader.ReadLine() ?? string.Empty).Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                if (line.Length < 2)
                {
                    return;
                }
                string target = line[1];
                if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    int slash = target.IndexOf('/', 7);
                    target = slash < 0 ? "/" : target.Substring(slash);
                }
                int mark = target.IndexOf('?');
                string path = mark < 0 ? target : target.Substring(0, mark);
                Dictionary<string, string> query = ParseQuery(mark < 0 ? string.Empty : target.Substring(mark + 1));
                object reply = Handle(path, query);
                if (reply == null)
                {
                    Console.WriteLine(line[0] + " " + path + " -> 404");
                    Send(stream, "404 Not Found", "text/plain", Encoding.UTF8.GetBytes("not found"));
                }
                else if (reply is byte[] bytes)
                {
                    Send(stream, "200 OK", "application/octet-stream", bytes);
                }
                else if (reply is string text)
                {
                    Send(stream, "200 OK", "text/plain", Encoding.UTF8.GetBytes(text));
                }
                else
                {
                    Send(stream, "200 OK", "application/json", JsonSerializer.SerializeToUtf8Bytes(reply, Json));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("request failed: " + ex.Message);
            }
        }
    }

    static void Send(Stream stream, string status, string type, byte[] body)
    {
        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(head, 0, head.Length);
        stream.Write(body, 0, body.Length);
    }

    static Dictionary<string, string> ParseQuery(string query)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            result[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? string.Empty : Decode(pair.Substring(eq + 1));
        }
        return result;
    }

    // The client escapes every UTF-8 byte as "%" and two hex digits ("%0a"); a single digit ("%a") is read too.
    static string Decode(string value)
    {
        List<byte> bytes = new List<byte>();
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] != '%')
            {
                bytes.AddRange(Encoding.UTF8.GetBytes(value[i].ToString()));
                continue;
            }
            int end = i + 1;
            while (end < value.Length && end < i + 3 && Uri.IsHexDigit(value[end]))
            {
                end++;
            }
            bytes.Add(Convert.ToByte(value.Substring(i + 1, end - i - 1), 16));
            i = end - 1;
        }
        return Encoding.UTF8.GetString(bytes.ToArray());
    }

    static string Get(Dictionary<string, string> query, string key)
    {
        return query.TryGetValue(key, out string value) ? value : string.Empty;
    }

    static string Md5(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    static Dictionary<string, object> Error(string what)
    {
        return new Dictionary<string, object> { ["error"] = what };
    }

    static object Handle(string path, Dictionary<string, string> q)
    {
        string lower = path.ToLowerInvariant();
        if (lower.EndsWith("/server_config"))
        {
            return Config();
        }
        if (lower.EndsWith("/update/update.php"))
        {
            return Update(q);
        }
        if (lower.EndsWith("/update/logerror.php"))
        {
            Console.WriteLine("logerror account=" + Get(q, "account") + " ver=" + Get(q, "ver") + " log=" + Get(q, "log").Replace("\r", "").Replace("\n", " | "));
            return new Dictionary<string, object> { ["result"] = Env("GAME_SERVER_LOGERROR_RESULT", "ok") };
        }
        if (lower.EndsWith("/" + Platform + "/queryserverlist.php"))
        {
            return ServerList(q);
        }
        if (lower.EndsWith("/login.php"))
        {
            return LegacyLogin(q);
        }
        if (lower.EndsWith("/m1/processhttprequest.php"))
        {
            lock (Accounts)
            {
                return Game(q);
            }
        }
        if (lower == "/" && q.ContainsKey("step"))
        {
            Console.WriteLine("stats step=" + Get(q, "step") + " cookie_id=" + Get(q, "cookie_id") + " account=" + Get(q, "account") + " session_id=" + Get(q, "session_id"));
            return "ok";
        }
        if (PackageName != null && lower.EndsWith("/m1/update/package/" + PackageName.ToLowerInvariant()))
        {
            Console.WriteLine("package download " + PackageName + " bytes=" + Package.Length);
            return Package;
        }
        if (lower.Contains("/m1/update/package/body/"))
        {
            string name = Path.GetFileName(path);
            string file = new[] { "bundle", "StreamingAssets" }.Select(d => Path.Combine(Root, "Assets", d)).Where(Directory.Exists)
                .SelectMany(d => Directory.EnumerateFiles(d, name, SearchOption.AllDirectories)).FirstOrDefault();
            Console.WriteLine("battle asset " + name + (file == null ? " missing" : " from " + file));
            return file == null ? null : File.ReadAllBytes(file);
        }
        return null;
    }

    static Dictionary<string, object> ServerNode()
    {
        return new Dictionary<string, object> { ["id"] = "1", ["name"] = Env("GAME_SERVER_NAME", "Local server"),
            ["logindns"] = Self + "game/login.php?idserver=1", ["state"] = "0", ["flag"] = "1" };
    }

    static object Config()
    {
        string force = Env("GAME_SERVER_FORCE_VERSION", string.Empty);
        string prompt = Env("GAME_SERVER_PROMPT_VERSION", string.Empty);
        string[] off = Env("GAME_SERVER_FLAGS_OFF", string.Empty).Split(',');
        Dictionary<string, object> update = new Dictionary<string, object>
        {
            ["UpdateServer"] = Self,
            ["isMaintain"] = Env("GAME_SERVER_MAINTAIN", "0"),
            ["Message"] = Env("GAME_SERVER_MESSAGE", "The server is under maintenance. Please try again later."),
            ["isUpdate"] = force + prompt == string.Empty ? "0" : "1",
            ["url"] = Self + "m1/update/app.apk",
            ["version"] = force != string.Empty ? force : prompt != string.Empty ? prompt : AppVersion,
            ["version_prompt"] = prompt,
            ["ForceVersion"] = force,
            ["size"] = "0",
            ["content"] = Env("GAME_SERVER_UPDATE_CONTENT", "A new version is available."),
            ["bulletin_content"] = Env("GAME_SERVER_BULLETIN", "Welcome.")
        };
        foreach (string flag in new[] { "Cash", "Rate", "Offer", "VideoOffer", "Link", "Promotion" })
        {
            update[flag + "ShowFlag"] = off.Contains(flag) ? "0" : "1";
        }
        List<object> servers = new List<object>();
        if (Env("GAME_SERVER_NO_LOGIN_SERVER", "0") != "1")
        {
            servers.Add(new Dictionary<string, object> { ["IP"] = "127.0.0.1", ["PORT"] = Port.ToString() });
        }
        Console.WriteLine("config maintain=" + update["isMaintain"] + " isUpdate=" + update["isUpdate"] + " force=" + force + " prompt=" + prompt + " loginservers=" + servers.Count);
        return new Dictionary<string, object> { ["Update"] = update, ["LoginServer"] = servers };
    }

    static object Update(Dictionary<string, string> q)
    {
        if (Md5(Get(q, "time") + UpdateKey) != Get(q, "sign"))
        {
            Console.WriteLine("update.php bad sign time=" + Get(q, "time"));
            return Error("sign");
        }
        Dictionary<string, object> reply = new Dictionary<string, object>
        {
            ["cdn"] = new Dictionary<string, object> { ["url"] = Self },
            ["default"] = new Dictionary<string, object> { ["appversion"] = AppVersion, ["appurl"] = "app.apk", ["package"] = Package == null ? "0" : "1" },
            ["MaxServerId"] = "1",
            ["serverlast"] = ServerNode()
        };
        if (Package != null)
        {
            reply["UPDATE0"] = new Dictionary<string, object> { ["version"] = PackageVersion, ["url"] = "package/" + PackageName, ["name"] = "res" };
        }
        Console.WriteLine("update.php platform=" + Get(q, "platform") + " package=" + (PackageName ?? "none"));
        return reply;
    }

    static object ServerList(Dictionary<string, string> q)
    {
        string begin = Get(q, "idServerBegin");
        if (Md5(Platform + begin + UpdateKey) != Get(q, "sign"))
        {
            Console.WriteLine("queryserverlist bad sign");
            return Error("sign");
        }
        Dictionary<string, object> reply = new Dictionary<string, object> { ["MaxServerId"] = "1", ["serverlast"] = ServerNode() };
        bool listed = int.TryParse(begin, out int id) && id <= 1;
        reply["recommendserver"] = new Dictionary<string, object> { ["1"] = ServerNode() };
        reply["serverlist"] = listed ? new Dictionary<string, object> { ["1"] = ServerNode() } : new Dictionary<string, object>();
        Console.WriteLine("queryserverlist begin=" + begin + " servers=" + (listed ? 1 : 0));
        return reply;
    }

    static object LegacyLogin(Dictionary<string, string> q)
    {
        bool known = Get(q, "idserver") == "1";
        Console.WriteLine("login.php idserver=" + Get(q, "idserver") + " uid=" + Get(q, "uid") + (known ? "" : " unknown server"));
        if (!known)
        {
            return new Dictionary<string, object> { ["error"] = "1" };
        }
        return new Dictionary<string, object> { ["error"] = "0", ["ip"] = "127.0.0.1", ["port"] = Port.ToString(), ["serverstatus"] = "1",
            ["appversion"] = AppVersion, ["maxversion"] = Package == null ? "0" : PackageVersion };
    }

    static string MsgSign(Dictionary<string, string> q)
    {
        List<string> values = q.Where(kv => kv.Key != "sessionid" && kv.Key != "uid" && kv.Key != "msgsign").Select(kv => kv.Key.ToLower() + kv.Value).ToList();
        values.Add("sessionid" + Get(q, "sessionid"));
        values.Add("uid" + Get(q, "uid"));
        values.Sort();
        return Md5(string.Concat(values));
    }

    static Account Open(string name)
    {
        if (!Accounts.TryGetValue(name, out Account acc))
        {
            acc = new Account { Name = name, Uid = 10001 + Accounts.Count };
            acc.Mails.Add(new Dictionary<string, object> { ["id"] = "1", ["title"] = "Welcome", ["content"] = "Welcome to the game!",
                ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() });
            Accounts[name] = acc;
        }
        acc.Session = Guid.NewGuid().ToString("N");
        return acc;
    }

    static object Game(Dictionary<string, string> q)
    {
        string type = Get(q, "MsgType");
        string action = Get(q, "Action");
        Dictionary<string, object> reply = new Dictionary<string, object> { ["MsgType"] = type, ["Action"] = action };
        Account acc = null;
        if (q.ContainsKey("sessionid"))
        {
            if (MsgSign(q) != Get(q, "msgsign"))
            {
                Console.WriteLine("msg " + type + "/" + action + " bad msgsign uid=" + Get(q, "uid"));
                return Error("msgsign");
            }
            acc = Accounts.Values.FirstOrDefault(a => a.Session == Get(q, "sessionid") && a.Uid.ToString() == Get(q, "uid"));
        }
        if (type == "1" && (action == "2" || action == "21"))
        {
            string name = Get(q, "account");
            if (Md5(LoginKey + name + Get(q, "time")) != Get(q, "sign"))
            {
                Console.WriteLine("msg " + type + "/" + action + " bad sign account=" + name);
                return Error("sign");
            }
            // The signed time is the client's clock in seconds since 1970: one far from now is a replay.
            if (!long.TryParse(Get(q, "time"), out long sent) || Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - sent) > 86400)
            {
                Console.WriteLine("msg " + type + "/" + action + " stale time=" + Get(q, "time") + " account=" + name);
                return Error("time");
            }
            if (action == "21" && Get(q, "rolename").Trim() == string.Empty)
            {
                reply["ret"] = "fail";
                Console.WriteLine("createrole account=" + name + " empty name");
                return reply;
            }
            acc = Open(name);
            reply["sessionid"] = acc.Session;
            if (action == "2")
            {
                reply["id"] = acc.Uid.ToString();
                reply["account"] = acc.Name;
                reply["rolename"] = acc.RoleName;
                Console.WriteLine("login account=" + name + " id=" + acc.Uid + " sessionid=" + acc.Session + " rolename=" + acc.RoleName
                    + " usermonster=" + Get(q, "usermonster") + " usermonsterparam=" + Get(q, "usermonsterparam") + " allmonsterparam=" + Get(q, "allmonsterparam"));
            }
            else
            {
                acc.RoleName = Get(q, "rolename");
                reply["ret"] = "success";
                reply["user_id"] = acc.Uid.ToString();
                Console.WriteLine("createrole account=" + name + " rolename=" + acc.RoleName + " user_id=" + acc.Uid + " sessionid=" + acc.Session);
            }
            return reply;
        }
        if (acc == null)
        {
            Console.WriteLine("msg " + type + "/" + action + " without a valid session");
            return Error("session");
        }
        switch (type + "/" + action)
        {
            case "1/13":
                Console.WriteLine("keepalive account=" + acc.Name);
                return reply;
            case "1/23":
                reply["ret"] = "success";
                Console.WriteLine("createteam account=" + acc.Name);
                return reply;
            case "4/1":
                reply["num"] = acc.Mails.Count.ToString();
                for (int i = 0; i < acc.Mails.Count; i++)
                {
                    reply[(i + 1).ToString()] = acc.Mails[i];
                }
                Console.WriteLine("mail list account=" + acc.Name + " num=" + acc.Mails.Count);
                return reply;
            case "3/1":
                int.TryParse(Get(q, "idmap"), out int enterMap);
                reply["Action"] = "2";
                reply["idmap"] = enterMap.ToString();
                reply["cutmoney"] = (2 + enterMap).ToString();
                // The map's monster with server id 1 drops coins, the one with id 2 an egg of ball 1001.
                reply["dropnum"] = "2";
                reply["drop1"] = new Dictionary<string, object> { ["id"] = "1", ["money"] = (5 * Math.Max(enterMap, 1)).ToString(), ["item"] = "0" };
                reply["drop2"] = new Dictionary<string, object> { ["id"] = "2", ["money"] = "0", ["item"] = "1001001" };
                reply["cutnum"] = "3";
                for (int i = 1; i <= 3; i++)
                {
                    reply["cut" + i] = new Dictionary<string, object> { ["index"] = i.ToString(), ["money"] = (10 * i * Math.Max(enterMap, 1)).ToString(), ["item"] = "0" };
                }
                Console.WriteLine("enter map account=" + acc.Name + " idmap=" + enterMap + " cutmoney=" + reply["cutmoney"]);
                return reply;
            case "5/1":
                return Room.Ask(acc, Get(q, "idmap"), Get(q, "balls"), reply);
            case "3/4":
                int.TryParse(Get(q, "idmap"), out int winMap);
                int.TryParse(Get(q, "moneycut"), out int moneyCut);
                int bonus = 10 * Math.Max(winMap, 1) * (Get(q, "speedpass") == "1" ? 2 : 1);
                acc.Gold += moneyCut + bonus;
                reply["idmap"] = winMap.ToString();
                reply["money"] = (moneyCut + bonus).ToString();
                reply["bonus"] = bonus.ToString();
                reply["gold"] = acc.Gold.ToString();
                Console.WriteLine("win account=" + acc.Name + " idmap=" + winMap + " moneycut=" + moneyCut + " speedpass=" + Get(q, "speedpass") + " bonus=" + bonus + " gold=" + acc.Gold);
                return reply;
        }
        Console.WriteLine("msg " + type + "/" + action + " unknown");
        return Error("unknown");
    }
}
