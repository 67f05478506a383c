using System;

namespace ML.CommonLibrary.Model.Settings.Display
{
    [Serializable]
    [Flags]
    public enum ExtendedMultipleDisplays : int
    {
        /// <summary>
        /// Values start at 1, so zero is not a defined state.
        /// </summary>
        ExtendDesktop = 1,    //This state allows the user to utilize the Multi-Display feature
        SpanVertically = 2,    //This state allows the user to span the display seamlessly from top to bottom
        SpanHorizontally = 3,    //This state allows the user to span the display seamlessly from left to right
        /// <summary>
        /// Default is the same value as ExtendDesktop, which is 1.
        /// </summary>
        Default = ExtendDesktop
    }
}
