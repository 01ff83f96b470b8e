// Stand-in for the HttpMultipartParser package, which NuGet here does not serve: only the members
// PostRequestProcessor calls, handing the parsing on to ASP.NET Core's MultipartReader.
using System;
using System.IO;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;

namespace HttpMultipartParser
{
	record ParameterPart (string Name, string Data);

	class StreamingMultipartFormDataParser
	{
		private Stream stream;

		public Action<ParameterPart> ParameterHandler { get; set; }

		public Action<string, string, string, string, byte[], int> FileHandler { get; set; }

		public StreamingMultipartFormDataParser (Stream stream, long contentLength)
		{
			this.stream = stream;
		}

		public void Run ()
		{
			var body = new BufferedReadStream (stream, 4096);
			string line;
			while (!(line = Encoding.ASCII.GetString (body.BufferedData)).Contains ('\n'))
				body.EnsureBuffered (body.BufferedData.Count + 1);
			var reader = new MultipartReader (line[2..line.IndexOf ('\n')].TrimEnd ('\r'), body);
			var buffer = new byte[81920];
			MultipartSection section;
			while ((section = reader.ReadNextSectionAsync ().Result) != null) {
				var file = section.AsFileSection ();
				if (file == null) {
					var form = section.AsFormDataSection ();
					ParameterHandler (new ParameterPart (form.Name, form.GetValueAsync ().Result));
					continue;
				}
				int bytes;
				while ((bytes = file.FileStream.Read (buffer)) > 0)
					FileHandler (file.Name, file.FileName, section.ContentType, section.ContentDisposition, buffer, bytes);
			}
		}
	}
}
