namespace Sage.BelviVan.VelbeLix.BDL.Data
{
	/// <summary>
	/// The local database file and the part of its password that is added to the user's PIN.
	/// </summary>
	public static class Database
	{
		public const string DatabaseName = "VelbeLix.db3";
		public const string DatabasePassword = "VelbeLix";
	}
}
