/*
 * Runs the app's single screen: it shows the Wi‑Fi address and port, routes LogBus messages and
 * progress onto the UI thread, then starts a FileHttpServer on port 7666 rooted at /sdcard on a
 * background thread. The LogBus handlers are set before the server starts, so its earliest reports
 * reach the screen.
 */
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using Android.OS;
using Android.Views;
using Android.Widget;
using ss;
using System.Threading;

namespace ass
{
    [Activity(Label = "Http File Server", MainLauncher = true, Icon = "@mipmap/ic_launcher", LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class MainActivity : Activity
    {
        private const int Port = 7666;

        private TextView logText;
        private ScrollView scrollView;
        private ProgressBar progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The layout must be set before ShowAddress and the FindViewById calls, which look up
            // views inside it.
            SetContentView(Resource.Layout.Main);
            ShowAddress();
            scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
            logText = FindViewById<TextView>(Resource.Id.logText);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            LogBus.MessageHandler = message =>
            {
                // Handlers can be invoked from the server thread, so every view update is moved
                // onto the UI thread.
                RunOnUiThread(() =>
                {
                    logText.Append(message);
                    // Scrolling is posted so it runs after the appended text has been laid out.
                    scrollView.Post(() => scrollView.FullScroll(FocusSearchDirection.Down));
                });
            };
            LogBus.ProgressHandler = progress =>
            {
                RunOnUiThread(() =>
                {
                    progressBar.SetProgress(progress, false);
                });
            };

            // Listen runs on its own thread so OnCreate returns without blocking the UI thread.
            new Thread(() => new FileHttpServer(Port, "/sdcard").Listen()).Start();
        }

        private void ShowAddress()
        {
            var wifiManager = (WifiManager)GetSystemService(Context.WifiService);
            var ip = wifiManager.ConnectionInfo.IpAddress;
            // IpAddress holds the first octet in its low byte, so 0x0101A8C0 yields 192, 168, 1,
            // 1.
            var bytes = new int[] { ip & 0xff, (ip >> 8) & 0xff, (ip >> 16) & 0xff, (ip >> 24) & 0xff };
            FindViewById<TextView>(Resource.Id.addressText).Text = $"Address: {bytes[0]}.{bytes[1]}.{bytes[2]}.{bytes[3]}:{Port}";
        }
    }
}
