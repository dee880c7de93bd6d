// A stand-in for SQL Server (which can't be had here) that speaks just enough TDS for
// W_2_DatabaseOperations, written from the MS-TDS specification. This file: reading the data
// types of a client message and writing the tokens of a reply (MS-TDS 2.2.4 to 2.2.7).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>TYPE_INFO of a parameter or table-valued parameter column.</summary>
    internal struct WireType
    {
        public byte Id;
        public int Length; // 0xFFFF for a PLP (MAX) type
        public byte Precision;
        public byte Scale;
    }

    /// <summary>Reads a whole client message (all packets joined, headers removed).</summary>
    internal sealed class TdsReader
    {
        private readonly byte[] data;
        private int position;

        public TdsReader(byte[] data, int position = 0)
        {
            this.data = data;
            this.position = position;
        }

        public bool AtEnd => position >= data.Length;
        public byte Peek() => data[position];
        public byte Byte() => data[position++];
        public ushort UInt16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(position)); position += 2; return v; }
        public uint UInt32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(position)); position += 4; return v; }
        public ulong UInt64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(data.AsSpan(position)); position += 8; return v; }
        public void Skip(int count) => position += count;

        public byte[] Bytes(int count)
        {
            if (position + count > data.Length) { throw new EndOfStreamException(); }
            var result = data.AsSpan(position, count).ToArray();
            position += count;
            return result;
        }

        public string Chars(int count) => Encoding.Unicode.GetString(Bytes(count * 2));
        public string BVarChar() => Chars(Byte());
        public string Rest() => Encoding.Unicode.GetString(Bytes(data.Length - position));

        /// <summary>ALL_HEADERS (TDS 7.2 and later): a total length that counts itself, then headers we don't need.</summary>
        public void SkipAllHeaders() => Skip((int)UInt32() - 4);

        /// <summary>TYPE_INFO of the types the client sends for this project's parameters.</summary>
        public WireType TypeInfo(byte id)
        {
            var type = new WireType { Id = id };
            switch (id)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                    type.Length = Byte();
                    break;
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    type.Length = Byte();
                    type.Precision = Byte();
                    type.Scale = Byte();
                    break;
                case 0xE7: // NVARCHAR, 0xFFFF for NVARCHAR(MAX)
                case 0xEF: // NCHAR
                    type.Length = UInt16();
                    Skip(5); // collation
                    break;
                case 0x63: // NTEXT: the client sends a statement of over 4000 characters as this
                    type.Length = (int)UInt32();
                    Skip(5);
                    break;
                default:
                    // Only these type ids are read here; any other, such as a date or binary type,
                    // is refused with error 8009, while SQL Server accepts every parameter type
                    // that TDS defines.
                    throw new SqlError(8009, $"The SQL Server stand-in does not read parameters of TDS type 0x{id:X2}.");
            }
            return type;
        }

        /// <summary>A value by its TYPE_INFO: long, bool, decimal, string or null.</summary>
        public object Value(WireType type)
        {
            int length;
            switch (type.Id)
            {
                case 0x26:
                    switch (Byte())
                    {
                        case 0: return null;
                        case 1: return (long)Byte();
                        case 2: return (long)(short)UInt16();
                        case 4: return (long)(int)UInt32();
                        default: return (long)UInt64();
                    }
                case 0x68:
                    return Byte() == 0 ? null : (object)(Byte() != 0);
                case 0x6A:
                case 0x6C:
                    length = Byte();
                    if (length == 0) { return null; }
                    bool positive = Byte() == 1;
                    var magnitude = new byte[16];
                    Bytes(length - 1).CopyTo(magnitude, 0);
                    return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4),
                        BitConverter.ToInt32(magnitude, 8), !positive, type.Scale);
                case 0x63:
                    length = (int)UInt32();
                    return length == -1 ? null : Encoding.Unicode.GetString(Bytes(length));
                default:
                    if (type.Length == 0xFFFF)
                    {
                        var bytes = Plp();
                        return bytes == null ? null : Encoding.Unicode.GetString(bytes);
                    }
                    length = UInt16();
                    return length == 0xFFFF ? null : Encoding.Unicode.GetString(Bytes(length));
            }
        }

        /// <summary>PLP_BODY: total length (all ones for NULL; may be "unknown"), chunks, a zero-length terminator.</summary>
        private byte[] Plp()
        {
            if (UInt64() == ulong.MaxValue) { return null; }
            var result = new MemoryStream();
            for (int length = (int)UInt32(); length != 0; length = (int)UInt32())
            {
                result.Write(Bytes(length));
            }
            return result.ToArray();
        }
    }

    /// <summary>Builds the data of a server message: tokens with little-endian numbers.</summary>
    internal sealed class TdsWriter
    {
        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409 with its comparison flags, sort id 52.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() => buffer.ToArray();
        public void Byte(int value) => buffer.WriteByte((byte)value);
        public void Bytes(byte[] value) => buffer.Write(value);
        public void UInt16(int value) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)value); buffer.Write(b); }
        public void UInt32(uint value) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, value); buffer.Write(b); }
        public void UInt64(ulong value) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(b, value); buffer.Write(b); }

        public void BVarChar(string value)
        {
            Byte(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void UsVarChar(string value)
        {
            UInt16(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>A token whose body starts with its USHORT length.</summary>
        private void Sized(byte token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            var bytes = inner.ToArray();
            Byte(token);
            UInt16(bytes.Length);
            Bytes(bytes);
        }

        public void EnvChange(byte type, string newValue, string oldValue) =>
            Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue) =>
            Sized(0xE3, w => { w.Byte(type); w.Byte(newValue.Length); w.Bytes(newValue); w.Byte(oldValue.Length); w.Bytes(oldValue); });

        public void LoginAck(string programName, byte[] version) => Sized(0xAD, w =>
        {
            w.Byte(1); // SQL_TSQL
            // The reply always names TDS 7.4, whatever version the client's LOGIN7 asked for; SQL
            // Server answers with the version it settles on from that request.
            w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
            w.BVarChar(programName);
            w.Bytes(version);
        });

        public void Error(int number, byte errorClass, string message, string serverName) => Sized(0xAA, w =>
        {
            w.UInt32((uint)number);
            w.Byte(1); // state
            w.Byte(errorClass);
            w.UsVarChar(message);
            w.BVarChar(serverName);
            w.BVarChar(""); // procedure
            w.UInt32(1); // line
        });

        public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

        public void Done(byte token, int status, long rowCount)
        {
            Byte(token);
            UInt16(status);
            UInt16(0); // current command
            UInt64((ulong)rowCount);
        }

        public void ReturnStatus(int value)
        {
            Byte(0x79);
            UInt32((uint)value);
        }

        public void ColumnMetadata(List<Column> columns)
        {
            Byte(0x81);
            UInt16(columns.Count);
            foreach (var column in columns)
            {
                UInt32(0); // user type
                // Flags: every column is sent as nullable (fNullable), because the client reads a
                // value of a column marked NOT NULL without the length byte that INTN, BITN and
                // DECIMALN values carry.
                UInt16(0x01);
                switch (column.Kind)
                {
                    case SqlKind.BigInt: Byte(0x26); Byte(8); break;
                    case SqlKind.Bit: Byte(0x68); Byte(1); break;
                    case SqlKind.Decimal: Byte(0x6A); Byte(DecimalSize(column.Precision)); Byte(column.Precision); Byte(column.Scale); break;
                    // Every column that is not BIGINT, BIT or DECIMAL goes out as NVARCHAR with
                    // the one fixed collation, while SQL Server sends each column's own type and
                    // collation.
                    default: Byte(0xE7); UInt16(column.Length < 0 ? 0xFFFF : column.Length * 2); Bytes(Collation); break;
                }
                BVarChar(column.Name);
            }
        }

        public void Row(List<Column> columns, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++)
            {
                var column = columns[i];
                var value = values[i];
                switch (column.Kind)
                {
                    case SqlKind.BigInt:
                        if (value == null) { Byte(0); }
                        else { Byte(8); UInt64((ulong)(long)value); }
                        break;
                    case SqlKind.Bit:
                        if (value == null) { Byte(0); }
                        else { Byte(1); Byte((bool)value ? 1 : 0); }
                        break;
                    case SqlKind.Decimal:
                        if (value == null) { Byte(0); }
                        else { DecimalValue((decimal)value, column); }
                        break;
                    default:
                        var bytes = value == null ? null : Encoding.Unicode.GetBytes((string)value);
                        if (column.Length >= 0)
                        {
                            UInt16(bytes == null ? 0xFFFF : bytes.Length);
                            if (bytes != null) { Bytes(bytes); }
                        }
                        else if (bytes == null) { UInt64(ulong.MaxValue); }
                        else
                        {
                            UInt64((ulong)bytes.Length);
                            if (bytes.Length > 0) { UInt32((uint)bytes.Length); Bytes(bytes); }
                            UInt32(0);
                        }
                        break;
                }
            }
        }

        /// <summary>Length, sign (1 positive), then the value times 10^scale as a little-endian integer.</summary>
        private void DecimalValue(decimal value, Column column)
        {
            int size = DecimalSize(column.Precision);
            var scaled = decimal.Truncate(Math.Abs(value) * Values.Pow10(column.Scale));
            var bits = decimal.GetBits(scaled);
            var magnitude = new byte[16];
            for (int i = 0; i < 3; i++) { BinaryPrimitives.WriteInt32LittleEndian(magnitude.AsSpan(i * 4), bits[i]); }
            Byte(size);
            Byte(value < 0 ? 0 : 1);
            buffer.Write(magnitude, 0, size - 1);
        }

        private static int DecimalSize(int precision) => precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;
    }
}
