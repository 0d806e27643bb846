namespace Sage.BelviVan.VelbeLix.Helpers
{
	// The MessagingCenter keys the pages send.
	public enum MessageKeys
	{
		/// <summary>
		/// Pages send these members as MessagingCenter keys, so senders and subscribers must use
		/// the same member.
		/// </summary>
		SaveSalesInvoice,
		NavigateToContact
	}
}
