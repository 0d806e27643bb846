namespace Sage.BelviVan.VelbeLix.Support.Common
{
    /// <summary>
    /// Numbering starts at 1, so default(ContactTypeEnum), zero, has no named member.
    /// </summary>
    public enum ContactTypeEnum
    {
        //MUST BE same as Server
        Customer = 1,
        Supplier = 2,
        All = 3,
    }
}
