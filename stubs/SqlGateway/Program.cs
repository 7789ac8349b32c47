// Stand-in for SQL Server's and the AS400's name handling in front of PostgreSQL, which serves
// the three databases here. A relay of PostgreSQL's wire protocol: it lower-cases the database
// name of the startup message (SQL Server's names are case-insensitive) and puts double quotes
// around names that end in '#' (DB2's PHPRO#) in Query and Parse messages, outside string
// literals. Every other byte passes through untouched.
// Usage: mono SqlGateway.exe <listen port> <PostgreSQL port>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlGateway
{
    static class Program
    {
        static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Relay(client, int.Parse(args[1]))).Start();
            }
        }

        static void Relay(TcpClient client, int serverPort)
        {
            using (client)
            using (TcpClient server = new TcpClient())
            {
                try
                {
                    server.Connect(IPAddress.Loopback, serverPort);
                    Stream c = client.GetStream(), s = server.GetStream();
                    byte[] startup = Read(c, ReadInt(c) - 4);
                    // SSL and GSS encryption requests are answered 'N'; the real startup follows.
                    while (startup.Length == 4 && (ToInt(startup) == 80877103 || ToInt(startup) == 80877104))
                    {
                        c.WriteByte((byte)'N');
                        startup = Read(c, ReadInt(c) - 4);
                    }
                    string text = Encoding.UTF8.GetString(startup);
                    int at = text.IndexOf("\0database\0", StringComparison.Ordinal);
                    if (at >= 0)
                        for (int i = at + 10; startup[i] != 0; i++)
                            startup[i] = (byte)char.ToLowerInvariant((char)startup[i]);
                    Send(s, new byte[0], startup);
                    new Thread(() => { try { s.CopyTo(c); } catch (Exception) { } client.Close(); }).Start();
                    int type;
                    while ((type = c.ReadByte()) >= 0)
                    {
                        byte[] body = Read(c, ReadInt(c) - 4);
                        if (type == 'Q' || type == 'P')
                        {
                            // Parse starts with the statement name and ends with binary type ids;
                            // Query holds the text alone.
                            int start = type == 'P' ? Array.IndexOf(body, (byte)0) + 1 : 0;
                            int end = Array.IndexOf(body, (byte)0, start);
                            byte[] sql = Encoding.UTF8.GetBytes(Regex.Replace(Encoding.UTF8.GetString(body, start, end - start),
                                "'[^']*'?|\"[^\"]*\"?|(?<![\\w$#])[A-Za-z_][\\w$#]*#(?![\\w$])",
                                m => m.Value[0] == '\'' || m.Value[0] == '"' ? m.Value : "\"" + m.Value + "\""));
                            MemoryStream rewritten = new MemoryStream();
                            rewritten.Write(body, 0, start);
                            rewritten.Write(sql, 0, sql.Length);
                            rewritten.Write(body, end, body.Length - end);
                            body = rewritten.ToArray();
                        }
                        Send(s, new[] { (byte)type }, body);
                    }
                }
                catch (Exception) { }
            }
        }

        static void Send(Stream s, byte[] type, byte[] body)
        {
            byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(body.Length + 4));
            MemoryStream m = new MemoryStream();
            m.Write(type, 0, type.Length);
            m.Write(length, 0, 4);
            m.Write(body, 0, body.Length);
            s.Write(m.GetBuffer(), 0, (int)m.Length);
        }

        static int ReadInt(Stream s)
        {
            return ToInt(Read(s, 4));
        }

        static int ToInt(byte[] b)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(b, 0));
        }

        static byte[] Read(Stream s, int count)
        {
            byte[] b = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = s.Read(b, got, count - got)) <= 0) throw new IOException("closed");
            return b;
        }
    }
}
