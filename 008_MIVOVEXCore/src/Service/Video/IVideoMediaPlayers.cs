/*
 * Declares one video preview entry with a fixed identifier and name. Its video sources, images,
 * view model and bshowOnLoad flag are all settable.
 */
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Model.Game;

namespace MIVOVEX.Core.Service.Video
{
    public interface IVideoMediaPlayers
    {
        int Identifier { get; }
        string Name { get; }
        string VideoSource { get; set; }
        string PackageVideoSource { get; set; }

        IFeatureImage ImageSource { get; set; }

        IFeatureImage StaticImageSource { get; set; }

        FeatureImageViewModel FeatureImageView { get; set; }

        bool bshowOnLoad { get; set; }
    }
}
