/*
 * Two bool feature flags; both default to false.
 */
namespace ML.CommonLibrary.Model.System
{
    public struct D3DFeatures
    {
        public bool AdaptiveTessellation;
        public bool TextureFiltering;
    }
}
