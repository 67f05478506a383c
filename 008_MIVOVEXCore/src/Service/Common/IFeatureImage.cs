/*
 * Describes a layered image: a source path and URI, a size, a 3D offset and a depth offset, plus
 * optional further layers of the same type.
 */
using System.Collections.Generic;

namespace MIVOVEX.Core.Service.Common
{
    public interface IFeatureImage
    {
        string SourcePath { get; }
        System.Uri SourceUri { get; }
        float DepthOffset { get; }
        ImageVector3 Offset { get; }
        ImageVector2 SourceSize { get; }

        bool HasAdditionalLayers { get; }
        IEnumerable<IFeatureImage> AdditionalLayers { get; }
    }
}
