/*
 * A single flat image given by path, with no depth, a zero offset and size, and no extra layers.
 */
using System.Collections.Generic;
using System.Linq;

namespace MIVOVEX.Core.Service.Common
{
    /// <summary>
    /// An image shown by path: the background and a program's tile.
    /// </summary>
    public class FeatureImage : IFeatureImage
    {
        public FeatureImage(string sourcePath)
        {
            SourcePath = sourcePath;
        }

        public string SourcePath { get; }
        /// <summary>
        /// A new Uri is built on every read, and a relative or malformed path makes this getter
        /// throw UriFormatException.
        /// </summary>
        public System.Uri SourceUri => new System.Uri(SourcePath);
        public float DepthOffset => 0;
        public ImageVector3 Offset => new ImageVector3();
        public ImageVector2 SourceSize => new ImageVector2();
        public bool HasAdditionalLayers => false;
        public IEnumerable<IFeatureImage> AdditionalLayers => Enumerable.Empty<IFeatureImage>();
    }
}
