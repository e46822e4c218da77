using System;
using System.IO;
using System.Linq;
using System.Text;

namespace JCFrameworkUILib.Helpers
{
    public class CrossReferencesValidator
    {
        private const string StartXRefKeyword = "startxref";
        private const string XRefKeyword = "xref";
        private const int BufferSize = 1024;

        /// <summary>
        /// Repairs a cross-reference table whose first subsection starts at object 1 although its
        /// first entry is the free entry of object 0, by changing the start number to 0. Returns
        /// false and leaves validatedStream null when this pattern is absent.
        /// </summary>
        public static bool TryHandleInvalidCrossReferenceStartIndex(Stream stream, out Stream validatedStream)
        {
            validatedStream = null;

            if (!TrySeekToStartXRefKeyword(stream))
            {
                // No startxref keyword found, exit
                return false;
            }

            // Get cross reference table offset
            var crossReferenceOffset = ReadStartXRefOffset(stream);

            // Jump to the cross-reference offset
            stream.Seek(crossReferenceOffset, SeekOrigin.Begin);

            // Trim allows for trailing spaces or line ends after the "xref" keyword.
            var currentLine = ReadLine(stream).Trim();

            if (currentLine != XRefKeyword)
            {
                // Not valid
                return false;
            }

            // Since we have identified a XRef keyword, read the subsection
            // header.

            var zeroBytePosition = stream.Position;

            // The header is read as "start count", for example "1 5"; only the start field is
            // checked.
            var subsectionHeader = ReadLine(stream).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            currentLine = ReadLine(stream).Trim();

            // "0000000000 65535 f" is the standard free-list head entry, which belongs to object
            // 0, so a header starting at 1 is off by one.
            if (subsectionHeader[0] == "1" && currentLine == "0000000000 65535 f")
            {
                // zeroBytePosition is the first byte of the header line, so it is the digit "1"
                // that gets replaced with "0".
                validatedStream = ChangeByteToZero(stream, zeroBytePosition);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the whole source stream from its start into memory and returns a new stream; the
        /// input stream itself is not modified.
        /// </summary>
        private static Stream ChangeByteToZero(Stream stream, long zeroBytePosition)
        {
            var memoryStream = new MemoryStream();

            stream.Seek(0, SeekOrigin.Begin);
            stream.CopyTo(memoryStream);

            memoryStream.Seek(0, SeekOrigin.Begin);
            var bytes = memoryStream.ToArray();
            bytes[zeroBytePosition] = 48;  //  48  is Ascii code of 0

            return new MemoryStream(bytes);
        }


        /// <summary>
        /// Expects the stream at the "startxref" keyword: the first line is the keyword, the second
        /// holds the byte offset. Parse throws on a non-numeric line.
        /// </summary>
        private static Int32 ReadStartXRefOffset(Stream stream)
        {
            // Skip startxref line
            ReadLine(stream);
            return Int32.Parse(ReadLine(stream).Trim());
        }

        private static bool TrySeekToStartXRefKeyword(Stream input)
        {
            var currentWord = new StringBuilder();
            var target = new StringBuilder(StartXRefKeyword);
            // Only the last 1024 bytes, or the whole stream if shorter, are searched, because
            // startxref sits near the end of the file.
            int fetchSize = (int)Math.Min(input.Length, BufferSize);
            byte[] buffer = new byte[fetchSize];
            input.Seek(-fetchSize, SeekOrigin.End);

            long offset = -1;
            input.Read(buffer, 0, buffer.Length);
            for (int i = fetchSize - 1; i >= 0; i--)
            {
                // The window is built backwards: each byte is prepended and the last character
                // dropped once it exceeds the keyword length, so it always holds the nine
                // characters starting at i.
                currentWord.Insert(0, ((char)buffer[i]).ToString());
                if (target.Length < currentWord.Length)
                {
                    currentWord.Remove(currentWord.Length - 1, 1);
                }

                if (currentWord.Equals(target))
                {
                    // fetchSize - i is the distance from the end of the stream back to the
                    // keyword's first byte.
                    offset = fetchSize - i;
                    break;
                }
            }

            if (offset == -1)
            {
                return false;
            }

            // Make sure we are at the beginning of the keyword.
            input.Seek(-offset, SeekOrigin.End);
            return true;
        }

        /// <summary>
        /// Reads a complete ANSI [ASCII] encoded line from input.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static string ReadLine(Stream stream)
        {
            byte b;
            var str = new StringBuilder();

            // LF ends a line; CR followed by LF is skipped so the LF ends it, and a lone CR stops
            // the line without consuming the next byte. Line-end bytes are never included in the
            // result.
            while (!IsEndOfFile(stream) && !IsLineFeed(b = ReadByte(stream)))
            {
                if (IsCarriageReturn(b))
                {
                    if (!IsEndOfFile(stream) && !IsLineFeed(b = PeekByte(stream)))
                    {
                        break;
                    }
                }
                else
                {
                    str.Append((char)b);
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Peeks a single byte in input.   It does not advances the stream position.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static byte PeekByte(Stream stream)
        {
            // Requires a seekable stream, because the byte is read and then stepped back over.
            byte b = ReadByte(stream);
            stream.Seek(-1, SeekOrigin.Current);
            return b;
        }

        /// <summary>
        /// Reads a single byte from input. Throws an EOFException if there is no more byte to read. 
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static byte ReadByte(Stream stream)
        {
            int ch = stream.ReadByte();
            if (ch < 0)
            {
                throw new EndOfStreamException();
            }
            return (byte)ch;
        }

        /// <summary>
        /// Indicates whether the end of the stream has been reached.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static bool IsEndOfFile(Stream stream)
        {
            // Requires a stream with a known Length; Position at or past Length counts as end of
            // file.
            return stream.Position >= stream.Length;
        }

        private static bool IsLineFeed(byte b)
        {
            return b == 0x0A;
        }

        private static bool IsCarriageReturn(byte b)
        {
            return b == 0x0D;
        }
    }
}
