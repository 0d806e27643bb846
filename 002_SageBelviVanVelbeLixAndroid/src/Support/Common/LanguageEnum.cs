/*
 * Codes are numbered 1 to 4, so default(LanguageEnum) is 0, which names no member.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum LanguageEnum
    {
        en = 1,
        fr = 2,
        de = 3,
        es = 4,
    }
}
