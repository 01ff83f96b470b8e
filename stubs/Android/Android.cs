// Stand-in for the Android host (Mono.Android): only the members the app calls. Its screen is the console;
// Activity.Main is the launcher, which creates the MainLauncher activity and calls OnCreate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;

namespace Android.App
{
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public Content.PM.LaunchMode LaunchMode { get; set; }
	}

	public class Activity : Content.Context
	{
		private Dictionary<int, Views.View> views = new ();

		static void Main () => ((Activity)Activator.CreateInstance (typeof (Activity).Assembly.GetTypes ().First (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true))).OnCreate (null);

		protected virtual void OnCreate (OS.Bundle savedInstanceState)
		{
		}

		public void SetContentView (int layoutResID)
		{
		}

		/// <summary>
		/// Android looks views up in the inflated layout and gives null for an unknown id, but this
		/// stub makes a view on the first request for an id and returns that one afterward.
		/// </summary>
		public T FindViewById<T> (int id) where T : Views.View, new ()
		{
			if (!views.ContainsKey (id))
				views[id] = new T ();
			return (T)views[id];
		}

		/// <summary>
		/// Runs the action at once on the calling thread, whereas Android posts it to the UI thread
		/// unless already on it.
		/// </summary>
		public void RunOnUiThread (Action action) => action ();
	}
}

namespace Android.Content
{
	public class Context
	{
		public const string WifiService = "wifi";

		public object GetSystemService (string name) => name == WifiService ? new Net.Wifi.WifiManager () : null;
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { SingleTask = 2 }
}

namespace Android.Net.Wifi
{
	public class WifiManager
	{
		public WifiInfo ConnectionInfo { get; } = new ();
	}

	public class WifiInfo
	{
		public int IpAddress { get; } = BitConverter.ToInt32 (IPAddress.Loopback.GetAddressBytes ());
	}
}

namespace Android.OS
{
	public class Bundle
	{
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues ()
		{
		}
	}
}

namespace Android.Views
{
	public enum FocusSearchDirection { Down = 130 }

	public class View
	{
	}
}

namespace Android.Widget
{
	public class TextView : Views.View
	{
		private string text = "";

		public string Text { get => text; set => Console.WriteLine (text = value); }

		public void Append (string s)
		{
			text += s;
			Console.Write (s);
		}
	}

	public class ScrollView : Views.View
	{
		public void Post (Action action) => action ();

		public void FullScroll (Views.FocusSearchDirection direction)
		{
		}
	}

	public class ProgressBar : Views.View
	{
		public int Progress { get; private set; }

		public void SetProgress (int progress, bool animate)
		{
			if (progress != Progress)
				Console.WriteLine ($"Progress: {Progress = progress}");
		}
	}
}
