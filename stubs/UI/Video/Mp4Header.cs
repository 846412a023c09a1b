// Part of the UnityEngine.Video.VideoPlayer stand-in: reads a video's length from the 'mvhd' box
// (time scale and duration) inside the 'moov' box of an MP4 file.
using System.IO;
using System.Text;

namespace UnityEngine.Video
{
    internal static class Mp4Header
    {
        /// <summary>
        /// The length in seconds, or 0 when the stream has no readable 'mvhd' box.
        /// </summary>
        public static double ReadLength(Stream stream)
        {
            return ReadBoxes(stream, stream.Length);
        }

        private static double ReadBoxes(Stream stream, long end)
        {
            byte[] header = new byte[8];
            while (stream.Position + 8 <= end)
            {
                long start = stream.Position;
                if (!ReadFully(stream, header, 8))
                {
                    return 0;
                }
                long size = ReadUInt32(header, 0);
                string type = Encoding.ASCII.GetString(header, 4, 4);
                if (size == 1)
                {
                    byte[] large = new byte[8];
                    if (!ReadFully(stream, large, 8))
                    {
                        return 0;
                    }
                    size = (long)ReadUInt64(large, 0);
                }
                else if (size == 0)
                {
                    size = end - start;
                }
                long boxEnd = start + size;
                if (size < 8 || boxEnd > end)
                {
                    return 0;
                }
                if (type == "moov")
                {
                    return ReadBoxes(stream, boxEnd);
                }
                if (type == "mvhd")
                {
                    return ReadMovieHeader(stream);
                }
                stream.Position = boxEnd;
            }
            return 0;
        }

        private static double ReadMovieHeader(Stream stream)
        {
            byte[] data = new byte[32];
            if (!ReadFully(stream, data, 4))
            {
                return 0;
            }
            int version = data[0];
            int count = version == 1 ? 28 : 16;
            if (!ReadFully(stream, data, count))
            {
                return 0;
            }
            uint timeScale;
            ulong duration;
            if (version == 1)
            {
                timeScale = ReadUInt32(data, 16);
                duration = ReadUInt64(data, 20);
            }
            else
            {
                timeScale = ReadUInt32(data, 8);
                duration = ReadUInt32(data, 12);
            }
            if (timeScale == 0)
            {
                return 0;
            }
            return (double)duration / timeScale;
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private static uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static ulong ReadUInt64(byte[] data, int offset)
        {
            return (ulong)ReadUInt32(data, offset) << 32 | ReadUInt32(data, offset + 4);
        }
    }
}
