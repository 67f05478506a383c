// Stand-in for Windows.Media.SpeechSynthesis (WinRT): speech from SSML, made by Debian's
// espeak-ng (`espeak-ng -m --stdout`), as a WAV stream.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Media.SpeechSynthesis
{
    /// <summary>
    /// Makes speech with espeak-ng rather than the Windows voices, and fills in the RIFF and data
    /// sizes that a piped WAV header leaves open; Dispose here releases nothing, while the WinRT
    /// synthesizer frees its native object.
    /// </summary>
    public sealed class SpeechSynthesizer : IDisposable
    {
        /// <summary>Throws when espeak-ng cannot be started or fails.</summary>
        public async Task<SpeechSynthesisStream> SynthesizeSsmlToStreamAsync(string ssml)
        {
            var start = new ProcessStartInfo("espeak-ng", "-m --stdout --stdin")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var espeak = Process.Start(start))
            {
                await espeak.StandardInput.WriteAsync(ssml);
                espeak.StandardInput.Close();
                var wave = new MemoryStream();
                await espeak.StandardOutput.BaseStream.CopyToAsync(wave);
                espeak.WaitForExit();
                if (espeak.ExitCode != 0)
                {
                    throw new InvalidOperationException("espeak-ng exited with " + espeak.ExitCode);
                }
                // Written to a pipe, the WAV header leaves its sizes open: they are set here.
                var bytes = wave.ToArray();
                BitConverter.GetBytes(bytes.Length - 8).CopyTo(bytes, 4);
                var data = Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 256)).IndexOf("data", StringComparison.Ordinal);
                if (data > 0)
                {
                    BitConverter.GetBytes(bytes.Length - data - 8).CopyTo(bytes, data + 4);
                }
                return new SpeechSynthesisStream(new MemoryStream(bytes));
            }
        }

        public void Dispose()
        {
        }
    }

    public sealed class SpeechSynthesisStream : IInputStream, IStreamSource
    {
        private readonly MemoryStream _wave;

        internal SpeechSynthesisStream(MemoryStream wave) { _wave = wave; }

        public ulong Size => (ulong)_wave.Length;

        Stream IStreamSource.Stream => _wave;

        public void Dispose()
        {
            _wave.Dispose();
        }
    }
}
