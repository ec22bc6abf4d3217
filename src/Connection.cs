/*
 * Connection is a base for network connections: the receive callback is fixed at construction, and
 * connect and disconnect callbacks can be set through properties. Connect and Send return false
 * here, so a subclass has to override them to do any work. The subclass raises the callbacks
 * through OnConnect and OnDisconnect, and it shares m_buffer and the m_pos offset for incoming
 * data.
 */
using System.Net.Sockets;

public class Connection
{
    public delegate int RecvHandle( byte[] data , int size);
    protected const int MaxBufferSize = 65535;

    protected RecvHandle m_recvHandle;
    protected Utils.VoidHandle m_connectHandle;
    protected Utils.VoidHandle m_disconnectHandle;

    /// <summary>
    /// The buffer holds at most MaxBufferSize bytes, and m_pos is the offset into it, which Close
    /// resets to 0 without clearing the contents.
    /// </summary>
    protected byte[] m_buffer = new byte[MaxBufferSize];
    protected int m_pos;

    protected Connection( RecvHandle handle )
    {
        m_recvHandle = handle;
    }

    public Utils.VoidHandle connectHandle
    {
        set { m_connectHandle = value; }
        get { return m_connectHandle; }
    }

    public Utils.VoidHandle disconnectHandle
    {
        set { m_disconnectHandle = value; }
        get { return m_disconnectHandle; }
    }

    /// <summary>
    /// Close drops both callbacks, so an OnDisconnect raised after Close reaches no listener.
    /// </summary>
    public virtual void Close()
    {
        m_connectHandle = null;
        m_disconnectHandle = null;
        m_pos = 0;
    }

    public virtual bool Connect(string hostname, int port)
    {
        return false;
    }

    public virtual bool Send(byte[] buffer, int size)
    {
        return false;
    }

    protected virtual void OnConnect()
    {
        if (m_connectHandle != null)
            m_connectHandle();
    }

    protected virtual void OnDisconnect()
    {
        if (m_disconnectHandle != null)
            m_disconnectHandle();
    }
}
