/*
 * Exercises the app and the file server end to end. App runs MainActivity's OnCreate in its
 * constructor, and the first test checks the shown address and that LogBus messages and progress
 * reach the log text and progress bar. Each server test starts a FileHttpServer on its own port
 * over a fresh temp folder and talks to it through HttpClient, covering listing, download, 404,
 * uploads and refused names.
 */
using Android.Widget;
using ass;
using ss;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class Tests
{
	class App : MainActivity
	{
		public App () => OnCreate (null);
	}

	static HttpClient Serve (int port, string dir)
	{
		// A background thread, so the endless Listen loop does not keep the test process alive.
		new Thread (new FileHttpServer (port, dir).Listen) { IsBackground = true }.Start ();
		return new HttpClient { BaseAddress = new Uri ($"http://127.0.0.1:{port}/") };
	}

	/// <summary>
	/// One part named "file", the field name the upload form uses, carrying the given file name.
	/// </summary>
	static MultipartFormDataContent Form (byte[] bytes, string name) => new () { { new ByteArrayContent (bytes), "file", name } };

	[Fact]
	public void StartShowsAddressLogAndProgress ()
	{
		var app = new App ();
		Assert.Equal ("Address: 127.0.0.1:7666", app.FindViewById<TextView> (Resource.Id.addressText).Text);
		LogBus.ReportMessage ("hello {0}", 1);
		Assert.EndsWith ("hello 1" + Environment.NewLine, app.FindViewById<TextView> (Resource.Id.logText).Text);
		LogBus.ReportProgress (42);
		Assert.Equal (42, app.FindViewById<ProgressBar> (Resource.Id.progressBar).Progress);
	}

	[Fact]
	public async Task BrowseAndDownload ()
	{
		var dir = Directory.CreateTempSubdirectory ().FullName;
		Directory.CreateDirectory (Path.Combine (dir, "sub"));
		File.WriteAllText (Path.Combine (dir, "a b.txt"), "data");
		var client = Serve (7667, dir);
		var page = await client.GetStringAsync ("/");
		Assert.Contains ("href=\"/sub/\"", page);
		// The space in "a b.txt" must appear escaped as %20 in the link.
		Assert.Contains ("href=\"/a%20b.txt\"", page);
		Assert.Contains ("multipart/form-data", page);
		Assert.Equal ("data", await client.GetStringAsync ("/a%20b.txt"));
		Assert.Equal (HttpStatusCode.NotFound, (await client.GetAsync ("/none")).StatusCode);
	}

	[Fact]
	public async Task UploadWritesFileAndRefusesBadName ()
	{
		var dir = Directory.CreateTempSubdirectory ().FullName;
		var client = Serve (7668, dir);
		var progress = -1;
		LogBus.ProgressHandler = p => progress = p;
		var bytes = new byte[300000];
		new Random (1).NextBytes (bytes);
		// The "../" prefix is expected to be dropped, so the upload lands inside dir as up.bin.
		Assert.True ((await client.PostAsync ("/", Form (bytes, "../up.bin"))).IsSuccessStatusCode);
		Assert.Equal (bytes, File.ReadAllBytes (Path.Combine (dir, "up.bin")));
		Assert.Equal (0, progress);
		File.Delete (Path.Combine (dir, "up.bin"));
		// A bare ".." name must give 500 and leave the folder empty, and the next GET shows the
		// server still answers.
		Assert.Equal (HttpStatusCode.InternalServerError, (await client.PostAsync ("/", Form (bytes[..1], ".."))).StatusCode);
		Assert.Empty (Directory.GetFileSystemEntries (dir));
		Assert.True ((await client.GetAsync ("/")).IsSuccessStatusCode);
		// Two file parts in one form must each be saved under their own name with their own bytes.
		var two = Form (bytes[..2], "x");
		two.Add (new ByteArrayContent (bytes[2..5]), "file", "y");
		await client.PostAsync ("/", two);
		Assert.Equal (bytes[..2], File.ReadAllBytes (Path.Combine (dir, "x")));
		Assert.Equal (bytes[2..5], File.ReadAllBytes (Path.Combine (dir, "y")));
	}
}
