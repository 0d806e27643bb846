/*
 * Member names are lowercase, and Enum.ToString and Enum.Parse use these exact spellings.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum AccountMasterEnum
    {
        accounts,
        accounts_extra,
        belvivan,
        accountant_edition,
        belvivan_basics,
    }
}
