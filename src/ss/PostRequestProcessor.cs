/*
 * Streams a multipart form upload from a request body into files under one directory, reporting
 * each new file and the upload progress through LogBus. Process runs the parser, which calls
 * FileHandler for each chunk. The shared outputStream stays open across chunks with the same file
 * name. The finally block in Process closes it and resets progress to 0.
 */
using HttpMultipartParser;
using System.IO;

namespace ss
{
	class PostRequestProcessor
	{
		private string dir;
		private long contentLength;
		private Stream inputStream;
		private Stream outputStream;
		private long read;
		private string fileName;

		public PostRequestProcessor (string dir, long contentLength, Stream inputStream)
		{
			this.dir = dir;
			this.contentLength = contentLength;
			this.inputStream = inputStream;
		}

		public void Process()
		{
			var parser = new StreamingMultipartFormDataParser (inputStream, contentLength);
			parser.ParameterHandler = ParameterHandler;
			parser.FileHandler = FileHandler;
			try {
				parser.Run ();
			} finally {
				if (outputStream != null) {
					outputStream.Flush ();
					outputStream.Close ();
					outputStream.Dispose ();
					outputStream = null;
					LogBus.ReportProgress (0);
				}
			}
		}

		private void ParameterHandler(ParameterPart part)
		{
		}	

		private void FileHandler(string name, string fileName, string contentType, string contentDisposition, byte[] buffer, int bytes)
		{
			// A new output file is opened on the first chunk or when the part's file name changes;
			// later chunks with the same name are written to the open file.
			if (outputStream == null || fileName != this.fileName) {
				// Only the last path component of the client-supplied name is kept, so "x/y.txt"
				// becomes dir/y.txt.
				var path = Path.GetFullPath (Path.Combine (dir, Path.GetFileName (fileName)));
				var baseDir = Path.GetFullPath (Path.Combine (dir, "."));
				if (!baseDir.EndsWith (Path.DirectorySeparatorChar.ToString ()))
					baseDir += Path.DirectorySeparatorChar;
				// Rejects a resolved path that lies outside the directory or equals it, as an
				// empty name would.
				if (!path.StartsWith (baseDir, System.StringComparison.Ordinal) || path.Length == baseDir.Length)
					throw new IOException ($"Invalid file name: {fileName}");
				LogBus.ReportMessage ("POST {0} ({1} bytes)", fileName, contentLength);
				outputStream?.Dispose ();
				outputStream = File.Create (path);
				this.fileName = fileName;
			}
			outputStream.Write (buffer, 0, bytes);
			read += bytes;
			// Progress is a percentage of the whole request body, so 50 of 200 bytes gives 25;
			// read counts only file bytes, while contentLength covers the full body.
			LogBus.ReportProgress ((int)(read * 100/ contentLength));
		}
	}
}
