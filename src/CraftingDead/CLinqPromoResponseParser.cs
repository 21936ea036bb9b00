/*
 * Parses a promo XML reply into a CPromoManager.Response holding app entries and a settings
 * string. Any structural problem, parse error or exception yields null instead of a partial
 * result.
 */
using System;
using System.Xml.Linq;
using SolvoTix;

namespace CraftingDead {

	public class CLinqPromoResponseParser : CPromoManager.Response.Parser {
		
		public CLinqPromoResponseParser() {
		}

		/// <summary>
		/// Expects a root &lt;xml&gt; with a &lt;list&gt; of &lt;app&gt; children and an optional
		/// &lt;settings&gt;. An &lt;app&gt; with no &lt;bundleid&gt; makes the whole reply null,
		/// not just that entry.
		/// </summary>
		public CPromoManager.Response ParseResponse(string response) {
			try {
                if (String.IsNullOrEmpty(response)) {
					return null;
				}
                var resp = new CPromoManager.Response();
                XDocument doc = XDocument.Parse(response);
                XElement xml = doc.Element("xml");
                if (xml == null) {
					return null;
				}
				XElement list = xml.Element("list");
                if (list == null) {
					return null;
				}
                var elements = list.Elements("app");
                if (elements == null) {
					return null;
				}
				foreach (var xEl in elements) {
					string name = XElementChildStringValue(xEl, "name", string.Empty);
					string bundleId = XElementChildStringValue(xEl, "bundleid", string.Empty);
					string url = XElementChildStringValue(xEl, "url", string.Empty);
					string urlMoreGames = XElementChildStringValue(xEl, "urlMoreGames", string.Empty);
					string imagePath = XElementChildStringValue(xEl, "image", string.Empty);
                    if (String.IsNullOrEmpty(bundleId)) {
						return null;
					}
					resp.appInfos.Add(new CPromoManager.Response.AppInfo(name, bundleId, url, urlMoreGames, imagePath));
				}
                resp.settingsJson = XElementChildStringValue(xml, "settings", string.Empty);
				return resp;
			} catch (Exception) {
				return null;
			}
		}
		
		/// <summary>
		/// Missing or empty children give def; otherwise the value comes back trimmed. So
		/// &lt;bundleid&gt;  &lt;/bundleid&gt; becomes an empty string and is rejected by the
		/// caller.
		/// </summary>
		private string XElementChildStringValue(XElement xel, string childName, string def) {
			XElement child = xel.Element(childName);
			if (child == null) {
				return def;
			}
			if (String.IsNullOrEmpty(child.Value)) {
				return def;
			}
            return child.Value.Trim();
		}
	}
}
