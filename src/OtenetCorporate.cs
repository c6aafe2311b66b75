/*
 * Sends an SMS by scripting a webmail site's web-to-SMS form over three HTTP requests that share
 * one cookie jar. A GET picks up session cookies, a form POST logs in with the stored credentials,
 * and a second form POST carries the recipient and the message. Init must run first to set the
 * credentials. The result is true only when the final page contains the expected marker text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using SendSmsLib.WebHelper;

namespace SmsServiceOtenetCorporate
{
	public class OtenetCorporate : SendSmsLib.ISmsService
	{
		private string UsernameGiven { get; set;}
		private string PasswordGiven { get; set;}

		public string Name
		{
			get
			{
				return "Otenet Corporate (" + UsernameGiven + ")";
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException if either the username or the password key is absent;
		/// otherwise it always returns true.
		/// </summary>
		public bool Init(Dictionary<string, string> parameters)
		{
			UsernameGiven = parameters["username"];
			PasswordGiven = parameters["password"];
			return true;
		}

		public bool SendSmsMessage(String recipient, String message)
		{
			string recipientFormatted = Helper.StripStringOfCountryCodes(Helper.FormatPhoneNumber(recipient));

			// One CookieManager carries the cookies from each response into the next request, so
			// the three requests must run in this order.
			CookieManager cm = new CookieManager();
			HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create("https://corpmail.otenet.gr/umwebmail/cindex.do");
			myReq.KeepAlive = false;
			using(HttpWebResponse resp = (HttpWebResponse)myReq.GetResponse())
			{
				cm.StoreCookies(resp);
			}

			myReq = (HttpWebRequest)WebRequest.Create("https://corpmail.otenet.gr/umwebmail/ctiles/login/login.do");
			myReq.Method = "POST";
			myReq.Referer = @"https://corpmail.otenet.gr/umwebmail/cindex.do";
			myReq.ContentType = "application/x-www-form-urlencoded";
			string reqString = "username=" + UriEscape.EscapeUriDataStringRfc3986(UsernameGiven) + "&password=" + UriEscape.EscapeUriDataStringRfc3986(PasswordGiven) + "&logontry=true";

			cm.PublishCookies(myReq);
				
			System.Text.ASCIIEncoding encoding=new System.Text.ASCIIEncoding();
			byte[] data=encoding.GetBytes(reqString);
			myReq.ContentLength=data.Length;
			
			using(System.IO.Stream stream = myReq.GetRequestStream())
			{
				stream.Write(data,0,data.Length);
				stream.Flush();
				stream.Close();    
			}
			
			myReq.AllowAutoRedirect = false; 	//keep redirections manual throughout the procedure
			myReq.AllowWriteStreamBuffering = false;
			myReq.KeepAlive = false;

			try
			{
				using (HttpWebResponse resp = (HttpWebResponse)myReq.GetResponse())
				{
					cm.StoreCookies(resp);
				}
			}
			catch(WebException webex)
			{
				cm.StoreCookies((HttpWebResponse)webex.Response);
				webex.Response.Close();
			}

			myReq = (HttpWebRequest)WebRequest.Create("https://corpmail.otenet.gr/umwebmail/ctiles/web2sms/sendsms.do");
			myReq.Method = "POST";
			myReq.Referer = @"https://corpmail.otenet.gr/umwebmail/ctiles/web2sms.do";
			myReq.ContentType = "application/x-www-form-urlencoded";
			// Spaces in the message, escaped as %20, become + as in form encoding; the same ASCII
			// encoder then turns this body into bytes.
			reqString = "email=" + UriEscape.EscapeUriDataStringRfc3986(UsernameGiven) + "&phone=" + UriEscape.EscapeUriDataStringRfc3986(recipientFormatted) + "&message=" + UriEscape.EscapeUriDataStringRfc3986(message).Replace("%20", "+") + "&laterfinal=null";
			cm.PublishCookies(myReq);
				
			byte[] data2=encoding.GetBytes(reqString);
			myReq.ContentLength=data2.Length;
			
			using(System.IO.Stream stream = myReq.GetRequestStream())
			{
				stream.Write(data2,0,data2.Length);
				stream.Flush();
				stream.Close();    
			}
			
			myReq.KeepAlive = false;
			
			using (HttpWebResponse response = (HttpWebResponse)myReq.GetResponse())
			{
				string responseString = Helper.StreamToString(response.GetResponseStream());
				// Lower-casing before the search lets the marker match in any letter case; a reply
				// without the marker returns false.
				responseString = responseString.ToLower();
				if (responseString.IndexOf("επιτυχώς") < 0)
					return false;
			}
			
			return true;
		}
	}
}
