// Stand-in for Microsoft.Xna.Framework.Media.VisualizationData and
// MediaPlayer.GetVisualizationData, which MonoGame lacks. It decodes the playing song's own .ogg
// with NVorbis (which comes with MonoGame) at the time the song has played so far.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using NVorbis;

namespace Microsoft.Xna.Framework.Media
{
    public class VisualizationData
    {
        internal const int Size = 256;

        internal readonly float[] FrequencyValues = new float[Size];
        internal readonly float[] SampleValues = new float[Size];

        public VisualizationData()
        {
            Frequencies = new ReadOnlyCollection<float>(FrequencyValues);
            Samples = new ReadOnlyCollection<float>(SampleValues);
        }

        public ReadOnlyCollection<float> Frequencies { get; }
        public ReadOnlyCollection<float> Samples { get; }
    }

    public static class MediaPlayerVisualization
    {
        static readonly PropertyInfo FilePath = typeof(Song).GetProperty("FilePath", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly Dictionary<string, (float[] Mono, int Rate)> Decoded = new Dictionary<string, (float[], int)>();
        static readonly Stopwatch Clock = new Stopwatch();
        static Song Playing;

        extension(MediaPlayer)
        {
            // Samples: the song's mono signal (-1..1) from the current play time on. Frequencies:
            // the power level of each band of twice as many samples, low to high, on a logarithmic
            // scale as in XNA, from -96 dB (0) to 0 dB (1). All zeros while nothing plays.
            public static void GetVisualizationData(VisualizationData data)
            {
                Array.Clear(data.SampleValues);
                Array.Clear(data.FrequencyValues);

                Song song = MediaPlayer.State == MediaState.Playing ? MediaPlayer.Queue.ActiveSong : null;
                // MediaPlayer.PlayPosition is not kept here, so the play time is counted from the
                // moment the song became active.
                if (!ReferenceEquals(song, Playing))
                    Clock.Restart();
                Playing = song;
                if (song == null)
                    return;

                (float[] mono, int rate) = Decode((string)FilePath.GetValue(song));
                int start = (int)(Clock.Elapsed.TotalSeconds * rate);
                int window = VisualizationData.Size * 2;
                for (int i = 0; i < VisualizationData.Size && start + i < mono.Length; i++)
                    data.SampleValues[i] = mono[start + i];

                for (int k = 0; k < VisualizationData.Size; k++)
                {
                    double re = 0, im = 0;
                    for (int n = 0; n < window && start + n < mono.Length; n++)
                    {
                        double angle = 2 * Math.PI * k * n / window;
                        re += mono[start + n] * Math.Cos(angle);
                        im -= mono[start + n] * Math.Sin(angle);
                    }
                    double magnitude = 2 * Math.Sqrt(re * re + im * im) / window;
                    double decibels = magnitude > 0 ? 20 * Math.Log10(magnitude) : double.NegativeInfinity;
                    data.FrequencyValues[k] = (float)Math.Clamp((decibels + 96) / 96, 0, 1);
                }
            }
        }

        static (float[] Mono, int Rate) Decode(string path)
        {
            if (Decoded.TryGetValue(path, out var decoded))
                return decoded;

            using (var reader = new VorbisReader(path))
            {
                var all = new float[reader.TotalSamples * reader.Channels];
                int read = reader.ReadSamples(all, 0, all.Length);
                var mono = new float[read / reader.Channels];
                for (int i = 0; i < mono.Length; i++)
                {
                    for (int c = 0; c < reader.Channels; c++)
                        mono[i] += all[i * reader.Channels + c] / reader.Channels;
                }
                decoded = (mono, reader.SampleRate);
            }
            Decoded[path] = decoded;
            return decoded;
        }
    }
}
