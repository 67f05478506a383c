/*
 * Returns the result of a captcha exchange as a single Status flag.
 */
using ML.CommonLibrary.Model.Game;
using System;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class CaptchaReturnPayload
    {
        public bool Status { get; set; }
    }
}
