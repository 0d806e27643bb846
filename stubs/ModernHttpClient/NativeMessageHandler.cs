// Stand-in for ModernHttpClient: the native message handler hands its requests on to .NET's HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
	public class NativeMessageHandler : HttpClientHandler
	{
	}
}
