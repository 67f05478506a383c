/*
 * Reports whether a game-art change succeeded, plus the inherited Log flag.
 */
using System;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class ChangeGameArtResult: BaseBridgeModel
    {
        public bool IsSuccess { get; set; }
    }
}
