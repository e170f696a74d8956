// Stand-in for the battle server of multiplayer rooms (the real one is not available here): the game server hands
// out a room and a key (MsgType 5), the client joins over a loopback socket with the battle socket's framing
// (4-byte big-endian length, UTF-8 JSON with a "type", msg.MsgBattle) and the room relays its messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

class Room
{
    const int Seats = 4;
    const int TurnSeconds = 25;
    static readonly object s_lock = new object();
    static readonly List<Room> s_rooms = new List<Room>();
    static readonly Random s_random = new Random();
    static int s_lastId;
    static int s_port;

    class Member
    {
        public long Uid;
        public string Name;
        public string Key;
        public int[] Balls;
        public Stream Stream;
    }

    int m_id;
    int m_map;
    List<Member> m_tickets = new List<Member>();
    // In join order: the first is the owner.
    List<Member> m_members = new List<Member>();
    HashSet<long> m_ok = new HashSet<long>();
    bool m_started;
    bool m_passed;
    bool m_aiming;
    int m_turn;

    public static void Listen()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        s_port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Console.WriteLine("rooms on 127.0.0.1:" + s_port);
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client));
            }
        }) { IsBackground = true }.Start();
    }

    // The request for a room of a map with the player's balls ("balls", types joined by commas): a room of that
    // map not yet begun with a seat free, else a new one; the reply tells where to join and the key.
    public static Dictionary<string, object> Ask(Account acc, string map, string balls, Dictionary<string, object> reply)
    {
        lock (s_lock)
        {
            int idMap = int.Parse(map);
            Room room = s_rooms.FirstOrDefault(r => r.m_map == idMap && !r.m_started && r.m_tickets.Count + r.m_members.Count < Seats);
            if (room == null)
            {
                room = new Room { m_id = ++s_lastId, m_map = idMap };
                s_rooms.Add(room);
            }
            room.m_tickets.RemoveAll(t => t.Uid == acc.Uid);
            Member ticket = new Member { Uid = acc.Uid, Key = Guid.NewGuid().ToString("N"), Balls = balls.Split(',').Select(int.Parse).ToArray() };
            room.m_tickets.Add(ticket);
            reply["idroom"] = room.m_id.ToString();
            reply["ip"] = "127.0.0.1";
            reply["port"] = s_port.ToString();
            reply["key"] = ticket.Key;
            Console.WriteLine("room " + room.m_id + " ticket account=" + acc.Name + " uid=" + acc.Uid + " idmap=" + idMap + " balls=" + balls);
            return reply;
        }
    }

    static void Serve(TcpClient client)
    {
        Room room = null;
        Member me = null;
        using (client)
        {
            try
            {
                Stream stream = client.GetStream();
                byte[] body;
                while ((body = Read(stream)) != null)
                {
                    JsonElement m = JsonDocument.Parse(body).RootElement;
                    lock (s_lock)
                    {
                        if (room == null)
                        {
                            room = s_rooms.FirstOrDefault(r => r.m_id == m.GetProperty("idroom").GetInt32());
                            me = room?.Join(m, stream);
                            if (me == null)
                            {
                                Console.WriteLine("room join refused: " + Encoding.UTF8.GetString(body));
                                room = null;
                                return;
                            }
                        }
                        else if (!room.Handle(me, m, body))
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is KeyNotFoundException)
            {
                Console.WriteLine("room link failed: " + e.Message);
            }
            finally
            {
                lock (s_lock)
                {
                    room?.Leave(me);
                }
            }
        }
    }

    static byte[] Read(Stream stream)
    {
        byte[] head = new byte[4];
        if (stream.ReadAtLeast(head, 4, false) < 4)
        {
            return null;
        }
        byte[] body = new byte[IPAddress.NetworkToHostOrder(BitConverter.ToInt32(head, 0))];
        stream.ReadExactly(body);
        return body;
    }

    static void Write(Member to, byte[] body)
    {
        try
        {
            to.Stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(body.Length)));
            to.Stream.Write(body);
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
        }
    }

    void Send(byte[] body, Member except = null)
    {
        foreach (Member to in m_members.Where(x => x != except))
        {
            Write(to, body);
        }
    }

    void Send(Dictionary<string, object> msg)
    {
        Send(JsonSerializer.SerializeToUtf8Bytes(msg));
    }

    Member Join(JsonElement m, Stream stream)
    {
        long uid = m.GetProperty("iduser").GetInt64();
        Member me = m_tickets.FirstOrDefault(t => t.Uid == uid && t.Key == m.GetProperty("key").GetString());
        if (me == null)
        {
            return null;
        }
        m_tickets.Remove(me);
        me.Name = m.GetProperty("name").GetString();
        me.Stream = stream;
        m_members.Add(me);
        Console.WriteLine("room " + m_id + " join uid=" + uid + " name=" + me.Name + " members=" + m_members.Count);
        Send(new Dictionary<string, object> { ["type"] = "joinroom", ["iduser"] = uid, ["name"] = me.Name, ["count"] = m_members.Count, ["owner"] = m_members[0].Uid });
        return me;
    }

    // False ends the link (the player's OP_EXIT).
    bool Handle(Member me, JsonElement m, byte[] body)
    {
        switch (m.GetProperty("type").GetString())
        {
            case "action":
                int action = m.GetProperty("action").GetInt32();
                if (action == 2 && me == m_members[0] && !m_started)
                {
                    Begin();
                }
                else if (action == 0 && m_started)
                {
                    m_passed = true;
                    Console.WriteLine("room " + m_id + " pass");
                    Send(body);
                }
                return action != 1;
            case "playerok":
                Send(body);
                m_ok.Add(me.Uid);
                StartTurnIfAllOK();
                return true;
            case "player":
                if (m.GetProperty("sub").GetInt32() != 3)
                {
                    Send(body, me);
                }
                else if (m_aiming)
                {
                    m_aiming = false;
                    Console.WriteLine("room " + m_id + " shot uid=" + me.Uid + " angle=" + m.GetProperty("angle").GetInt32());
                    Send(body);
                }
                return true;
            case "subaction":
                Send(body, me);
                return true;
            default:
                Send(body);
                return true;
        }
    }

    // Seat i goes to member i % n, who brings his next ball; seat 0 is the owner's.
    void Begin()
    {
        m_started = true;
        m_tickets.Clear();
        List<Dictionary<string, object>> team = new List<Dictionary<string, object>>();
        for (int i = 0; i < Seats; i++)
        {
            Member member = m_members[i % m_members.Count];
            team.Add(new Dictionary<string, object> { ["iduser"] = member.Uid, ["id"] = i + 1, ["idItemType"] = member.Balls[i / m_members.Count % member.Balls.Length],
                ["posY"] = s_random.Next(2) * 25 + 200, ["strName"] = member.Name });
        }
        Console.WriteLine("room " + m_id + " begin idmap=" + m_map + " team=" + string.Join(",", team.Select(s => s["iduser"] + ":" + s["idItemType"])));
        Send(new Dictionary<string, object> { ["type"] = "team", ["idmap"] = m_map, ["team"] = team });
    }

    // Every player ready: the next seat aims; without a shot in time the room is told so.
    void StartTurnIfAllOK()
    {
        if (!m_started || m_members.Count == 0 || m_members.Any(x => !m_ok.Contains(x.Uid)))
        {
            return;
        }
        m_ok.Clear();
        m_aiming = true;
        int turn = ++m_turn;
        Console.WriteLine("room " + m_id + " turn " + turn + " seat " + (turn - 1) % Seats);
        Task.Delay(TurnSeconds * 1000).ContinueWith(t =>
        {
            lock (s_lock)
            {
                if (m_aiming && m_turn == turn && m_members.Count > 0)
                {
                    m_aiming = false;
                    Console.WriteLine("room " + m_id + " timeout");
                    Send(new Dictionary<string, object> { ["type"] = "timeout" });
                }
            }
        });
    }

    // The player's exit or lost link; after the pass the room is over and nobody is told.
    void Leave(Member me)
    {
        if (!m_members.Remove(me))
        {
            return;
        }
        m_ok.Remove(me.Uid);
        Console.WriteLine("room " + m_id + " exit uid=" + me.Uid + " members=" + m_members.Count);
        if (!m_passed)
        {
            Send(new Dictionary<string, object> { ["type"] = "exit", ["iduser"] = me.Uid, ["name"] = me.Name });
        }
        if (m_members.Count == 0 && m_started)
        {
            s_rooms.Remove(this);
        }
        StartTurnIfAllOK();
    }
}
