// Stand-in for Unity's audio import: reads the format of MP3 data (by scanning its frame headers)
// to make an AudioClip of the right length. The samples are not decoded (nothing is played).
namespace UnityEngine.Networking
{
    internal static class AudioDataReader
    {
        private static readonly int[] bitratesMpeg1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        private static readonly int[] bitratesMpeg2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        private static readonly int[] ratesMpeg1 = { 44100, 48000, 32000 };

        /// <summary>
        /// Only MPEG layer III data is recognized, so WAV or Ogg Vorbis bodies, which Unity
        /// imports, give null in this stub.
        /// </summary>
        internal static AudioClip CreateClip(string name, byte[] data)
        {
            int position = 0;
            if (data.Length > 10 && data[0] == 'I' && data[1] == 'D' && data[2] == '3')
            {
                int tagSize = (data[6] & 0x7F) << 21 | (data[7] & 0x7F) << 14 | (data[8] & 0x7F) << 7 | (data[9] & 0x7F);
                position = 10 + tagSize + ((data[5] & 0x10) != 0 ? 10 : 0);
            }
            int samples = 0;
            int rate = 0;
            int channels = 0;
            while (position + 4 <= data.Length)
            {
                int frameLength = FrameLength(data, position, out int frameSamples, out int frameRate, out int frameChannels);
                if (frameLength <= 0)
                {
                    position++;
                    continue;
                }
                samples += frameSamples;
                rate = frameRate;
                channels = frameChannels;
                position += frameLength;
            }
            if (samples == 0)
            {
                return null;
            }
            return AudioClip.Create(name, samples, channels, rate, false);
        }

        // The byte length of the MPEG layer III frame whose header starts at position, or 0.
        private static int FrameLength(byte[] data, int position, out int samples, out int rate, out int channels)
        {
            samples = 0;
            rate = 0;
            channels = 0;
            byte b1 = data[position + 1];
            byte b2 = data[position + 2];
            if (data[position] != 0xFF || (b1 & 0xE0) != 0xE0)
            {
                return 0;
            }
            int version = (b1 >> 3) & 3;
            int layer = (b1 >> 1) & 3;
            int bitrateIndex = b2 >> 4;
            int rateIndex = (b2 >> 2) & 3;
            if (version == 1 || layer != 1 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3)
            {
                return 0;
            }
            bool mpeg1 = version == 3;
            rate = ratesMpeg1[rateIndex] / (mpeg1 ? 1 : version == 2 ? 2 : 4);
            int bitrate = (mpeg1 ? bitratesMpeg1 : bitratesMpeg2)[bitrateIndex] * 1000;
            samples = mpeg1 ? 1152 : 576;
            channels = (data[position + 3] >> 6) == 3 ? 1 : 2;
            return samples / 8 * bitrate / rate + ((b2 >> 1) & 1);
        }
    }
}
