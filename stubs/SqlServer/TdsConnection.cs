// A stand-in for SQL Server (which can't be had here) that speaks just enough TDS for
// W_2_DatabaseOperations, written from the MS-TDS specification. This file: one client
// connection, from PRELOGIN and LOGIN7 to the SQL batches and RPC requests that follow.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal sealed class TdsConnection
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, TransactionManager = 0x0E,
            Login7 = 0x10, PreLogin = 0x12;
        private const byte StatusEndOfMessage = 0x01, StatusResetConnection = 0x08, StatusResetConnectionSkipTransaction = 0x10;
        private const string ServerName = "SQL Server stand-in";
        private static readonly byte[] Version = { 16, 0, 0x03, 0xE8 }; // 16.0.1000

        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly Database database;
        private readonly int spid;
        private int packetSize = 4096;
        private int nextPacketSize;

        public TdsConnection(TcpClient client, Database database, int spid)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.database = database;
            this.spid = spid;
        }

        /// <summary>Answers messages until the client goes away or the server stops.</summary>
        public void Run()
        {
            try
            {
                while (true)
                {
                    var message = ReadMessage(out byte type, out byte status);
                    if (message == null) { return; }
                    Send(Answer(type, status, message));
                    if (nextPacketSize != 0)
                    {
                        packetSize = nextPacketSize;
                        nextPacketSize = 0;
                    }
                }
            }
            catch (Exception)
            {
                // A closed socket, a stopped server or a message that can't be read (a login, say)
                // ends this connection only.
            }
            finally
            {
                client.Dispose();
            }
        }

        private byte[] Answer(byte type, byte status, byte[] message)
        {
            var reply = new TdsWriter();
            // A pooled connection's next request asks for a reset; there is no session state to
            // reset, so it is only acknowledged (ENVCHANGE type 18), as SQL Server does.
            if ((type == SqlBatch || type == Rpc || type == TransactionManager) &&
                (status & (StatusResetConnection | StatusResetConnectionSkipTransaction)) != 0)
            {
                reply.EnvChange(18, Array.Empty<byte>(), Array.Empty<byte>());
            }
            switch (type)
            {
                case PreLogin: return PreLoginReply();
                case Login7: Login(message, reply); break;
                case SqlBatch: Guarded(reply, TdsWriter.DoneToken, () => Batch(message, reply)); break;
                case Rpc: Guarded(reply, TdsWriter.DoneProcToken, () => Procedure(message, reply)); break;
                case Attention: reply.Done(TdsWriter.DoneToken, TdsWriter.DoneAttention, 0); break;
                case TransactionManager:
                    reply.Error(50000, 16, "The SQL Server stand-in does not support transactions.", ServerName);
                    reply.Done(TdsWriter.DoneToken, TdsWriter.DoneError, 0);
                    break;
                default: throw new IOException($"Unexpected TDS packet type 0x{type:X2}.");
            }
            return reply.ToArray();
        }

        /// <summary>A request that can't be read or run is still answered, with an error, so the client raises SqlException.</summary>
        private static void Guarded(TdsWriter reply, byte doneToken, Action handle)
        {
            try
            {
                handle();
            }
            catch (Exception e)
            {
                var error = e as SqlError ?? new SqlError(50000, "The SQL Server stand-in could not read or run this request: " + e.Message);
                reply.Error(error.Number, error.Class, error.Message, ServerName);
                reply.Done(doneToken, TdsWriter.DoneError, 0);
            }
        }

        /// <summary>PRELOGIN reply: option table (token, big-endian offset and length), 0xFF, then the data.</summary>
        private static byte[] PreLoginReply()
        {
            var options = new (byte Token, byte[] Data)[]
            {
                (0x00, new byte[] { Version[0], Version[1], Version[2], Version[3], 0, 0 }), // VERSION
                (0x01, new byte[] { 0x02 }), // ENCRYPTION: ENCRYPT_NOT_SUP, so no TLS follows
                (0x02, new byte[] { 0x00 }), // INSTOPT
                (0x03, new byte[4]), // THREADID
                (0x04, new byte[] { 0x00 }), // MARS off
            };
            var table = new List<byte>();
            var data = new List<byte>();
            int offset = options.Length * 5 + 1;
            foreach (var (token, value) in options)
            {
                table.Add(token);
                table.AddRange(new[] { (byte)((offset + data.Count) >> 8), (byte)(offset + data.Count) });
                table.AddRange(new[] { (byte)(value.Length >> 8), (byte)value.Length });
                data.AddRange(value);
            }
            table.Add(0xFF);
            table.AddRange(data);
            return table.ToArray();
        }

        /// <summary>Accepts any login. The client's packet size is taken as asked (within 512..32767).</summary>
        private void Login(byte[] message, TdsWriter reply)
        {
            int asked = (int)BinaryPrimitives.ReadUInt32LittleEndian(message.AsSpan(8));
            int offset = BinaryPrimitives.ReadUInt16LittleEndian(message.AsSpan(68));
            int length = BinaryPrimitives.ReadUInt16LittleEndian(message.AsSpan(70));
            var databaseName = length == 0 ? "master" : new TdsReader(message, offset).Chars(length);

            reply.EnvChange(1, databaseName, "master");
            reply.EnvChange(2, "us_english", "");
            reply.EnvChange(7, TdsWriter.Collation, Array.Empty<byte>());
            reply.LoginAck(ServerName, Version);
            var newSize = asked == 0 ? packetSize : Math.Clamp(asked, 512, 32767);
            reply.EnvChange(4, newSize.ToString(), packetSize.ToString());
            reply.Done(TdsWriter.DoneToken, 0, 0);
            // Both sides use the new size from the message after the login reply.
            nextPacketSize = newSize;
        }

        /// <summary>
        /// A SQL batch: ALL_HEADERS, then the text. Batches of SET statements alone are accepted and
        /// ignored; any other text goes to the statement engine, which refuses what it doesn't know.
        /// </summary>
        private void Batch(byte[] message, TdsWriter reply)
        {
            var reader = new TdsReader(message);
            reader.SkipAllHeaders();
            var text = reader.Rest();
            if (Regex.IsMatch(text, @"^\s*(SET\s+[^;]+;?\s*)+$", RegexOptions.IgnoreCase))
            {
                reply.Done(TdsWriter.DoneToken, 0, 0);
                return;
            }
            Statement(text, new List<Parameter>(), reply, TdsWriter.DoneToken);
        }

        /// <summary>
        /// An RPC request: ALL_HEADERS, the procedure (only sp_executesql, id 10), option flags, then
        /// parameters: the statement, its declaration string, then the statement's own parameters.
        /// </summary>
        private void Procedure(byte[] message, TdsWriter reply)
        {
            var reader = new TdsReader(message);
            reader.SkipAllHeaders();
            int nameLength = reader.UInt16();
            var procedure = nameLength == 0xFFFF ? "#" + reader.UInt16() : reader.Chars(nameLength);
            reader.UInt16(); // option flags
            var parameters = new List<Parameter>();
            while (!reader.AtEnd && reader.Peek() != 0xFF) // 0xFF would start a further RPC, which this client never sends
            {
                parameters.Add(ReadParameter(reader));
            }
            if (procedure != "#10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                throw new SqlError(2812, $"Could not find stored procedure '{procedure}'.");
            }
            if (parameters.Count == 0 || !(parameters[0].Value is string statement))
            {
                throw new SqlError(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
            }
            parameters.RemoveRange(0, Math.Min(2, parameters.Count));
            bool succeeded = Statement(statement, parameters, reply, TdsWriter.DoneInProcToken);
            reply.ReturnStatus(succeeded ? 0 : 1);
            reply.Done(TdsWriter.DoneProcToken, succeeded ? 0 : TdsWriter.DoneError, 0);
        }

        private static Parameter ReadParameter(TdsReader reader)
        {
            var parameter = new Parameter { Name = reader.BVarChar() };
            reader.Byte(); // status flags
            byte type = reader.Byte();
            if (type == 0xF3) { parameter.Table = ReadTableValue(reader); }
            else { parameter.Value = reader.Value(reader.TypeInfo(type)); }
            return parameter;
        }

        /// <summary>
        /// TVP_TYPE_INFO and its rows: type name (database, schema, type), column metadata (0xFFFF
        /// for a NULL table), optional ordering tokens 0x10 and 0x11, 0x00, then rows (0x01 and each
        /// column's value; columns flagged default, 0x0200, send none), 0x00.
        /// </summary>
        private static TableValue ReadTableValue(TdsReader reader)
        {
            reader.BVarChar(); // database
            var table = new TableValue { Schema = reader.BVarChar(), TypeName = reader.BVarChar() };
            int count = reader.UInt16();
            table.ColumnCount = count == 0xFFFF ? -1 : count;
            var columns = new List<(WireType Type, bool Default)>();
            for (int i = 0; i < table.ColumnCount; i++)
            {
                reader.UInt32(); // user type
                int flags = reader.UInt16();
                var type = reader.TypeInfo(reader.Byte());
                reader.BVarChar(); // column name, always empty
                columns.Add((type, (flags & 0x0200) != 0));
            }
            for (byte token = reader.Byte(); token != 0x00; token = reader.Byte())
            {
                if (token == 0x10) { reader.Skip(reader.UInt16() * 3); }
                else if (token == 0x11) { reader.Skip(reader.UInt16() * 2); }
                else { throw new SqlError(8009, $"Unexpected table-valued parameter token 0x{token:X2}."); }
            }
            while (reader.Byte() == 0x01)
            {
                var row = new object[columns.Count];
                for (int i = 0; i < columns.Count; i++)
                {
                    row[i] = columns[i].Default ? null : reader.Value(columns[i].Type);
                }
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>Runs one statement and writes its result set and DONE (or DONEINPROC) token, or its error.</summary>
        private bool Statement(string text, List<Parameter> parameters, TdsWriter reply, byte doneToken)
        {
            int more = doneToken == TdsWriter.DoneInProcToken ? TdsWriter.DoneMore : 0;
            StatementResult result;
            try
            {
                result = database.Execute(text, parameters);
            }
            catch (SqlError error)
            {
                reply.Error(error.Number, error.Class, error.Message, ServerName);
                reply.Done(doneToken, more | TdsWriter.DoneError, 0);
                return false;
            }
            if (result.Columns != null)
            {
                reply.ColumnMetadata(result.Columns);
                foreach (var row in result.Rows) { reply.Row(result.Columns, row); }
            }
            reply.Done(doneToken, more | TdsWriter.DoneCount, result.RowCount);
            return true;
        }

        /// <summary>Joins the packets of one message; returns null when the client has closed.</summary>
        private byte[] ReadMessage(out byte type, out byte status)
        {
            type = 0;
            status = 0;
            var message = new MemoryStream();
            var header = new byte[8];
            for (bool first = true; ; first = false)
            {
                if (stream.ReadAtLeast(header, header.Length, throwOnEndOfStream: false) < header.Length) { return null; }
                int length = header[2] << 8 | header[3];
                if (length < header.Length) { throw new IOException("Bad TDS packet length."); }
                var data = new byte[length - header.Length];
                if (stream.ReadAtLeast(data, data.Length, throwOnEndOfStream: false) < data.Length) { return null; }
                if (first)
                {
                    type = header[0];
                    status = header[1];
                }
                message.Write(data);
                if ((header[1] & StatusEndOfMessage) != 0) { return message.ToArray(); }
            }
        }

        /// <summary>Sends one reply message in packets of the negotiated size.</summary>
        private void Send(byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int count = Math.Min(packetSize - 8, data.Length - offset);
                var packet = new byte[count + 8];
                packet[0] = Reply;
                packet[1] = offset + count == data.Length ? StatusEndOfMessage : (byte)0;
                BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
                BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(4), (ushort)spid);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, count);
                stream.Write(packet);
                offset += count;
            }
            while (offset < data.Length);
        }
    }
}
