/*
 * Supplies MediaManager with what it renders: MediaURL reads Url, and the two markup methods build
 * either an object element with a url param or an embed element with src. Both name the element
 * after the client id plus "_object" and attribute-encode the URL.
 */
using System;
using System.Web;
using SybeLia;

namespace SybeLiaExample
{
	/// <summary>
	/// A media control built on MediaManager: an object element for IE, an embed element for the
	/// other browsers.
	/// </summary>
	public class ExampleMedia : MediaManager
	{
		string mstr_url = "";
		public string Url
		{
			get{ return mstr_url; }
			set{ mstr_url = value; UpdateControls(); }
		}

		protected override string MediaURL
		{
			get{ return Url; }
		}

		protected override Type ControlType
		{
			get{ return typeof(ExampleMedia); }
		}

		protected override string JavaScriptResourceName
		{
			get{ return "ExampleMedia"; }
		}

		protected override string GetObjectCodeIE( string str_clientID , string str_uniqueID )
		{
			// For client id "Raw" and Url "clip.wmv" this gives the object element with
			// value='clip.wmv' that the tests expect.
			return "<object id='" + str_clientID + "_object' classid='clsid:6BF52A52-394A-11d3-B153-00C04F79FAA6'>"
				+ "<param name='url' value='" + HttpUtility.HtmlAttributeEncode( Url ) + "' /></object>";
		}

		protected override string GetObjectCodeMozilla( string str_clientID , string str_uniqueID )
		{
			return "<embed id='" + str_clientID + "_object' src='" + HttpUtility.HtmlAttributeEncode( Url ) + "' />";
		}
	}
}
