/*
 * Names five timing standards numbered 1 to 5; 0 is unnamed.
 */
namespace ML.CommonLibrary.Model.Display
{
    public enum Gen9_ModeTimingStd
    {
        CUI_ESC_GTF_STD = 0x1,
        CUI_ESC_CVT_STD = 0x2,
        CUI_ESC_CVT_RB_STD = 0x3,
        CUI_ESC_CEA_861_B = 0x4,
        CUI_ESC_CEA_861_D = 0x5,
    };
}
