/*
 * Stand-in for SQL Server, which cannot be had here. It answers as much TDS as SqlClient needs on
 * 127.0.0.1 at the port given as its first argument: PRELOGIN (no encryption), LOGIN7 (any login is
 * accepted), SQL batches calling a scalar function as "Select dbo.Name(args)", and RPC calls of
 * stored procedures. Every call runs one parameterized SQLite statement from sql/procedures/<name>.sql
 * over the database that sql/schema.sql and sql/seed.sql build in memory; an unknown call answers a
 * TDS error, which SqlClient raises as SqlException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    public static class TdsServer
    {
        private const byte Tabular = 0x04;

        public static void Main(string[] args)
        {
            var database = new Database(Path.Combine(AppContext.BaseDirectory, "sql"));
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, database)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, Database database)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while (ReadMessage(stream, out type, out message))
                    {
                        var response = new TokenWriter();
                        switch (type)
                        {
                            case 0x12: response.PreLogin(); break;
                            case 0x10: response.LoginAck(); break;
                            case 0x01: Run(database, response, ParseBatch(message), false); break;
                            case 0x03: Run(database, response, ParseRpc(message), true); break;
                            // Other message types get a bare DONE and have no effect, where SQL
                            // Server would act on them.
                            default: response.Done(0xFD, type == 0x06 ? 0x0020 : 0, 0); break;
                        }
                        Send(stream, response.ToArray());
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static void Run(Database database, TokenWriter response, Call call, bool isProcedure)
        {
            try
            {
                List<object[]> rows;
                string[] columns = database.Execute(call.Name, call.Parameters, out rows);
                if (columns != null)
                {
                    response.Result(columns, rows);
                }

                if (isProcedure)
                {
                    // A procedure always returns status 0 and no output parameters, whatever its
                    // statement does; SQL Server returns the procedure's RETURN value.
                    if (columns != null) response.Done(0xFF, 0x0010, rows.Count);
                    response.ReturnStatus(0);
                    response.Done(0xFE, 0, 0);
                }
                else
                {
                    // A statement with no result set reports a count of 0 here, and none at all
                    // from a procedure, rather than the rows it changed, as SQL Server does.
                    response.Done(0xFD, 0x0010, rows == null ? 0 : rows.Count);
                }
            }
            catch (Exception e)
            {
                response.Error(e is KeyNotFoundException ? 2812 : 50000, e.Message, call.Name);
                response.Done(isProcedure ? (byte)0xFE : (byte)0xFD, 0x0002, 0);
            }
        }

        private static bool ReadMessage(Stream stream, out byte type, out byte[] message)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!ReadExactly(stream, header)) { message = null; return false; }
                type = header[0];
                var payload = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(stream, payload)) { message = null; return false; }
                body.Write(payload, 0, payload.Length);
            }
            while ((header[1] & 0x01) == 0);
            message = body.ToArray();
            return true;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
            }
            return true;
        }

        private static void Send(Stream stream, byte[] message)
        {
            // Packets are always cut at 4096 bytes; the packet size asked for at login is not
            // read.
            const int MaxPayload = 4096 - 8;
            byte packetId = 1;
            for (int offset = 0; offset < message.Length || offset == 0; offset += MaxPayload)
            {
                int length = Math.Min(MaxPayload, message.Length - offset);
                bool last = offset + length >= message.Length;
                var packet = new byte[length + 8];
                packet[0] = Tabular;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Array.Copy(message, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                if (last) break;
            }
        }

        private class Call
        {
            public string Name;
            public Dictionary<string, object> Parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// A batch is a scalar function call, "Select dbo.[Name](1, DEFAULT, 'text')": its
        /// arguments become the parameters p1, p2, ... of that function's statement.
        /// </summary>
        private static Call ParseBatch(byte[] message)
        {
            int headers = BitConverter.ToInt32(message, 0);
            string text = Encoding.Unicode.GetString(message, headers, message.Length - headers).Trim();
            var call = new Call { Name = text };
            // Only this one form of batch is understood; any other T-SQL stays as the whole call
            // name and fails as an unknown procedure.
            Match match = Regex.Match(text, @"^select\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*\((.*)\)\s*;?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success) return call;
            call.Name = match.Groups[1].Value;
            int index = 0;
            foreach (Match argument in Regex.Matches(match.Groups[2].Value, @"\s*('(?:[^']|'')*'|[^,]+)\s*(,|$)"))
            {
                string value = argument.Groups[1].Value.Trim();
                // DEFAULT becomes NULL rather than the function's declared default, and an
                // argument may be only a quoted string or an integer.
                object parsed = value.StartsWith("'") ? value.Substring(1, value.Length - 2).Replace("''", "'")
                    : value.Equals("DEFAULT", StringComparison.OrdinalIgnoreCase) || value.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? null
                    : (object)long.Parse(value);
                call.Parameters["p" + ++index] = parsed;
            }
            return call;
        }

        private static Call ParseRpc(byte[] message)
        {
            var reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            reader.ReadBytes(reader.ReadInt32() - 4);
            int nameLength = reader.ReadUInt16();
            var call = new Call { Name = nameLength == 0xFFFF ? "sp_" + reader.ReadUInt16() : ReadUnicode(reader, nameLength) };
            reader.ReadUInt16();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = ReadUnicode(reader, reader.ReadByte()).TrimStart('@');
                reader.ReadByte();
                call.Parameters[name.ToLowerInvariant()] = ReadValue(reader);
            }
            return call;
        }

        private static string ReadUnicode(BinaryReader reader, int characters)
        {
            return Encoding.Unicode.GetString(reader.ReadBytes(characters * 2));
        }

        /// <summary>
        /// Reads one parameter's TYPE_INFO and value: the integers, bits and strings that the
        /// callers pass, as SqlClient sends them.
        /// </summary>
        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                {
                    reader.ReadByte();
                    int length = reader.ReadByte();
                    if (length == 0) return null;
                    byte[] data = reader.ReadBytes(length);
                    long value = 0;
                    for (int i = length - 1; i >= 0; i--) value = (value << 8) | data[i];
                    return length == 4 ? (int)value : length == 2 ? (short)value : value;
                }
                case 0xE7: // NVARCHAR
                {
                    int maxLength = reader.ReadUInt16();
                    reader.ReadBytes(5);
                    byte[] data;
                    if (maxLength == 0xFFFF)
                    {
                        if (reader.ReadUInt64() == ulong.MaxValue) return null;
                        var chunks = new MemoryStream();
                        for (int chunk; (chunk = reader.ReadInt32()) > 0;) chunks.Write(reader.ReadBytes(chunk), 0, chunk);
                        data = chunks.ToArray();
                    }
                    else
                    {
                        int length = reader.ReadUInt16();
                        if (length == 0xFFFF) return null;
                        data = reader.ReadBytes(length);
                    }
                    return Encoding.Unicode.GetString(data);
                }
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
            }
        }
    }

    /// <summary>
    /// Builds the tokens of one tabular response.
    /// </summary>
    public class TokenWriter
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly MemoryStream buffer = new MemoryStream();
        private readonly BinaryWriter writer;

        public TokenWriter()
        {
            writer = new BinaryWriter(buffer, Encoding.Unicode);
        }

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }

        public void PreLogin()
        {
            // Options VERSION, ENCRYPTION (not supported) and MARS (off), then their data.
            writer.Write(new byte[] { 0x00, 0, 16, 0, 6, 0x01, 0, 22, 0, 1, 0x04, 0, 23, 0, 1, 0xFF, 13, 0, 0, 0, 0, 0, 0x02, 0x00 });
        }

        /// <summary>
        /// Unlike SQL Server, the login answer carries no ENVCHANGE tokens for database, language
        /// or packet size.
        /// </summary>
        public void LoginAck()
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(3 + Collation.Length));
            writer.Write((byte)7);
            writer.Write((byte)Collation.Length);
            writer.Write(Collation);
            writer.Write((byte)0);

            byte[] name = Encoding.Unicode.GetBytes("SQL Server stand-in");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + name.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)(name.Length / 2));
            writer.Write(name);
            writer.Write(new byte[] { 13, 0, 0, 0 });
            Done(0xFD, 0, 0);
        }

        public void Result(string[] columns, List<object[]> rows)
        {
            var types = new byte[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                // Column types come from the first non-null value: integers are sent as 4-byte
                // ints, reals as 8-byte floats, and all else as nvarchar(8000) text, rather than
                // the declared SQL Server column types.
                types[i] = 0xE7;
                foreach (object[] row in rows)
                {
                    if (row[i] is long) { types[i] = 0x26; break; }
                    if (row[i] is double) { types[i] = 0x6D; break; }
                    if (row[i] != null) break;
                }
            }

            writer.Write((byte)0x81);
            writer.Write((ushort)columns.Length);
            for (int i = 0; i < columns.Length; i++)
            {
                writer.Write(0u);
                writer.Write((ushort)0x0001);
                writer.Write(types[i]);
                if (types[i] == 0xE7) { writer.Write((ushort)8000); writer.Write(Collation); }
                else writer.Write((byte)(types[i] == 0x26 ? 4 : 8));
                writer.Write((byte)columns[i].Length);
                writer.Write(Encoding.Unicode.GetBytes(columns[i]));
            }

            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < columns.Length; i++)
                {
                    object value = row[i];
                    if (types[i] == 0x26)
                    {
                        writer.Write((byte)(value == null ? 0 : 4));
                        if (value != null) writer.Write((int)Convert.ToInt64(value));
                    }
                    else if (types[i] == 0x6D)
                    {
                        writer.Write((byte)(value == null ? 0 : 8));
                        if (value != null) writer.Write(Convert.ToDouble(value));
                    }
                    else if (value == null)
                    {
                        writer.Write((ushort)0xFFFF);
                    }
                    else
                    {
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                        writer.Write((ushort)text.Length);
                        writer.Write(text);
                    }
                }
            }
        }

        public void ReturnStatus(int status)
        {
            writer.Write((byte)0x79);
            writer.Write(status);
        }

        public void Done(byte token, int status, long rowCount)
        {
            writer.Write(token);
            writer.Write((ushort)status);
            writer.Write((ushort)0);
            writer.Write(rowCount);
        }

        public void Error(int number, string message, string procedure)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("stand-in");
            byte[] proc = Encoding.Unicode.GetBytes(procedure.Length > 100 ? procedure.Substring(0, 100) : procedure);
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + proc.Length + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)(text.Length / 2));
            writer.Write(text);
            writer.Write((byte)(server.Length / 2));
            writer.Write(server);
            writer.Write((byte)(proc.Length / 2));
            writer.Write(proc);
            writer.Write(1);
        }
    }
}
