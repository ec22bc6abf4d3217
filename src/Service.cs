/*
 * Keeps one client connection to a gateway or game server, frames outgoing commands and splits
 * incoming bytes into one reader per command. Send writes a length-prefixed frame into a shared
 * writer and remembers the last command that is not part of the handshake. OnRecvParse queues
 * parsed readers under a lock, and Process later drains that queue and hands each reader to
 * CommandHelper. Connecting goes through Apply, and the chosen connect callback queues the
 * handshake commands. After a server reconnect with a live session, the remembered command is sent
 * again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class Service
{
    /// <summary>
    /// Pairs a command with the timestamp it was first framed with, so a resend goes out with the
    /// same timestamp.
    /// </summary>
    private class CmdParms
    {
        public CmdParms(Cmd.Command c = null, uint ts = 0)
        {
            cmd = c;
            timestamp = ts;
        }
        
        public Cmd.Command cmd =null;
        public uint timestamp = 0;
    }

    public Service()
    {
        // Ticks is cut to its low 32 bits. Each Send pre-increments this value, so the first frame
        // carries the seed plus one and the counter wraps past uint.MaxValue.
        m_baseTimestamp = (uint)DateTime.Now.Ticks;
    }

    public string ip
    {
        get { return m_ip; }
    }

    public int port
    {
        get { return m_port; }
    }

    public string uid
    {
        get { return m_uid; }
        set { m_uid = value; }
    }

    public string token
    {
        get { return m_token; }
        set { m_token = value; }
    }

    /// <summary>
    /// Connect uses the result at once with no null check, so a subclass must override this to
    /// return a new connection.
    /// </summary>
    protected virtual Connection Apply()
    {
        return null;
    }

    public bool Send(Cmd.Command cmd)
    {
        // Only commands that pass CheckResend replace the remembered one, so handshake commands
        // never overwrite what a server reconnect will resend.
        CmdParms parms = new CmdParms(cmd, ++m_baseTimestamp);
        
        if (CheckResend(cmd))
        {
            m_cmdParms = parms;
        }

        return Send(parms);
    }

    private bool Send(CmdParms parms)
    {
        if (m_connection == null)
        {
            return false;
        }

        // The frame is a 2-byte length placeholder, then the timestamp passed through
        // Utils.Reverse, then the serialized command. The placeholder is patched once the total
        // length is known.
        m_writer.Clear();
        m_writer.Write((ushort)0);
        m_writer.Write(Utils.Reverse(parms.timestamp));
        CommandHelper.Serialize(m_writer, parms.cmd);
        // The length leaves out its own 2 bytes: a 4-byte timestamp plus a 10-byte command gives
        // 14. Lengths over 65535 wrap in the ushort cast.
        ushort size = (ushort)(m_writer.BaseStream.Length - 2);
        Array.Copy(BitConverter.GetBytes(Utils.Reverse(size)), m_writer.Buffer, 2);
        return m_connection.Send(m_writer.Buffer, (int)m_writer.BaseStream.Length);
    }

    /// <summary>
    /// Returns the number of bytes consumed. The bytes of a trailing partial frame are not counted,
    /// so the caller can keep them for the next call.
    /// </summary>
    protected int OnRecvParse(byte[] data, int size)
    {
        BufferReader reader  = new BufferReader(data, 0, size);
        while (reader.RemainBytes >= 2)
        {
            long frameStart = reader.BaseStream.Position;
            int compresedSize = Utils.Reverse(reader.ReadUInt16());
            
            if (reader.RemainBytes < compresedSize)
            {
                // The length is left unread too, so the partial frame is kept whole for the next read.
                reader.BaseStream.Position = frameStart;
                break;
            }

            long frameEnd = reader.BaseStream.Position + compresedSize;

            // A frame too short to hold the 2-byte timestamp is skipped whole.
            if (compresedSize < 2)
            {
                reader.BaseStream.Position = frameEnd;
                continue;
            }

            // The timestamp is read only to step past it, and its value is not used.
            ushort timestamp = Utils.Reverse(reader.ReadUInt16());
            
            int uncompresedSize = compresedSize - 2;
            
            lock (m_readersTs)
            {
                int count = 0;
                // Walks the size-prefixed commands in the frame. With 8 payload bytes, a 3-byte
                // command leaves count at 5, and a next size of 1 still fits because 1 is not more
                // than 8-5-2. A size that overruns stops the walk, and the rest of the frame is
                // skipped by the jump to frameEnd.
                while (count + 2 <= uncompresedSize)
                {
                    int cmdSize = Utils.Reverse(reader.ReadUInt16());
                    if (cmdSize > uncompresedSize - count - 2)
                    {
                        break;
                    }
                    m_readersTs.Enqueue(new BufferReader(reader.ReadBytes(cmdSize)));
                    count += cmdSize + 2;
                }
            }

            reader.BaseStream.Position = frameEnd;
        }
        
        return (int)reader.BaseStream.Position;
    }

    public void Close()
    {
        if (m_connection != null)
        {
            m_connection.Close();
            m_connection = null;
        }

        // Queued readers are dropped, so nothing parsed from the closed connection is processed
        // later.
        lock (m_readersTs)
        {
            m_readersTs.Clear();
        }
    }

    private void OnConnectGateway()
    {
        Logger.Debug("Connect gateway succeeded.");

        Framework.Instance.AddTsCall(delegate()
        {
            Cmd.GatewayUserCmd cmd = new Cmd.GatewayUserCmd();
            // The id is read from PlayerPrefs with the uid as key, and is 0 when absent.
            cmd.data.id = PlayerPrefs.GetInt(m_uid, 0);//读取设备id
            Framework.Send(cmd);
            Framework.Instance.SetTimeout();
        });
    }

    private void OnConnectServer()
    {
        Logger.Debug("Connect server succeeded.");

        Framework.Instance.AddTsCall(delegate()
        {
            Cmd.StartUpInfoCmd cmd = new Cmd.StartUpInfoCmd();
            cmd.data.phone_id = SystemInfo.deviceUniqueIdentifier;//设备唯一标识符
            cmd.data.game_version = GameDefine.GetVersion();//游戏版本号
            cmd.data.first_start_up = Framework.Instance.FirstStartup() ? 1 : 2;//是否首次启动
            cmd.data.model = SystemInfo.deviceModel;//设备模式
            cmd.data.operate_system = SystemInfo.operatingSystem;//操作系统
            cmd.data.platform_id = 10;//平台id Android-10  IOS-20 未知-30
            Framework.Send(cmd);
        });
        
        // uid and the remembered command are captured now, while m_token is read only when the
        // queued call runs.
        string uid = m_uid;
        CmdParms parms = m_cmdParms;

        Framework.Instance.AddTsCall(delegate()
        {
            // With no session yet, a full login is sent. Otherwise the session is checked and the
            // last resendable command goes out again with its original timestamp.
            if (Singleton<User>.Instance.session_id <= 0)
            {
                Cmd.LoginUserCmd cmd = new Cmd.LoginUserCmd();
                cmd.data.phone_id = SystemInfo.deviceUniqueIdentifier;//设备唯一标识符
                cmd.data.network = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? 1 : 2;//1:局域网,2:其他
                cmd.data.game_version = GameDefine.GetVersion();//版本号
                cmd.data.platform_id = 10;//平台id Android-10 IOS-20 未知-30
                cmd.data.token = m_token;
                cmd.data.udid = uid;
                Framework.Send(cmd);
            }
            else
            {
                Cmd.SessionCheckUserCmd cmd = new Cmd.SessionCheckUserCmd();
                cmd.data.user_id = Singleton<User>.Instance.user.id;
                cmd.data.session = Singleton<User>.Instance.session_id;
                Framework.Send(cmd);
                
                if (CheckResend(parms.cmd))
                {
                    Send(parms);
                }
            }
            
            Framework.Instance.SetTimeout();
        });
    }

    private void OnDisconnect()
    {
    }

    /// <summary>
    /// Returns false for null and for the four handshake commands, which are sent fresh on each
    /// connect. Every other command counts as resendable.
    /// </summary>
    private bool CheckResend(Cmd.Command cmd)
    {
        if (cmd == null)
        {
            return false;
        }

        if (cmd is Cmd.GatewayUserCmd)
        {
            return false;
        }

        if (cmd is Cmd.StartUpInfoCmd)
        {
            return false;
        }

        if (cmd is Cmd.LoginUserCmd)
        {
            return false;
        }

        if (cmd is Cmd.SessionCheckUserCmd)
        {
            return false;
        }

        return true;
    }

    public int Process()
    {
        // Readers are moved out under the lock and processed after it is released, so command
        // handling never runs while the queue is locked.
        m_readers.Clear();
        lock (m_readersTs)
        {
            while (m_readersTs.Count > 0)
            {
                BufferReader reader = m_readersTs.Dequeue();
                if (reader != null)
                {
                    m_readers.Add(reader);
                }
            }
        }

        for (int i = 0; i < m_readers.Count; ++i)
        {
            CommandHelper.Process(m_readers[i]);
        }
        
        return 0;
    }

    private bool Connect(string ip, int port, Utils.VoidHandle connectHandle)
    {
        if (String.IsNullOrEmpty(ip) || port <= 0)
        {
            return false;
        }
        
        // Close drops the previous connection and any queued readers before a new connection is
        // made.
        Close();

        m_ip = ip;
        m_port = port;
        m_connection = Apply();
        m_connection.connectHandle = connectHandle;
        m_connection.disconnectHandle = OnDisconnect;
        return m_connection.Connect(ip, port);
    }

    public bool ConnectGateway(string ip, int port)
    {
        return Connect(ip, port, OnConnectGateway);
    }

    public bool ConnectServer(string ip, int port)
    {
        return Connect(ip, port, OnConnectServer);
    }

    /// <summary>
    /// Reuses the last ip, port and connect callback, so the same gateway or server handshake
    /// repeats. After Close the connection is null and this returns false.
    /// </summary>
    public bool Reconnect()
    {
        if (m_connection == null)
        {
            return false;
        }
        return Connect(m_ip, m_port, m_connection.connectHandle);
    }

    private string m_ip = String.Empty;
    private int m_port = 0;
    private string m_uid = String.Empty;
    private string m_token = String.Empty;
    private uint m_baseTimestamp = 0;
    /// <summary>
    /// Starts with a null command, which CheckResend rejects, so nothing is resent before the first
    /// resendable Send. It is written by Send and read in OnConnectServer.
    /// </summary>
    private volatile CmdParms m_cmdParms = new CmdParms();

    private Connection m_connection = null;

    /// <summary>
    /// One writer is reused for every frame and cleared at the start of each Send.
    /// </summary>
    private BufferWriter m_writer = new BufferWriter();
    
    private static Utils.VoidHandle s_handle;

    /// <summary>
    /// Filled by OnRecvParse and emptied by Process and Close, each time under a lock on the queue
    /// itself.
    /// </summary>
    private Queue<BufferReader> m_readersTs = new Queue<BufferReader>();
    /// <summary>
    /// Reused by each Process call to hold the drained readers outside the lock.
    /// </summary>
    private List<BufferReader> m_readers = new List<BufferReader>();
}
