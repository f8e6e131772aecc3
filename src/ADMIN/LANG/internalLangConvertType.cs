/*
 * Language modes: original text, EN, PL, or translation from either.
 */
namespace ADMIN.LANG
{
    public enum internalLangConvertType
    {
        orginal = 0,
        EN = 1,
        PL = 2,
        LangTranslateFromEN = 3,
        LangTranslateFromPL = 4
    }
}
