/*
 * Sends a message head and body to a SOAP service through a generated client built from the named
 * endpoint configuration, and returns the reply string.
 */
using KC_HN_Tools;

namespace IL.Common
{
    public class WebService
    {
		private string url;
		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		public string TestInterface(string msgHead, string msgBody)
		{
            var client = new CommonEntranceWsPortTypeClient("CommonEntranceWsHttpSoap12Endpoint");
            string result = client.CallInterface(msgHead, msgBody);
            client.Close();
            return result;
		}

    }
}
