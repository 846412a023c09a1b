/*
 * Decodes a whole MP3 stream with NLayer into one interleaved float list, reading up to a second
 * of audio at a time, and turns it into a non-streaming AudioClip.
 */
using System.Collections.Generic;
using System.IO;
using NLayer;
using UnityEngine;

/// <summary>
/// Decodes MP3 bytes into an AudioClip. Bytes that are not MP3 throw, as the callers expect.
/// </summary>
public static class NAudioPlayer
{
    public static AudioClip FromMp3Data(byte[] data)
    {
        using (var mpeg = new MpegFile(new MemoryStream(data)))
        {
            int channels = mpeg.Channels;
            var samples = new List<float>();
            // One second of interleaved samples: 44100 Hz stereo gives 88200 floats per read.
            var buffer = new float[mpeg.SampleRate * channels];
            int read;
            while ((read = mpeg.ReadSamples(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    samples.Add(buffer[i]);
                }
            }

            if (channels <= 0 || samples.Count == 0)
            {
                throw new InvalidDataException("No MP3 audio in the data");
            }

            // Clip length counts frames, so 88200 stereo floats make 44100 frames.
            AudioClip clip = AudioClip.Create("mp3", samples.Count / channels, channels, mpeg.SampleRate, false);
            clip.SetData(samples.ToArray(), 0);
            return clip;
        }
    }
}
