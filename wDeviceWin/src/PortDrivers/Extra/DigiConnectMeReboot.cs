/*
 * Reboots a networked device through its HTTP web interface, returning true only when the device
 * accepts the reboot. RebootDigi strips any port suffix, pings the host and then runs three
 * requests in a fixed order: a GET of the login page for a first cookie, a login form POST that
 * sends that cookie back to get a session cookie, and a reboot form POST that carries the session
 * cookie. Each step reads only the first name=value pair of the response's Set-Cookie header and
 * passes it to the next step. Any exception along the chain makes the result false.
 */
namespace wDeviceWin.PortDrivers.Extra{
	using System;
	using System.Text;
	using System.Net;
	using System.Net.NetworkInformation;

	public static class DigiConnectMeReboot
	{
		public static bool RebootDigi(string host)
		{
			try
			{
				if (host.IndexOf(':') != -1)
				{
					host = host.Split(':')[0];
				}
				using Ping ping = new Ping();

				PingReply reply = ping.Send(host,5000);

				// An unreachable host, or a ping that takes more than 5000 ms, returns false
				// before any HTTP request is sent.
				if (reply.Status != IPStatus.Success)
				{
					return false;
				}
				string[] loginCookie = GetFirstCookie(host);
				string[] sessionCookie = GetLoginCookie(host, loginCookie[0], loginCookie[1]);
				// Redirects are not followed, so the device's 303 See Other reply is seen
				// directly; a 200 or any other 2xx/3xx status counts as failure.
				return PostReboot(host, sessionCookie[0], sessionCookie[1]) == HttpStatusCode.RedirectMethod;
			}
			catch (Exception)
			{
				
				// Timeouts, error statuses (GetResponse throws for them) and missing or malformed
				// cookies all end here as false.
				return false;
			}
		}

		private static string[] GetFirstCookie(string host)
		{
			string url = string.Format("http://{0}/login.htm", host);
			HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
			req.Timeout = 5000;
			req.Method = "GET";
			// With redirects off, the Set-Cookie header read below comes from this response and
			// not from a redirect target.
			req.AllowAutoRedirect = false;
			using HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
			string setCookie = resp.Headers.Get("Set-Cookie");
			
			// Example: "SID=abc; path=/" is cut at ';' to "SID=abc", then at '=' to ["SID",
			// "abc"]. A missing header or an empty value throws, and RebootDigi turns that into
			// false.
			string[] cookieArray = setCookie.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
			string cookieKey = cookieArray[0];
			string cookieValue = cookieArray[1];
			return new string[] { cookieKey, cookieValue };
		}

		private static string[] GetLoginCookie(string host, string cookieKey, string cookieValue)
		{
			// prepare post data;
			StringBuilder data = new StringBuilder();
			// The values are joined without URL escaping, so each must be plain text that needs no
			// encoding.
			data.Append(string.Format("{0}={1}&", "cache", ""));
			data.Append(string.Format("{0}={1}&", "protocol", "http"));
			data.Append(string.Format("{0}={1}&", "username", "deviceuser"));
			data.Append(string.Format("{0}={1}&", "password", "YOUR_PASSWORD"));
			data.Append(string.Format("{0}={1}", "btLogin", "Login"));

			byte[] postData = Encoding.UTF8.GetBytes(data.ToString());
			/////////////////////////////////////////////////
			/// web interface need login
			/////////////////////////////////////////////////
			string url =  string.Format("http://{0}/Forms/login_1", host);
			HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
			req.Timeout = 5000;
			req.Method = "POST";
			req.AllowAutoRedirect = false;
			req.ContentType = "application/x-www-form-urlencoded";
			// A new container holds just the one cookie, scoped to the host with path "/", so that
			// cookie is all the device receives.
			req.CookieContainer = new CookieContainer();
			req.CookieContainer.Add(new Cookie(cookieKey, cookieValue, "/", host));
			
			// The body must be written and its stream closed before GetResponse sends the request.
			using (var requestStream = req.GetRequestStream())
			{
				requestStream.Write(postData, 0, postData.Length);
				requestStream.Flush();
			}

			using HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
			string setCookie = resp.Headers.Get("Set-Cookie");
			string[] cookieArray = setCookie.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
			string key = cookieArray[0];
			string value = cookieArray[1];
			return new string[] { key, value };
		}

		private static HttpStatusCode PostReboot(string host, string cookieKey, string cookieValue)
		{
			// prepare post data;
			StringBuilder data = new StringBuilder();
			data.Append(string.Format("{0}={1}", "Submit", "Reboot"));

			byte[] postData = Encoding.UTF8.GetBytes(data.ToString());

			/////////////////////////////////////////////////////
			/// then go:
			/////////////////////////////////////////////////
			string url = string.Format("http://{0}/Forms/reboot_1", host);
			HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
			req.Timeout = 5000;
			req.Method = "POST";
			req.AllowAutoRedirect = false;
			req.ContentType = "application/x-www-form-urlencoded";
			req.CookieContainer = new CookieContainer();
			req.CookieContainer.Add(new Cookie(cookieKey, cookieValue, "/", host));
			using (var requestStream = req.GetRequestStream())
			{
				requestStream.Write(postData, 0, postData.Length);
				requestStream.Flush();
			}
			
			using HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
			return resp.StatusCode;
		}
	}
}
