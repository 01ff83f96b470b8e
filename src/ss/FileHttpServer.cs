/*
 * Serves one folder over HTTP: Listen answers requests one at a time, forever, on the calling
 * thread. A GET on a folder returns HTML links plus an upload form, a GET on a file streams the
 * file, and anything else gets 404. A POST hands the body to PostRequestProcessor for the mapped
 * path and redirects back to the same URL. Exceptions are logged and answered with 500.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace ss
{
	class FileHttpServer
	{
		private HttpListener listener = new HttpListener ();
		private string dir;

		public FileHttpServer (int port, string dir)
		{
			this.dir = dir;
			listener.Prefixes.Add ($"http://*:{port}/");
			listener.Start ();
		}

		public void Listen ()
		{
			while (true) {
				var context = listener.GetContext ();
				var request = context.Request;
				var response = context.Response;
				var url = Uri.UnescapeDataString (request.Url.AbsolutePath);
				try {
					// The leading slash is trimmed because Path.Combine drops dir when its second
					// part is rooted, so "/sub/a" maps to dir/sub/a.
					var path = Path.Combine (dir, url.TrimStart ('/'));
					if (request.HttpMethod == "POST") {
						new PostRequestProcessor (path, request.ContentLength64, request.InputStream).Process ();
						response.Redirect (request.RawUrl);
					} else {
						LogBus.ReportMessage ("GET {0}", url);
						if (Directory.Exists (path)) {
							// Leaves exactly one trailing slash, so "/" stays "/" and "/sub"
							// becomes "/sub/", which keeps the links absolute.
							var baseUrl = request.Url.AbsolutePath.TrimEnd ('/') + "/";
							response.ContentType = "text/html; charset=utf-8";
							response.OutputStream.Write (Encoding.UTF8.GetBytes ($"<html><body>{Links (Directory.GetDirectories (path), baseUrl, "/")}{Links (Directory.GetFiles (path), baseUrl, "")}"
								+ "<form method=\"post\" enctype=\"multipart/form-data\"><input type=\"file\" name=\"file\"><input type=\"submit\"></form></body></html>"));
						} else if (File.Exists (path))
							using (var file = File.OpenRead (path))
								file.CopyTo (response.OutputStream);
						else
							response.StatusCode = 404;
					}
				} catch (Exception e) {
					LogBus.ReportMessage ("{0} {1}: {2}", request.HttpMethod, url, e.Message);
					response.StatusCode = 500;
				}
				response.Close ();
			}
		}

		/// <summary>
		/// Folder names get tail "/"; "a b.txt" under "/" gives &lt;a href="/a%20b.txt"&gt;a
		/// b.txt&lt;/a&gt;&lt;br&gt;, escaped for the URL and HTML-encoded for the text.
		/// </summary>
		private static string Links (string[] paths, string baseUrl, string tail)
		{
			return string.Concat (paths.Select (Path.GetFileName).Select (n => $"<a href=\"{baseUrl}{Uri.EscapeDataString (n)}{tail}\">{WebUtility.HtmlEncode (n)}{tail}</a><br>"));
		}
	}
}
