/*
 * Names the support destinations a link can point to, from FAQ to privacy.
 */
namespace MIVOVEX.Core.ViewModel.Support
{
    public enum SupportLinkEnum
    {
        FAQ,
        GraphicsKnowledgebase,
        DriverDownload,
        ContactIntelSupport,
        IntelCommunity,
        Privacy
    }
}
