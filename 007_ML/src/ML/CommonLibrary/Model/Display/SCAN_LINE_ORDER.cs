/*
 * Scan line orders 0 to 2, each with a plain alias of equal value.
 */
namespace ML.CommonLibrary.Model.Display
{
    public enum SCAN_LINE_ORDER
    {
        CUI_SCANORDER_UNKNOWN = 0x0,
        CUI_PROGRESSIVE = 0x1,
        CUI_INTERLACED = 0x2,
        UNSPECIFIED = CUI_SCANORDER_UNKNOWN,
        PROGRESSIVE = CUI_PROGRESSIVE,
        INTERLACED = CUI_INTERLACED
    }
}
