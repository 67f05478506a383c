using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Support
{
    public static class SupportConstants
    {
        /// <summary>
        /// Phrases a captcha now and then shows instead of random characters; never empty.
        /// </summary>
        public static readonly List<string> CaptchaEasterEggs = new List<string>() { "GAMEON", "HIGHFPS", "PIXELS" };
    }
}
