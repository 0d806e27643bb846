/*
 * Declares a single callback that receives a URL string.
 */
using System;

namespace Sage.BelviVan.VelbeLix
{
	public interface IUrlListener
	{
		void URLCalled(String Url);
	}
}
