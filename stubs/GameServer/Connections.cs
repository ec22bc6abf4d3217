// Stand-in for the game's server: its TCP part. One thread per connection reads the client's frames
// [u16 len][u32 ts][u16 id][protobuf data] (big-endian, len counts what follows it), decodes each
// command with the game's CommandHelper and hands it to the handler method `On(Session, <command>)`
// of this class, found by reflection, so the files of each game area add handlers on their own.
// Answers go out as whole frames [u16 frameLen][u16 ts] then [u16 cmdLen][u16 id][data] per command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Cmd;
using protobuf;

public partial class GameServer
{
    /// <summary>
    /// A connection of a client. Account is the account it logged in to (LoginUserCmd or
    /// SessionCheckUserCmd), null before that.
    /// </summary>
    public sealed class Session
    {
        /// <summary>The client's receive buffer is 65535 bytes, the frame length included.</summary>
        public const int MaxFrameLength = 65535 - 2;

        private readonly GameServer m_server;
        private readonly TcpClient m_client;
        private readonly NetworkStream m_stream;
        private readonly object m_writeLock = new object();
        private ushort m_timestamp;
        private volatile bool m_closed;

        public readonly int Id;
        public readonly string Remote;
        public Account Account;
        /// <summary>The last StartUpInfoCmd of this connection (it comes before the login).</summary>
        public pbStartUpInfo StartUpInfo;

        internal Session(GameServer server, TcpClient client, int id)
        {
            m_server = server;
            m_client = client;
            m_stream = client.GetStream();
            Id = id;
            Remote = client.Client.RemoteEndPoint == null ? "?" : client.Client.RemoteEndPoint.ToString();
        }

        public GameServer Server
        {
            get { return m_server; }
        }

        public bool Connected
        {
            get { return !m_closed; }
        }

        /// <summary>
        /// Writes the commands as one frame (more only if they pass the client's frame size), each
        /// frame with one socket write. False if the connection is gone.
        /// </summary>
        public bool Send(params Command[] cmds)
        {
            List<byte[]> bodies = new List<byte[]>();
            List<string> names = new List<string>();
            foreach (Command cmd in cmds)
            {
                if (cmd == null)
                    continue;
                BufferWriter w = new BufferWriter();
                CommandHelper.Serialize(w, cmd);
                byte[] body = ((MemoryStream)w.BaseStream).ToArray();
                if (body.Length < 2 || body.Length + 2 > MaxFrameLength - 2)
                {
                    m_server.Write("#{0} cannot send {1} ({2} bytes)", Id, cmd.GetType().Name, body.Length);
                    continue;
                }
                bodies.Add(body);
                names.Add(cmd.GetType().Name);
            }
            if (bodies.Count == 0)
                return false;

            bool ok = true;
            lock (m_writeLock)
            {
                int i = 0;
                while (i < bodies.Count && ok)
                {
                    // As many commands as fit in one frame.
                    MemoryStream frame = new MemoryStream();
                    frame.Write(new byte[4], 0, 4); // frame length and ts, filled below
                    int first = i;
                    while (i < bodies.Count && frame.Length - 2 + 2 + bodies[i].Length <= MaxFrameLength)
                    {
                        WriteU16(frame, bodies[i].Length);
                        frame.Write(bodies[i], 0, bodies[i].Length);
                        ++i;
                    }
                    byte[] bytes = frame.ToArray();
                    SetU16(bytes, 0, bytes.Length - 2);
                    SetU16(bytes, 2, ++m_timestamp);
                    ok = WriteFrame(bytes);
                    m_server.Write("#{0} <- {1}{2}", Id, string.Join(", ", names.GetRange(first, i - first)), ok ? "" : " (not sent: connection gone)");
                }
            }
            return ok;
        }

        bool WriteFrame(byte[] bytes)
        {
            if (m_closed)
                return false;
            try
            {
                m_stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception)
            {
                Close();
                return false;
            }
        }

        /// <summary>Closes the connection; the client sees it end.</summary>
        public void Close()
        {
            if (m_closed)
                return;
            m_closed = true;
            try { m_client.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            try { m_client.Close(); } catch (Exception) { }
        }

        internal void ReadLoop()
        {
            byte[] buffer = new byte[65536 + 4];
            int count = 0;
            try
            {
                while (!m_closed)
                {
                    int n = m_stream.Read(buffer, count, buffer.Length - count);
                    if (n <= 0)
                        break;
                    count += n;

                    // Whole frames are handled; a partial tail waits for the next read.
                    int pos = 0;
                    while (count - pos >= 2)
                    {
                        int len = (buffer[pos] << 8) | buffer[pos + 1];
                        if (count - pos - 2 < len)
                            break;
                        m_server.OnFrame(this, buffer, pos + 2, len);
                        pos += 2 + len;
                    }
                    Array.Copy(buffer, pos, buffer, 0, count - pos);
                    count -= pos;
                }
            }
            catch (Exception e)
            {
                if (!m_closed)
                    m_server.Write("#{0} read: {1}", Id, e.Message);
            }
            Close();
            m_server.OnClosed(this);
        }

        static void WriteU16(Stream s, int value)
        {
            s.WriteByte((byte)(value >> 8));
            s.WriteByte((byte)value);
        }

        static void SetU16(byte[] bytes, int at, int value)
        {
            bytes[at] = (byte)(value >> 8);
            bytes[at + 1] = (byte)value;
        }
    }

    // ======================================================
    // listener and connections
    // ======================================================

    private TcpListener m_tcp;
    private Thread m_tcpThread;
    private readonly List<Session> m_sessions = new List<Session>();
    private int m_nextSessionNumber;

    /// <summary>The open connections.</summary>
    public List<Session> Sessions
    {
        get { lock (m_sessions) return new List<Session>(m_sessions); }
    }

    void StartTcp()
    {
        m_tcp = new TcpListener(IPAddress.Parse(Host), TcpPort);
        m_tcp.Start();
        TcpPort = ((IPEndPoint)m_tcp.LocalEndpoint).Port;
        TcpListener listener = m_tcp;
        m_tcpThread = new Thread(() => AcceptLoop(listener));
        m_tcpThread.IsBackground = true;
        m_tcpThread.Name = "GameServer tcp";
        m_tcpThread.Start();
    }

    void StopTcp()
    {
        TcpListener listener = m_tcp;
        m_tcp = null;
        if (listener != null)
        {
            try { listener.Stop(); } catch (Exception) { }
        }
        DropConnections();
    }

    /// <summary>Closes every connection; the listener stays open, so the client can reconnect.</summary>
    public void DropConnections()
    {
        foreach (Session s in Sessions)
            s.Close();
    }

    void AcceptLoop(TcpListener listener)
    {
        while (m_running)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                break; // stopped
            }
            client.NoDelay = true;
            Session s = new Session(this, client, Interlocked.Increment(ref m_nextSessionNumber));
            lock (m_sessions)
                m_sessions.Add(s);
            Write("#{0} connected from {1}", s.Id, s.Remote);
            Thread t = new Thread(s.ReadLoop);
            t.IsBackground = true;
            t.Name = "GameServer session " + s.Id;
            t.Start();
        }
    }

    void OnClosed(Session s)
    {
        lock (m_sessions)
            m_sessions.Remove(s);
        lock (Lock)
        {
            if (s.Account != null && s.Account.Session == s)
                s.Account.Session = null;
        }
        Write("#{0} closed", s.Id);
    }

    // ======================================================
    // dispatch
    // ======================================================

    private readonly Dictionary<Type, MethodInfo> m_handlers = new Dictionary<Type, MethodInfo>();

    /// <summary>Commands a connection may send before it has an account.</summary>
    private static readonly HashSet<Type> s_beforeLogin = new HashSet<Type>
    {
        typeof(GatewayUserCmd), typeof(StartUpInfoCmd), typeof(LoginUserCmd), typeof(SessionCheckUserCmd), typeof(TickCmd),
    };

    /// <summary>Every method `On(Session, <Command subclass>)` of this class handles that command.</summary>
    void InitDispatch()
    {
        foreach (MethodInfo m in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (m.Name != "On")
                continue;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != 2 || ps[0].ParameterType != typeof(Session) || !typeof(Command).IsAssignableFrom(ps[1].ParameterType))
                continue;
            m_handlers[ps[1].ParameterType] = m;
        }
    }

    /// <summary>One client frame: [u32 ts][u16 id][data], at offset of buffer, len bytes.</summary>
    void OnFrame(Session s, byte[] buffer, int offset, int len)
    {
        if (len < 6)
        {
            Write("#{0} frame of {1} bytes skipped", s.Id, len);
            return;
        }
        int id = (buffer[offset + 4] << 8) | buffer[offset + 5];
        Command cmd = CommandHelper.Deserialize(new BufferReader(buffer, offset + 4, len - 4));
        if (cmd == null)
        {
            Write("#{0} command id {1} ({2} bytes) does not decode", s.Id, id, len - 4);
            return;
        }
        Dispatch(s, cmd);
    }

    /// <summary>Runs the handler of a command under Lock; an unhandled command is logged.</summary>
    public void Dispatch(Session s, Command cmd)
    {
        Type type = cmd.GetType();
        Write("#{0} -> {1}", s.Id, type.Name);
        MethodInfo handler;
        if (!m_handlers.TryGetValue(type, out handler))
        {
            Write("#{0} unhandled {1}", s.Id, type.Name);
            return;
        }
        lock (Lock)
        {
            if (s.Account == null && !s_beforeLogin.Contains(type))
            {
                Write("#{0} {1} before login", s.Id, type.Name);
                s.Send(Error((int)E_ERROR_CODE.BACK_LOGIN_SESSIONEMPTY));
                return;
            }
            try
            {
                handler.Invoke(this, new object[] { s, cmd });
            }
            catch (TargetInvocationException e)
            {
                Write("#{0} {1} failed: {2}", s.Id, type.Name, e.InnerException);
            }
        }
    }
}
