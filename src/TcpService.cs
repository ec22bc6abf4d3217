using System;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The game's service over TCP.
/// </summary>
public class TcpService : Service
{
    protected override Connection Apply()
    {
        return new TcpConnection(OnRecvParse);
    }
}

/// <summary>
/// A socket connection. Connect returns at once; connecting and reading run on a worker thread,
/// so OnConnect, OnDisconnect and the receive handler are all called from that thread.
/// </summary>
public class TcpConnection : Connection
{
    private TcpClient m_client;
    private volatile bool m_connected;
    private volatile bool m_closed;

    public TcpConnection(RecvHandle handle) : base(handle)
    {
    }

    public override bool Connect(string hostname, int port)
    {
        // GAME_SERVER=host:port sends every connection the game opens to that endpoint instead of
        // the named one.
        string redirect = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (!String.IsNullOrEmpty(redirect) && redirect.LastIndexOf(':') > 0)
        {
            hostname = redirect.Substring(0, redirect.LastIndexOf(':'));
            port = int.Parse(redirect.Substring(redirect.LastIndexOf(':') + 1));
        }

        Logger.Debug("Connecting to [{0}:{1}]", hostname, port);
        TcpClient client = new TcpClient();
        client.NoDelay = true;
        m_client = client;

        Thread thread = new Thread(() => Run(client, hostname, port));
        thread.IsBackground = true;
        thread.Start();
        return true;
    }

    private void Run(TcpClient client, string hostname, int port)
    {
        try
        {
            client.Connect(hostname, port);
            if (m_closed)
            {
                return;
            }
            m_connected = true;
            OnConnect();

            NetworkStream stream = client.GetStream();
            while (!m_closed)
            {
                // A full buffer that the handler could not consume holds a frame too big to ever
                // fit.
                if (m_pos >= m_buffer.Length)
                {
                    Logger.Error("Receive buffer overflow");
                    break;
                }

                int count = stream.Read(m_buffer, m_pos, m_buffer.Length - m_pos);
                if (count <= 0)
                {
                    break;
                }
                m_pos += count;

                // The unconsumed tail, a partial frame, moves to the front for the next read.
                int used = m_recvHandle(m_buffer, m_pos);
                if (used > 0)
                {
                    Array.Copy(m_buffer, used, m_buffer, 0, m_pos - used);
                    m_pos -= used;
                }
            }
        }
        catch (Exception e)
        {
            Logger.Debug("Connection [{0}:{1}] ended: {2}", hostname, port, e.Message);
        }

        m_connected = false;
        if (!m_closed)
        {
            OnDisconnect();
        }
    }

    /// <summary>
    /// Writes the whole buffer before returning. False when not connected or the write fails.
    /// </summary>
    public override bool Send(byte[] buffer, int size)
    {
        TcpClient client = m_client;
        if (!m_connected || client == null)
        {
            return false;
        }

        try
        {
            client.GetStream().Write(buffer, 0, size);
            return true;
        }
        catch (Exception e)
        {
            Logger.Error("Send failed: {0}", e.Message);
            return false;
        }
    }

    public override void Close()
    {
        m_closed = true;
        m_connected = false;
        TcpClient client = m_client;
        m_client = null;
        if (client != null)
        {
            client.Close();
        }

        base.Close();
    }
}
