/*
 * Exception type that carries no message or data of its own.
 */
using System;
namespace Sage.BelviVan.VelbeLix.Exceptions
{
	public class AuthenticationException : Exception {

		public AuthenticationException ()
		{

		}
	}
}
