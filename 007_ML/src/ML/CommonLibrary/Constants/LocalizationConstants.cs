/*
 * Defines lower-case locale tags and LanguageMapping, a table that folds each recognised tag onto
 * one supported language tag. For example, ca-es-valencia gives es, no gives nb and zh-mo gives
 * zh-hant. Every value in the table is also a key that maps to itself, so mapping a result a
 * second time changes nothing. Tags with no entry, such as zh or us, give null.
 */
using System.Collections;

namespace ML.CommonLibrary.Constants
{
    public static class LocalizationConstants
    {
        #region Locale Constants
        /// <summary>
        /// RTL is not a locale tag and is not a key in LanguageMapping.
        /// </summary>
        public static readonly string RTL = "RTL";
        public static readonly string EN_STR = "en";
        /// <summary>
        /// en-us is the only English target; plain en maps to it.
        /// </summary>
        public static readonly string ENUS_STR = "en-us";
        public static readonly string EU_STR = "eu";
        public static readonly string GL_STR = "gl";
        public static readonly string ES_STR = "es";
        public static readonly string CA_STR = "ca";
        public static readonly string CAES_STR = "ca-es";
        /// <summary>
        /// Catalan tags, including this Valencian one, map to es, as do eu and gl.
        /// </summary>
        public static readonly string CAESVALENCIA_STR = "ca-es-valencia";
        public static readonly string NN_STR = "nn";
        public static readonly string NB_STR = "nb";
        /// <summary>
        /// nn, nb and no all map to nb.
        /// </summary>
        public static readonly string NO_STR = "no";
        public static readonly string AR_STR = "ar";
        public static readonly string CS_STR = "cs";
        public static readonly string DA_STR = "da";
        public static readonly string DE_STR = "de";
        public static readonly string DEDE_STR = "de-de";
        public static readonly string EL_STR = "el";
        public static readonly string FI_STR = "fi";
        public static readonly string FR_STR = "fr";
        public static readonly string FRFR_STR = "fr-fr";
        /// <summary>
        /// FTCA_STR holds fr-ca, which maps to fr together with fr-fr.
        /// </summary>
        public static readonly string FTCA_STR = "fr-ca";
        public static readonly string HE_STR = "he";
        public static readonly string HR_STR = "hr";
        public static readonly string HU_STR = "hu";
        public static readonly string IT_STR = "it";
        public static readonly string ITIT_STR = "it-it";
        public static readonly string JA_STR = "ja";
        public static readonly string JAJP_STR = "ja-jp";
        public static readonly string KO_STR = "ko";
        public static readonly string KOKR_STR = "ko-kr";
        public static readonly string NL_STR = "nl";
        public static readonly string PL_STR = "pl";
        public static readonly string PLPL_STR = "pl-pl";
        public static readonly string RO_STR = "ro";
        public static readonly string RU_STR = "ru";
        public static readonly string RURU_STR = "ru-ru";
        public static readonly string SK_STR = "sk";
        public static readonly string SL_STR = "sl";
        public static readonly string SV_STR = "sv";
        public static readonly string TH_STR = "th";
        public static readonly string TR_STR = "tr";
        public static readonly string PTBR_STR = "pt-br";
        /// <summary>
        /// pt maps to pt-pt, while pt-br keeps its own entry and maps to itself.
        /// </summary>
        public static readonly string PT_STR = "pt";
        public static readonly string PTPT_STR = "pt-pt";
        public static readonly string ZHHANS_STR = "zh-hans";
        public static readonly string ZHCN_STR = "zh-cn";
        public static readonly string ZHHANSCN_STR = "zh-hans-cn";
        /// <summary>
        /// zh-sg and zh-hans-sg join zh-cn and zh-hans-cn under zh-hans; the hk, mo and tw tags all
        /// go to zh-hant.
        /// </summary>
        public static readonly string ZHSH = "zh-sg";
        public static readonly string ZHHANSSH = "zh-hans-sg";
        public static readonly string ZHHANT_STR = "zh-hant";
        public static readonly string ZHTW_STR = "zh-tw";
        public static readonly string ZHHK_STR = "zh-hk";
        public static readonly string ZHMO_STR = "zh-mo";
        public static readonly string ZHHANTHK_STR = "zh-hant-hk";
        public static readonly string ZHHANTMO_STR = "zh-hant-mo";
        public static readonly string ZHHANTTW_STR = "zh-hant-tw";
        /// <summary>
        /// zh, cn, tw and us have no key in LanguageMapping, so looking any of them up returns
        /// null.
        /// </summary>
        public static readonly string ZH_STR = "zh";
        public static readonly string CN_STR = "cn";
        public static readonly string TW_STR = "tw";
        public static readonly string US_STR = "us";
        /// <summary>
        /// With the default comparer, string keys match case-sensitively, so en-US finds nothing
        /// while en-us finds en-us. A duplicate key in this initializer would throw when the class
        /// is first used.
        /// </summary>
        public static readonly Hashtable LanguageMapping = new Hashtable()
        {
            {NN_STR, NB_STR},
            {NB_STR, NB_STR},
            {NO_STR, NB_STR},
            {ES_STR, ES_STR},
            {CA_STR, ES_STR},
            {CAES_STR, ES_STR},
            {CAESVALENCIA_STR, ES_STR},
            {EU_STR, ES_STR},
            {GL_STR, ES_STR},
            {AR_STR, AR_STR},
            {ZHHANS_STR, ZHHANS_STR},
            {ZHCN_STR, ZHHANS_STR},
            {ZHHANSCN_STR, ZHHANS_STR},
            {ZHSH, ZHHANS_STR},
            {ZHHANSSH, ZHHANS_STR},
            {ZHHANT_STR, ZHHANT_STR},
            {ZHTW_STR, ZHHANT_STR},
            {ZHHK_STR, ZHHANT_STR},
            {ZHMO_STR, ZHHANT_STR},
            {ZHHANTHK_STR, ZHHANT_STR},
            {ZHHANTMO_STR, ZHHANT_STR},
            {ZHHANTTW_STR, ZHHANT_STR},
            {CS_STR, CS_STR},
            {DA_STR, DA_STR},
            {EN_STR, ENUS_STR},
            {ENUS_STR, ENUS_STR},
            {DE_STR, DE_STR},
            {DEDE_STR, DE_STR},
            {EL_STR, EL_STR},
            {FI_STR, FI_STR},
            {FR_STR, FR_STR},
            {FRFR_STR, FR_STR},
            {FTCA_STR, FR_STR},
            {HE_STR, HE_STR},
            {HR_STR, HR_STR},
            {HU_STR, HU_STR},
            {IT_STR, IT_STR},
            {ITIT_STR, IT_STR},
            {JA_STR, JA_STR},
            {JAJP_STR, JA_STR},
            {KO_STR, KO_STR},
            {KOKR_STR, KO_STR},
            {NL_STR, NL_STR},
            {PL_STR, PL_STR},
            {PLPL_STR, PL_STR},
            {PTBR_STR, PTBR_STR},
            {PTPT_STR, PTPT_STR},
            {PT_STR, PTPT_STR},
            {RO_STR, RO_STR},
            {RU_STR, RU_STR},
            {RURU_STR, RU_STR},
            {SK_STR, SK_STR},
            {SL_STR, SL_STR},
            {SV_STR, SV_STR},
            {TH_STR, TH_STR},
            {TR_STR, TR_STR} };
        #endregion

    }
}
