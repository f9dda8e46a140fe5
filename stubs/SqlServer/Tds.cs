// Stand-in for Microsoft SQL Server: one client connection speaking TDS 7.4 (no encryption):
// PRELOGIN, LOGIN7 with SQL logins, SQL batches and sp_executesql RPCs, attention.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    public class TdsSession
    {
        // SQL_Latin1_General_CP1_CI_AS
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly TcpClient client;
        readonly Stream stream;
        readonly int id;
        int packetSize = 4096;
        string user = "";

        public TdsSession(TcpClient client, int id)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.id = id;
        }

        public void Serve()
        {
            try
            {
                byte type;
                byte[] message;
                // The RESETCONNECTION status of a pooled connection needs nothing: a session keeps no state.
                while ((message = Read(out type)) != null)
                {
                    if (type == 0x12)
                    {
                        Send(PreLogin());
                    }
                    else if (type == 0x10)
                    {
                        if (!Login(message))
                        {
                            break;
                        }
                    }
                    else if (type == 0x01)
                    {
                        int headers = BitConverter.ToInt32(message, 0);
                        Answer("batch", Encoding.Unicode.GetString(message, headers, message.Length - headers), new Dictionary<string, string>(), false);
                    }
                    else if (type == 0x03)
                    {
                        Rpc(message);
                    }
                    else if (type == 0x06)
                    {
                        var w = Writer();
                        Done(w, 0xFD, 0x20, 0, 0);
                        Send(w);
                    }
                    else
                    {
                        Console.WriteLine("[" + id + "] packet type " + type + " not supported by the stand-in");
                        break;
                    }
                }
            }
            catch (IOException)
            {
            }
            client.Close();
        }

        #region 包
        byte[] Read(out byte type)
        {
            var body = new MemoryStream();
            type = 0;
            while (true)
            {
                byte[] header = ReadExact(8);
                if (header == null)
                {
                    return null;
                }
                type = header[0];
                byte[] data = ReadExact((header[2] << 8 | header[3]) - 8);
                if (data == null)
                {
                    return null;
                }
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return body.ToArray();
                }
            }
        }

        byte[] ReadExact(int count)
        {
            var buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                {
                    return null;
                }
                done += n;
            }
            return buffer;
        }

        /// <summary>
        /// Sends a tabular result (type 4), split into packets of the negotiated size.
        /// </summary>
        void Send(BinaryWriter w)
        {
            byte[] payload = ((MemoryStream)w.BaseStream).ToArray();
            int max = packetSize - 8, offset = 0;
            byte number = 1;
            do
            {
                int n = Math.Min(max, payload.Length - offset);
                bool last = offset + n == payload.Length;
                var packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                // Bytes 4-5, the SPID, stay zero here. SQL Server puts the session's id there.
                packet[6] = number++;
                Buffer.BlockCopy(payload, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < payload.Length);
        }

        static BinaryWriter Writer()
        {
            return new BinaryWriter(new MemoryStream());
        }
        #endregion

        #region 登录
        /// <summary>
        /// PRELOGIN answer: version 15.0.4000, encryption not supported, instance ok, no MARS.
        /// </summary>
        BinaryWriter PreLogin()
        {
            var w = Writer();
            // Encryption is answered as not supported (2), so a client that requires encryption
            // fails here. SQL Server can negotiate TLS instead.
            byte[][] options = { new byte[] { 15, 0, 0x0F, 0xA0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, null, new byte[] { 0 } };
            int offset = 4 * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                if (options[i] != null)
                {
                    w.Write((byte)i);
                    w.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)0, (byte)options[i].Length });
                    offset += options[i].Length;
                }
            }
            w.Write((byte)0xFF);
            foreach (var option in options)
            {
                if (option != null)
                {
                    w.Write(option);
                }
            }
            return w;
        }

        bool Login(byte[] m)
        {
            user = LoginString(m, 40);
            int passwordAt = BitConverter.ToUInt16(m, 44), passwordLength = BitConverter.ToUInt16(m, 46) * 2;
            var password = new byte[passwordLength];
            for (int i = 0; i < passwordLength; i++)
            {
                int b = m[passwordAt + i] ^ 0xA5;
                password[i] = (byte)((b << 4 | b >> 4) & 0xFF);
            }
            string database = LoginString(m, 68);
            string expected;
            var w = Writer();
            SqlError error = null;
            // An empty database name always means master here. SQL Server opens the login's
            // default database, which need not be master.
            string found = Program.Find(database == "" ? "master" : database);
            if (!Program.Logins.TryGetValue(user, out expected) || expected != Encoding.Unicode.GetString(password))
            {
                error = new SqlError(18456, 14, "Login failed for user '" + user + "'.");
            }
            else if (found == null || Program.Offline(found))
            {
                error = new SqlError(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.",
                    new SqlError(18456, 14, "Login failed for user '" + user + "'."));
            }
            if (error != null)
            {
                Console.WriteLine("[" + id + "] login " + user + ": " + error.Message);
                Errors(w, error);
                Done(w, 0xFD, 0x02, 0, 0);
                Send(w);
                return false;
            }
            Console.WriteLine("[" + id + "] login " + user + " -> " + found);
            int requested = BitConverter.ToInt32(m, 8);
            EnvChange(w, 1, BVarChar(found), BVarChar("master"));
            EnvChange(w, 7, Concat(new byte[] { 5 }, Collation), new byte[] { 0 });
            var ack = Writer();
            ack.Write((byte)1);
            ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.Write(BVarChar("Microsoft SQL Server"));
            ack.Write(new byte[] { 15, 0, 0x0F, 0xA0 });
            Token(w, 0xAD, ack);
            if (requested >= 512)
            {
                EnvChange(w, 4, BVarChar(requested.ToString()), BVarChar(packetSize.ToString()));
            }
            Done(w, 0xFD, 0, 0, 0);
            Send(w);
            if (requested >= 512)
            {
                packetSize = requested;
            }
            return true;
        }

        static string LoginString(byte[] m, int at)
        {
            return Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
        }
        #endregion

        #region 请求
        /// <summary>
        /// An RPC request: only sp_executesql (proc id 10 or by name), with nvarchar parameters.
        /// </summary>
        void Rpc(byte[] m)
        {
            int at = BitConverter.ToInt32(m, 0);
            int nameLength = BitConverter.ToUInt16(m, at);
            string proc;
            at += 2;
            if (nameLength == 0xFFFF)
            {
                proc = BitConverter.ToUInt16(m, at) == 10 ? "sp_executesql" : "proc " + BitConverter.ToUInt16(m, at);
                at += 2;
            }
            else
            {
                proc = Encoding.Unicode.GetString(m, at, nameLength * 2);
                at += nameLength * 2;
            }
            at += 2;
            var values = new List<KeyValuePair<string, string>>();
            string unsupported = null;
            while (at < m.Length && unsupported == null)
            {
                string name = Encoding.Unicode.GetString(m, at + 1, m[at] * 2);
                at += 1 + m[at] * 2 + 1;
                byte type = m[at++];
                if (type != 0xE7 && type != 0xEF)
                {
                    unsupported = "parameter " + name + " of TDS type 0x" + type.ToString("X2");
                    break;
                }
                int max = BitConverter.ToUInt16(m, at);
                at += 2 + 5;
                values.Add(new KeyValuePair<string, string>(name, max == 0xFFFF ? Plp(m, ref at) : Chars(m, ref at)));
            }
            if (unsupported == null && (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count < 1))
            {
                unsupported = proc;
            }
            if (unsupported != null)
            {
                Console.WriteLine("[" + id + "] rpc " + proc + ": " + unsupported + " not supported by the stand-in");
                var w = Writer();
                Errors(w, new SqlError(50000, 16, "RPC not supported by the SQL Server stand-in: " + unsupported));
                Done(w, 0xFE, 0x02, 0, 0);
                Send(w);
                return;
            }
            var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < values.Count; i++)
            {
                parameters[values[i].Key] = values[i].Value;
            }
            Answer("rpc", values[0].Value, parameters, true);
        }

        static string Chars(byte[] m, ref int at)
        {
            int length = BitConverter.ToUInt16(m, at);
            at += 2;
            if (length == 0xFFFF)
            {
                return null;
            }
            at += length;
            return Encoding.Unicode.GetString(m, at - length, length);
        }

        static string Plp(byte[] m, ref int at)
        {
            ulong total = BitConverter.ToUInt64(m, at);
            at += 8;
            if (total == ulong.MaxValue)
            {
                return null;
            }
            var data = new MemoryStream();
            int chunk;
            while ((chunk = BitConverter.ToInt32(m, at)) > 0)
            {
                data.Write(m, at + 4, chunk);
                at += 4 + chunk;
            }
            at += 4;
            return Encoding.Unicode.GetString(data.ToArray());
        }

        /// <summary>
        /// Runs a statement and sends its rows, its DONE or its errors.
        /// </summary>
        void Answer(string kind, string sql, Dictionary<string, string> parameters, bool rpc)
        {
            var w = Writer();
            string outcome;
            byte done = rpc ? (byte)0xFE : (byte)0xFD;
            try
            {
                Rows rows = Program.Execute(sql, parameters);
                if (rows == null)
                {
                    outcome = "done";
                    Done(w, done, 0, 0, 0);
                }
                else
                {
                    outcome = rows.Values.Count + " row(s)";
                    ColMetadata(w, rows);
                    foreach (var value in rows.Values)
                    {
                        w.Write((byte)0xD1);
                        if (rows.Float)
                        {
                            w.Write((byte)(value == null ? 0 : 8));
                            if (value != null)
                            {
                                w.Write((double)value);
                            }
                        }
                        else if (value == null)
                        {
                            w.Write((ushort)0xFFFF);
                        }
                        else
                        {
                            w.Write((ushort)(((string)value).Length * 2));
                            w.Write(Encoding.Unicode.GetBytes((string)value));
                        }
                    }
                    if (rpc)
                    {
                        Done(w, 0xFF, 0x10, 0xC1, rows.Values.Count);
                        w.Write((byte)0x79);
                        w.Write(0);
                        Done(w, 0xFE, 0, 0, 0);
                    }
                    else
                    {
                        Done(w, 0xFD, 0x10, 0xC1, rows.Values.Count);
                    }
                }
            }
            catch (SqlError e)
            {
                outcome = "error " + e.Number + ": " + e.Message;
                w = Writer();
                Errors(w, e);
                Done(w, done, 0x02, 0, 0);
            }
            string line = string.Join(" ", sql.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (var p in parameters)
            {
                line += " " + p.Key + "='" + p.Value + "'";
            }
            Console.WriteLine("[" + id + "] " + kind + " (" + user + "): " + line + " -> " + outcome);
            Send(w);
        }
        #endregion

        #region 令牌
        static void ColMetadata(BinaryWriter w, Rows rows)
        {
            w.Write((byte)0x81);
            w.Write((ushort)1);
            w.Write(0u);
            w.Write((ushort)0x0001);
            if (rows.Float)
            {
                w.Write((byte)0x6D);
                w.Write((byte)8);
            }
            else
            {
                w.Write((byte)0xE7);
                w.Write((ushort)8000);
                w.Write(Collation);
            }
            w.Write(BVarChar(rows.Column));
        }

        void Errors(BinaryWriter w, SqlError e)
        {
            for (; e != null; e = e.Next)
            {
                var t = Writer();
                t.Write(e.Number);
                t.Write((byte)1);
                t.Write(e.Class);
                t.Write((ushort)e.Message.Length);
                t.Write(Encoding.Unicode.GetBytes(e.Message));
                t.Write(BVarChar(Environment.MachineName));
                t.Write(BVarChar(""));
                // The line number, and the state written above, are always 1 here. SQL Server
                // reports the line of the failing statement and a state that depends on the error.
                t.Write(1);
                Token(w, 0xAA, t);
            }
        }

        static void Done(BinaryWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            var t = Writer();
            t.Write(type);
            t.Write(newValue);
            t.Write(oldValue);
            Token(w, 0xE3, t);
        }

        static void Token(BinaryWriter w, byte token, BinaryWriter body)
        {
            byte[] data = ((MemoryStream)body.BaseStream).ToArray();
            w.Write(token);
            w.Write((ushort)data.Length);
            w.Write(data);
        }

        static byte[] BVarChar(string s)
        {
            return Concat(new[] { (byte)s.Length }, Encoding.Unicode.GetBytes(s));
        }

        static byte[] Concat(byte[] a, byte[] b)
        {
            var r = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, r, 0, a.Length);
            Buffer.BlockCopy(b, 0, r, a.Length, b.Length);
            return r;
        }
        #endregion
    }
}
