/*
 * Carries two plain strings, a captcha Code and an Alphabet, with no checks on either.
 */
using ML.CommonLibrary.Model.Game;
using System;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class CaptchaPayload
    {
        public string Code { get; set; }
        public string Alphabet { get; set; }
    }
}
