using System;

namespace ML.CommonLibrary.Model
{
    /// <summary>
    /// The promotions list the front end downloads.
    /// </summary>
    [Serializable]
    public class PromotionsModel
    {
    }
}
