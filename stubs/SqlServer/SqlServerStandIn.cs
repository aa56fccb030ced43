// Stand-in for a SQL Server: SQL Server cannot be had here, so this plain server speaks just
// enough TDS for System.Data.SqlClient under Mono. It listens on 127.0.0.1 at the port given
// first on its command line, answers the prelogin without encryption, accepts any login,
// appends every SQL batch it receives to the log file given second, and answers each batch
// with DONE (a SELECT with an empty result set of one column). It stores no data.
// Build and run: mcs -out:SqlServerStandIn.exe SqlServerStandIn.cs && mono SqlServerStandIn.exe PORT LOG
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class SqlServerStandIn
{
    const byte Batch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login = 0x10, Prelogin = 0x12;
    static string logPath;

    static void Main(string[] args)
    {
        logPath = args[1];
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    switch (type)
                    {
                        case Prelogin:
                            Send(stream, PreloginReply());
                            break;
                        case Login:
                            Send(stream, LoginReply());
                            break;
                        case Batch:
                            string sql = BatchText(message);
                            lock (logPath)
                            {
                                File.AppendAllText(logPath, sql + Environment.NewLine);
                            }
                            Send(stream, sql.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase) ? EmptyResult() : Done(0x0000, 0));
                            break;
                        case Attention:
                            Send(stream, Done(0x0020, 0));
                            break;
                        case Rpc:
                        default:
                            Send(stream, Done(0x0000, 0));
                            break;
                    }
                }
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>Reads packets (8-byte header, length big-endian) up to the end-of-message one.</summary>
    static byte[] ReadMessage(Stream stream, out byte type)
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadFully(stream, header, 8))
            {
                return null;
            }
            type = header[0];
            byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadFully(stream, payload, payload.Length))
            {
                return null;
            }
            message.Write(payload, 0, payload.Length);
            if ((header[1] & 0x01) != 0)
            {
                return message.ToArray();
            }
        }
    }

    static bool ReadFully(Stream stream, byte[] buffer, int count)
    {
        for (int read = 0, n; read < count; read += n)
        {
            if ((n = stream.Read(buffer, read, count - read)) == 0)
            {
                return false;
            }
        }
        return true;
    }

    static void Send(Stream stream, byte[] payload)
    {
        int length = payload.Length + 8;
        byte[] header = { Reply, 0x01, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 };
        stream.Write(header, 0, 8);
        stream.Write(payload, 0, payload.Length);
        stream.Flush();
    }

    /// <summary>The SQL text of a batch: UCS-2 after the ALL_HEADERS block.</summary>
    static string BatchText(byte[] message)
    {
        int headers = BitConverter.ToInt32(message, 0);
        return Encoding.Unicode.GetString(message, headers, message.Length - headers);
    }

    /// <summary>VERSION, ENCRYPTION = not supported, INSTOPT and MARS off.</summary>
    static byte[] PreloginReply()
    {
        byte[] data = { 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00 };
        byte[][] options = { new byte[] { 0x00, 0, 6 }, new byte[] { 0x01, 6, 1 }, new byte[] { 0x02, 7, 1 }, new byte[] { 0x04, 8, 1 } };
        MemoryStream reply = new MemoryStream();
        int start = options.Length * 5 + 1;
        foreach (byte[] option in options)
        {
            reply.Write(new byte[] { option[0], 0, (byte)(start + option[1]), 0, option[2] }, 0, 5);
        }
        reply.WriteByte(0xFF);
        reply.Write(data, 0, data.Length);
        return reply.ToArray();
    }

    static byte[] LoginReply()
    {
        MemoryStream reply = new MemoryStream();
        Token(reply, 0xE3, EnvChange(1, BVarChar("master"), BVarChar("master")));
        Token(reply, 0xE3, EnvChange(7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 }));
        Token(reply, 0xE3, EnvChange(4, BVarChar("4096"), BVarChar("4096")));
        MemoryStream ack = new MemoryStream();
        ack.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 }, 0, 5);
        byte[] name = BVarChar("SqlServerStandIn");
        ack.Write(name, 0, name.Length);
        ack.Write(new byte[] { 15, 0, 0x07, 0xD0 }, 0, 4);
        Token(reply, 0xAD, ack.ToArray());
        byte[] done = Done(0x0000, 0);
        reply.Write(done, 0, done.Length);
        return reply.ToArray();
    }

    /// <summary>COLMETADATA of one nullable nvarchar column, no rows, DONE with a zero count.</summary>
    static byte[] EmptyResult()
    {
        MemoryStream reply = new MemoryStream();
        reply.Write(new byte[] { 0x81, 1, 0, 0, 0, 0, 0, 0x01, 0x00, 0xE7, 0x00, 0x02, 0x09, 0x04, 0xD0, 0x00, 0x34 }, 0, 17);
        byte[] name = BVarChar("NAME");
        reply.Write(name, 0, name.Length);
        byte[] done = Done(0x0010, 0xC1);
        reply.Write(done, 0, done.Length);
        return reply.ToArray();
    }

    static byte[] Done(ushort status, ushort command)
    {
        byte[] done = new byte[13];
        done[0] = 0xFD;
        BitConverter.GetBytes(status).CopyTo(done, 1);
        BitConverter.GetBytes(command).CopyTo(done, 3);
        return done;
    }

    static byte[] EnvChange(byte kind, byte[] newValue, byte[] oldValue)
    {
        byte[] change = new byte[1 + newValue.Length + oldValue.Length];
        change[0] = kind;
        newValue.CopyTo(change, 1);
        oldValue.CopyTo(change, 1 + newValue.Length);
        return change;
    }

    static void Token(Stream stream, byte token, byte[] data)
    {
        stream.WriteByte(token);
        stream.Write(BitConverter.GetBytes((ushort)data.Length), 0, 2);
        stream.Write(data, 0, data.Length);
    }

    static byte[] BVarChar(string text)
    {
        byte[] chars = Encoding.Unicode.GetBytes(text);
        byte[] value = new byte[chars.Length + 1];
        value[0] = (byte)text.Length;
        chars.CopyTo(value, 1);
        return value;
    }
}
