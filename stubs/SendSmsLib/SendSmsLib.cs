// Stand-in for the host program's SendSmsLib library, which no registry serves: only the members
// that src/OtenetCorporate.cs calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace SendSmsLib
{
	public interface ISmsService
	{
		string Name { get; }
		bool Init(Dictionary<string, string> parameters);
		bool SendSmsMessage(String recipient, String message);
	}
}

namespace SendSmsLib.WebHelper
{
	public static class Helper
	{
		public static string FormatPhoneNumber(string number)
		{
			return Regex.Replace(number, @"[^\d+]", "");
		}

		public static string StripStringOfCountryCodes(string number)
		{
			return Regex.Replace(number, @"^(\+30|0030)", "");
		}

		public static string StreamToString(Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}
	}

	public static class UriEscape
	{
		public static string EscapeUriDataStringRfc3986(string value)
		{
			return Uri.EscapeDataString(value);
		}
	}

	public class CookieManager
	{
		private CookieContainer cookies = new CookieContainer();

		public void StoreCookies(HttpWebResponse response)
		{
			string header = response.Headers[HttpResponseHeader.SetCookie];
			if (header != null)
				cookies.SetCookies(response.ResponseUri, header);
		}

		public void PublishCookies(HttpWebRequest request)
		{
			request.Headers[HttpRequestHeader.Cookie] = cookies.GetCookieHeader(request.RequestUri);
		}
	}
}
