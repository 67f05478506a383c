/*
 * Produces a visual and spoken challenge code for the support flow. GenerateCode draws a random
 * phrase from the caller's alphabet or, for about one draw in fifty, takes an entry from
 * SupportConstants.CaptchaEasterEggs. GenerateCaptcha then renders that phrase as jittered,
 * sheared characters into a bitmap saved as captcha.bmp in a Staging folder of the app's local
 * storage. The returned payload carries the plain phrase in Code. SpeakCaptchaAsync takes such a
 * payload back, has StreamReader synthesize the phrase letter by letter and starts playback.
 * Errors are logged: GenerateCode then returns null, and SpeakCaptchaAsync returns a payload whose
 * Status was never set to true.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Support;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Media;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Support
{
    public static class Captcha
    {
        public static async Task<CaptchaPayload> GenerateCode(int size, CaptchaPayload alphabetPayload)
        {
            var returnValue = new CaptchaPayload();
            var easterEgg = false;

            try
            {
                // A negative size returns an empty payload with no Code and no image. A size of
                // zero passes through and yields an empty phrase, which GenerateCaptcha still
                // saves as a blank image.
                if (size < 0)
                {
                    return await Task.FromResult(returnValue).ConfigureAwait(true);
                }
                StringBuilder captchaPhrase = new StringBuilder();

                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                {
                    // Six bytes are filled, but BitConverter.ToInt32 reads only the first four of
                    // them on each draw below.
                    byte[] randomValue = new byte[6];
                    rng.GetBytes(randomValue);
                    int random = Math.Abs((BitConverter.ToInt32(randomValue, 0)));

                    // Divisibility by 50 picks the easter-egg branch, about one draw in fifty.
                    // That branch ignores both size and the alphabet, so a missing alphabet makes
                    // the call fail only on the other path.
                    if (random % 50 == 0)
                    {
                        rng.GetBytes(randomValue);
                        // A fresh draw is reduced modulo the list's count, so any index from 0 to
                        // count minus one can be chosen.
                        random = Math.Abs((BitConverter.ToInt32(randomValue, 0))) % SupportConstants.CaptchaEasterEggs.Count;
                        captchaPhrase.Append(SupportConstants.CaptchaEasterEggs[random]);
                        easterEgg = true;
                    }
                    else
                    {
                        if (alphabetPayload != null && !String.IsNullOrEmpty(alphabetPayload.Alphabet))
                        {
                            // Each character is an independent draw reduced modulo the alphabet
                            // length; with a 10-character alphabet every draw maps to an index
                            // from 0 to 9, and letters may repeat.
                            for (int i = 0; i < size; i++)
                            {
                                rng.GetBytes(randomValue);
                                random = Math.Abs((BitConverter.ToInt32(randomValue, 0))) % alphabetPayload.Alphabet.Length;
                                captchaPhrase.Append(alphabetPayload.Alphabet[random]);
                            }
                        }
                        else
                        {
                            // Thrown inside the try, so it is logged by the catch below and the
                            // caller receives null rather than an exception.
                            throw new ArgumentNullException(nameof(alphabetPayload));
                        }
                    }
                }
                bool captchaGenerated = false;
                if (captchaPhrase != null)
                {
                    returnValue.Code = captchaPhrase.ToString();
                    // The image is always 275 by 50 pixels. Code is filled before drawing, but a
                    // drawing failure below still discards the whole payload.
                    captchaGenerated = await Captcha.GenerateCaptcha(captchaPhrase.ToString(), 275, 50, easterEgg).ConfigureAwait(true);
                }
                else
                {
                    returnValue.Code = string.Empty;
                }

                // GenerateCaptcha reports failure by returning false, not by throwing; this turns
                // that false into the null result of the catch.
                if (!captchaGenerated)
                {
                    throw new Exception("Could not generate captcha image.");
                }

            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("Captcha. Exception:" + e.Message + e.InnerException, LogLevel.ERROR);
                // Every failure path in this method, including the missing alphabet, ends here
                // with null instead of the partly filled payload.
                return null;
            }

            return await Task.FromResult(returnValue).ConfigureAwait(true);
        }

        public static async Task<CaptchaReturnPayload> SpeakCaptchaAsync(CaptchaPayload payload)
        {
            var returnValue = new CaptchaReturnPayload();

            // A null payload is refused before any speech work, with Status explicitly false.
            if (payload == null)
            {
                returnValue.Status = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SpeakCaptchaAsync. Payload is null", LogLevel.ERROR);
                return returnValue;
            }


            try
            {
                var reader = new StreamReader();
                // GetResult blocks until synthesis finishes and rethrows the StreamReader's
                // wrapped exception unchanged. The catch below then logs it, and Status stays
                // unset.
                byte[] stream = reader.GetVoiceStreamFromKey(payload.Code).GetAwaiter().GetResult();

                if (stream != null)
                {
                    using (Stream memStream = new MemoryStream(stream))
                    {
                        using (SoundPlayer player = new SoundPlayer(memStream))
                        {
                            // Play is asynchronous. The using blocks dispose the player and stream
                            // as soon as Play returns, so Status only means playback was started.
                            // Loaded here, before the stream is disposed: Mono's Play, unlike the
                            // framework's, reads the stream later on a pool thread.
                            player.Load();
                            player.Play();
                            returnValue.Status = true;
                        }
                    }
                }
                else
                {
                    // A null buffer is treated like a synthesis failure and goes to the same log
                    // line below.
                    throw new Exception("Could not play audio.");
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SpeakCaptchaAsync. Exception:" + e.Message + e.InnerException, LogLevel.ERROR);
            }

            return await Task.FromResult(returnValue);
        }

        private static async Task<bool> GenerateCaptcha(string key, int width, int height, bool easterEgg)
        {
            // A null key is drawn as an empty string, giving a blank image instead of an
            // exception.
            if (key == null)
            {
                key = string.Empty;
            }

            // Declared outside the try so the finally block can dispose whichever font is left in
            // it when drawing ends or fails.
            Font charFont = null;

            try
            {
                using (Pen p = new Pen(Color.White))
                {
                    using (Pen semitransparent = new Pen(Color.Black))
                    {
                        using (SolidBrush eastereggBrush = new SolidBrush(Color.Black))
                        {
                            using (SolidBrush backBrush = new SolidBrush(Color.White))
                            {
                                using (SolidBrush brush = new SolidBrush(Color.Gray))
                                {
                                    using (SolidBrush semitransparentBrush = new SolidBrush(Color.DimGray))
                                    {
                                        using (SolidBrush otherBrush = new SolidBrush(Color.DarkGray))
                                        {
                                            using (SolidBrush redBrush = new SolidBrush(Color.DarkRed))
                                            {
                                                using (Bitmap boutput = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                                                {
                                                    using (Graphics gCaptcha = Graphics.FromImage(boutput))
                                                    {
                                                        using (Matrix m = new Matrix())
                                                        {
                                                            // System.Random is used only for visual jitter; the
                                                            // phrase itself was chosen with the cryptographic
                                                            // generator.
                                                            Random r = new Random();
                                                            Rectangle rect = new Rectangle(0, 0, width, height);

                                                            //allow some space for each character
                                                            int romX = width / (key.Length + 1);
                                                            // romX leaves one spare slot that is split across
                                                            // both margins. With the 275-pixel width and a
                                                            // six-character key, romX is 275 / 7 = 39, and posX
                                                            // starts at (275 - 234) / 2 = 20.
                                                            int posX = (width - key.Length * romX) / 2;

                                                            // Easter-egg phrases get a black background with
                                                            // dark red Times characters. Normal phrases get a
                                                            // white background with randomly varied grey shades
                                                            // and fonts.
                                                            if (easterEgg)
                                                            {
                                                                gCaptcha.DrawRectangle(semitransparent, rect);
                                                                gCaptcha.FillRectangle(eastereggBrush, rect);
                                                            }
                                                            else
                                                            {
                                                                gCaptcha.DrawRectangle(p, rect);
                                                                gCaptcha.FillRectangle(backBrush, rect);
                                                            }

                                                            //draw each character with a slight jitter
                                                            for (int i = 0; i < key.Length; i++)
                                                            {
                                                                SolidBrush charBrush = null;

                                                                if (easterEgg)
                                                                {
                                                                    charBrush = redBrush;
                                                                    charFont = new Font("Times", r.Next(15, 25));
                                                                }
                                                                else
                                                                {
                                                                    // Picks one of four dark shades per character; the
                                                                    // black brush is shared with the easter-egg
                                                                    // background.
                                                                    switch (r.Next(4))
                                                                    {
                                                                        case 0:
                                                                            charBrush = eastereggBrush;
                                                                            break;
                                                                        case 1:
                                                                            charBrush = brush;
                                                                            break;
                                                                        case 2:
                                                                            charBrush = semitransparentBrush;
                                                                            break;
                                                                        default:
                                                                            charBrush = otherBrush;
                                                                            break;
                                                                    }

                                                                    // Font family is chosen from three, and Next(15, 25)
                                                                    // gives a size from 15 to 24 because the upper bound
                                                                    // is exclusive.
                                                                    switch (r.Next(3))
                                                                    {
                                                                        case 0:
                                                                            charFont = new Font("Georgia", r.Next(15, 25));
                                                                            break;
                                                                        case 1:
                                                                            charFont = new Font("Arial", r.Next(15, 25));
                                                                            break;
                                                                        default:
                                                                            charFont = new Font("Times", r.Next(15, 25));
                                                                            break;
                                                                    }
                                                                }

                                                                //shear this character a bit
                                                                if (r.Next(2) == 0)
                                                                {
                                                                    // A horizontal shear factor from -1 up to just under
                                                                    // 1, so characters lean either way.
                                                                    m.Shear((float)r.NextDouble() * 2f - 1f, 0f);
                                                                }
                                                                else
                                                                {
                                                                    // Otherwise a small vertical shear from 0 up to just
                                                                    // under 0.125.
                                                                    m.Shear(0f, (float)r.NextDouble() / 8f);
                                                                }
                                                                // Applies the shear to the whole canvas, so only the
                                                                // DrawString below is affected before it is undone.
                                                                gCaptcha.MultiplyTransform(m);

                                                                gCaptcha.DrawString(string.Empty + key[i].ToString(), charFont, charBrush, new PointF(posX, 0));
                                                                // Inverting m and multiplying it in cancels the
                                                                // shear again, so the next character starts from an
                                                                // unsheared canvas.
                                                                m.Invert();
                                                                gCaptcha.MultiplyTransform(m);
                                                                posX += romX;

                                                                // Clears m back to identity, because Shear
                                                                // multiplies into the existing matrix and would
                                                                // otherwise build on the inverted one.
                                                                m.Reset();
                                                            }

                                                            // The bitmap lands at Staging\captcha.bmp under the
                                                            // app's local data folder; the folder is created on
                                                            // first use.
                                                            var path = Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Path, "Staging");
                                                            var fileLocation = Path.Combine(path, "captcha.bmp");

                                                            if (!Directory.Exists(path))
                                                            {
                                                                Directory.CreateDirectory(path);
                                                            }
                                                            try
                                                            {
                                                                gCaptcha.Flush();
                                                                // The previous captcha file is deleted first so the
                                                                // new image replaces it.
                                                                if (File.Exists(fileLocation))
                                                                    File.Delete(fileLocation);
                                                                boutput.Save(fileLocation);
                                                            }
                                                            catch (Exception)
                                                            {
                                                                // Any flush, delete or save error is replaced by
                                                                // this message without the original exception, then
                                                                // logged by the outer catch, and the method returns
                                                                // false.
                                                                throw new Exception("Could not delete/save captcha file");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only after every brush, pen, bitmap, graphics object and matrix has been
                // disposed by its using block.
                return await Task.FromResult(true);

            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("Captcha -- Generate Captcha. Exception:" + e.Message + e.InnerException + Environment.NewLine + e.StackTrace, LogLevel.ERROR);
                // Callers receive false rather than an exception; GenerateCode turns that into a
                // null payload.
                return false;
            }
            finally
            {
                // Only the font still held in charFont is disposed here.
                charFont?.Dispose();
            }
        }
    }
}
