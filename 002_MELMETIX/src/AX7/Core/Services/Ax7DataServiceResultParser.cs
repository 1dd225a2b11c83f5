/*
 * Turns a service reply string into column metadata and rows. Both public methods first throw if
 * the reply starts with a fixed marker. They then base64-decode and gunzip the reply, decode the
 * bytes as UTF-8, drop the first character, re-encode the rest and read it with a BinaryReader.
 * Parse reads a format number and a column list from the stream, then reads rows until the stream
 * ends. ParseTableInfo reads only the format number, uses a fixed column list and reads rows the
 * same way. GetDotNetType maps the wire type codes to the .NET types stored in the column
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MELMETIX.ADONET.Core.Constants;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Core.Parsers;

namespace MELMETIX.AX7.Core.Services
{
    internal class Ax7DataServiceResultParser
    {
        /// <summary>
        /// Wire type codes are read as Int32 in Parse and cast straight to this enum, so the
        /// declaration order fixes the values: Int=0, Float=1, DateTime=2, String=3.
        /// </summary>
        public enum SimpleType
        {
            Int,
            Float,
            DateTime,
            String
        }

        /// <summary>
        /// Int widens to long and Float to double. Any value outside the enum, such as a code of 7
        /// from the stream, falls through to string.
        /// </summary>
        private static Type GetDotNetType(SimpleType simpleType)
        {
            switch (simpleType)
            {
                case SimpleType.DateTime:
                    return DotNetTypes.DATE_TIME;

                case SimpleType.Float:
                    return DotNetTypes.DOUBLE;

                case SimpleType.Int:
                    return DotNetTypes.LONG;

                case SimpleType.String:
                default:
                    return DotNetTypes.STRING;
            }
        }

        /// <summary>
        /// The fields output holds one ColumnMetadata per declared column, in stream order. The
        /// values output holds one object array per row, and each element has the type that
        /// GetDotNetType gave for its column.
        /// </summary>
        public static void Parse(string rawValue, out ColumnMetadata[] fields, out List<object[]> values)
        {
            string str;

            Encoding encoding = Encoding.UTF8;
            // This runs before base64 decoding, so a marked error reply is thrown with its text
            // instead of being decoded.
            CheckExceptionDetailsInReponse(rawValue);
            using (MemoryStream compressedStream = new MemoryStream((Convert.FromBase64String(rawValue) as byte[])))
            using (GZipStream gZipStream = new GZipStream(compressedStream, CompressionMode.Decompress, true))
            using (MemoryStream result = new MemoryStream())
            {
                // The whole payload is decompressed into memory before any parsing starts.
                gZipStream.CopyTo(result);
                str = encoding.GetString(result.ToArray());
                // The first decoded character is dropped and the rest is turned back into UTF-8
                // bytes for the BinaryReader. Positions in the reader therefore refer to the
                // re-encoded text, not to the raw decompressed bytes.
                str = str.Substring(1, str.Length - 1);
            }

            using (var innerMemoryStream = new System.IO.MemoryStream(encoding.GetBytes(str)))
            using (var binaryReader = new System.IO.BinaryReader(innerMemoryStream, encoding))
            {
                // The format number is a raw 4-byte little-endian Int32. It decides whether a
                // length follows each column name and how string cell lengths are encoded.
                int format = binaryReader.ReadInt32();

                // The column count arrives as a length-prefixed string, not as an Int32, and
                // int.Parse throws on non-numeric text.
                int fieldsCount = int.Parse(binaryReader.ReadString());

                fields = new ColumnMetadata[fieldsCount];

                for (int i = 0; i < fieldsCount; i++)
                {
                    var field = new ColumnMetadata();

                    // Each column entry is an Int32 type code followed by a name string. For
                    // format 102 a further string follows, holding a length that is stored in
                    // StringLength.
                    var t = (SimpleType)binaryReader.ReadInt32();

                    field.Type = GetDotNetType(t);

                    field.Name = binaryReader.ReadString();

                    if (format == 102)
                    {
                        var s = binaryReader.ReadString();
                        field.StringLength = int.Parse(s);
                    }

                    // OriginalIndex records the column's position in the stream. GetMaxRecIdValue
                    // in the batch mapper uses it to find the RecId value in each row.
                    field.OriginalIndex = i;

                    fields[i] = field;
                }

                values = new List<object[]>();

                // Rows have no count or terminator, so reading continues until the stream is used
                // up. A truncated final row makes a read throw EndOfStreamException.
                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    var record = new object[fieldsCount];

                    for (var i = 0; i < fields.Length; i++)
                    {
                        var field = fields[i];
                        if (field.Type == DotNetTypes.LONG)
                        {
                            // Integers travel as text and go through IntegerParser rather than
                            // BinaryReader.ReadInt64.
                            var s = binaryReader.ReadString();
                            record[i] = IntegerParser.ParseLong(s);
                        }
                        else if (field.Type == DotNetTypes.DOUBLE)
                        {
                            var s = binaryReader.ReadString();
                            // The invariant culture makes "1.5" parse as 1.5 whatever the
                            // machine's decimal separator is.
                            record[i] = double.Parse(s, CultureInfo.InvariantCulture);
                        }
                        else if (field.Type == DotNetTypes.DATE_TIME)
                        {
                            var s = binaryReader.ReadString();
                            // An empty date becomes DateTime.MinValue instead of null. Non-empty
                            // values are parsed with the invariant culture, like doubles.
                            record[i] = !string.IsNullOrEmpty(s) ? DateTime.Parse(s, CultureInfo.InvariantCulture) : DateTime.MinValue;
                        }
                        else
                        {
                            // String cells carry an explicit character count instead of
                            // BinaryReader's own prefix. Format 100 stores the count as an Int32,
                            // and formats 101 and 102 store it as a numeric string. For any other
                            // format the count stays 0, so the cell becomes an empty string and
                            // consumes no bytes.
                            var count = 0;
                            switch (format)
                            {
                                case 100:
                                    count = binaryReader.ReadInt32();
                                    break;

                                case 101:
                                case 102:
                                    count = IntegerParser.ParseInt(binaryReader.ReadString());
                                    break;
                            }

                            // ReadChars counts characters, not bytes. A count of 3 over "héllo"
                            // therefore yields "hél", even though é takes two bytes.
                            var s = encoding.GetString(encoding.GetBytes(binaryReader.ReadChars(count)));
                            record[i] = s;
                        }
                    }

                    values.Add(record);
                }
            }
        }

        /// <summary>
        /// When the reply begins with the marker, ignoring case, this throws with every occurrence
        /// of the marker removed as the message. A null reply does not match and passes through.
        /// </summary>
        private static void CheckExceptionDetailsInReponse(string rawValue)
        {
            if (rawValue?.StartsWith("1769129472987451236547892131654", StringComparison.InvariantCultureIgnoreCase) == true)
            {
                string s = rawValue.Replace("1769129472987451236547892131654", string.Empty);
                Console.WriteLine(s);

                throw new Exception(s);
            }
        }

        /// <summary>
        /// Reads a table-description reply whose stream holds only a format number followed by
        /// rows. Column names and types are fixed here rather than read from the stream.
        /// </summary>
        public static void ParseTableInfo(string rawValue, out ColumnMetadata[] fields, out List<object[]> values)
        {
            string str;

            Encoding encoding = Encoding.UTF8;
            CheckExceptionDetailsInReponse(rawValue);

            using (MemoryStream compressedStream = new MemoryStream((Convert.FromBase64String(rawValue) as byte[])))
            using (GZipStream gZipStream = new GZipStream(compressedStream, CompressionMode.Decompress, true))
            using (MemoryStream result = new MemoryStream())
            {
                gZipStream.CopyTo(result);
                str = encoding.GetString(result.ToArray());
                str = str.Substring(1, str.Length - 1);
            }

            using (var innerMemoryStream = new System.IO.MemoryStream(encoding.GetBytes(str)))
            using (var binaryReader = new System.IO.BinaryReader(innerMemoryStream, encoding))
            {
                int format = binaryReader.ReadInt32();
                Console.WriteLine(format);

                // Format 100 yields 14 columns. Any other format yields 15, adding
                // IsValidTimeStateTable at index 14.
                int fieldsCount = format == 100 ? 14 : 15;
                fields = new ColumnMetadata[fieldsCount];

                fields[0] = new ColumnMetadata("Name", typeof(string));
                fields[1] = new ColumnMetadata("Group", typeof(string));
                fields[2] = new ColumnMetadata("Type", typeof(string));
                fields[3] = new ColumnMetadata("SystemTable", typeof(bool));
                fields[4] = new ColumnMetadata("Visible", typeof(bool));
                fields[5] = new ColumnMetadata("CrossCompany", typeof(bool));
                fields[6] = new ColumnMetadata("CreatedBy", typeof(bool));
                fields[7] = new ColumnMetadata("CreatedDateTime", typeof(bool));
                fields[8] = new ColumnMetadata("CreatedTransactionId", typeof(bool));
                fields[9] = new ColumnMetadata("CreateRecIdIndex", typeof(bool));
                fields[10] = new ColumnMetadata("ModifiedBy", typeof(bool));
                fields[11] = new ColumnMetadata("ModifiedDateTime", typeof(bool));
                fields[12] = new ColumnMetadata("ModifiedTime", typeof(bool));
                fields[13] = new ColumnMetadata("Release", typeof(string));
                if (fieldsCount >= 15)
                {
                    fields[14] = new ColumnMetadata("IsValidTimeStateTable", typeof(bool));
                }

                values = new List<object[]>();

                // Every column except index 13 consumes one length-prefixed string per row, so
                // with 15 columns a row reads 14 strings.
                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    object[] record = new object[fieldsCount];

                    for (var i = 0; i < fields.Length; i++)
                    {
                        // Release is filled with the constant "AX7" and reads nothing from the
                        // stream, so each row on the wire holds one value fewer than there are
                        // columns.
                        if (i == 13)
                        {
                            record[i] = "AX7";
                            continue;
                        }

                        var field = fields[i];
                        if (field.Type == DotNetTypes.LONG)
                        {
                            var s = binaryReader.ReadString();
                            record[i] = IntegerParser.ParseLong(s);
                        }
                        else if (field.Type == DotNetTypes.DOUBLE)
                        {
                            var s = binaryReader.ReadString();
                            record[i] = double.Parse(s, CultureInfo.InvariantCulture);
                        }
                        else if (field.Type == DotNetTypes.BOOL)
                        {
                            // bool.Parse accepts "True" or "false" in any case, with surrounding
                            // whitespace. It throws on anything else, such as "1".
                            var s = binaryReader.ReadString();
                            record[i] = bool.Parse(s);
                        }
                        else if (field.Type == DotNetTypes.DATE_TIME)
                        {
                            var s = binaryReader.ReadString();
                            record[i] = !string.IsNullOrEmpty(s) ? DateTime.Parse(s, CultureInfo.InvariantCulture) : DateTime.MinValue;
                        }
                        else
                        {
                            // String columns here use BinaryReader's own length prefix, unlike
                            // Parse, which reads an explicit character count.
                            record[i] = binaryReader.ReadString();
                        }
                    }

                    values.Add(record);
                }
            }
        }
    }
}
