/*
 * Declares one promotional entry with an image, title and description. Link, file state, path and
 * message are settable; the rest are read-only.
 */
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.ViewModel.Common;

namespace MIVOVEX.Core.Service.Promotions
{
    public interface IPromotion
    {
        IFeatureImage Image { get; }
        string Title { get; }
        string Description { get; }
        string ActionLink { get; }
        string URLLink { get; set; }
        bool FileExists { get; set; }
        string FilePath { get; set; }
        string Message { get; set; }
        bool GamePlayPromo { get; }
        string TitleID { get; }
    }
}
