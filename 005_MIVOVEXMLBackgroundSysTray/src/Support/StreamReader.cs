/*
 * Turns a captcha phrase into spoken audio bytes. The phrase is spaced out one character at a time
 * and wrapped in slow-rate SSML. The Windows speech synthesizer renders it, and the whole
 * resulting stream is copied into a byte array. Any failure is logged and rethrown wrapped in a
 * new exception with the original as its inner exception.
 */
using ML.CommonLibrary.Logging;
using System;
using System.Text;
using System.Threading.Tasks;
using Windows.Media.SpeechSynthesis;
using Windows.Storage.Streams;

namespace MIVOVEX.ML.BackgroundSysTray.Support
{
    internal class StreamReader
    {
        public async Task<byte[]> GetVoiceStreamFromKey(string key)
        {
            try
            {
                // Separating the characters makes the synthesizer read them one by one instead of
                // as words; the key is inserted into the markup as it is.
                string ssmlVoiceCaptcha = $"<speak version='1.0' xmlns='http://www.w3.org/2001/10/synthesis' xml:lang='en-US'><prosody rate='slow'>{this.GetStringWithSpaces(key)}</prosody></speak>";
                using (var synth = new SpeechSynthesizer())
                {
                    using (SpeechSynthesisStream stream = await synth.SynthesizeSsmlToStreamAsync(ssmlVoiceCaptcha))
                    {
                        byte[] buffer;
                        using (var reader = new DataReader((IInputStream)stream))
                        {
                            // The buffer is sized to the entire synthesized stream, and LoadAsync
                            // pulls that many bytes before ReadBytes copies them out.
                            buffer = new byte[(int)stream.Size];
                            await reader.LoadAsync((uint)buffer.Length);
                            reader.ReadBytes(buffer);
                            return await Task.FromResult(buffer).ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("StreamReader. GetVoiceStreamFromKey(): Exception" + e.Message + e.InnerException + " " + e.StackTrace, LogLevel.ERROR);
                // The original exception is kept as the inner exception; Captcha's caller catches
                // this and reports Status as unset.
                throw new Exception("Failed to create voice stream.", e);
            }
        }

        /// <summary>
        /// Appends a space after every character, so "ab" becomes "a b " with a trailing space, and
        /// an empty key gives an empty string.
        /// </summary>
        private string GetStringWithSpaces(string key)
        {
            StringBuilder returnValue = new StringBuilder();
            foreach (char c in key)
            {
                returnValue.Append(c.ToString() + " ");
            }
            return returnValue.ToString();
        }
    }
}
