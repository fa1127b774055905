// Stand-in for ZXing.Net.Mobile (ZXing.Mobile): the scanner opens the camera screen with the app's
// overlay, and the code the camera reads is what the person at the host types
// (MobileStandIn.Devices.Scanner); closing the camera gives no result. ZXing.Result and
// BarcodeFormat come from the ZXing.Net package.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Plugin.CurrentActivity;
using ZXing;

namespace ZXing.Mobile
{
    /// <summary>
    /// A preview size the camera offers.
    /// </summary>
    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// What the scanner looks for and how.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
        /// <summary>
        /// Picks the preview size from the ones the camera offers.
        /// </summary>
        public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);

        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public bool? TryHarder { get; set; }

        public CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }
    }

    /// <summary>
    /// Scans one barcode with the phone's camera.
    /// </summary>
    public class MobileBarcodeScanner
    {
        static Application application;

        TaskCompletionSource<Result> scan;

        /// <summary>
        /// The scanner whose camera screen is open, if any.
        /// </summary>
        internal static MobileBarcodeScanner Open { get; private set; }

        internal MobileBarcodeScanningOptions Options { get; private set; }

        internal Activity Screen { get; set; }

        /// <summary>
        /// Keeps the application, from which the camera screen is started.
        /// </summary>
        public static void Initialize(Application app)
        {
            application = app;
        }

        /// <summary>
        /// Whether CustomOverlay is drawn over the camera preview.
        /// </summary>
        public bool UseCustomOverlay { get; set; }

        public View CustomOverlay { get; set; }

        /// <summary>
        /// Opens the camera screen and returns the code read, or null when the scan is cancelled.
        /// </summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            Open?.Cancel();
            Options = options ?? new MobileBarcodeScanningOptions();
            scan = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
            Open = this;
            Context context = CrossCurrentActivity.Current.Activity ?? (Context)application;
            context.StartActivity(new Intent(context, typeof(ZxingActivity)));
            return scan.Task;
        }

        /// <summary>
        /// Closes the camera; the scan gives null.
        /// </summary>
        public void Cancel()
        {
            End(null);
        }

        /// <summary>
        /// Closes the camera screen and hands the result to the waiting Scan.
        /// </summary>
        internal void End(Result result)
        {
            if (Open == this)
            {
                Open = null;
            }
            var screen = Screen;
            Screen = null;
            screen?.RunOnUiThread(() => screen.Finish());
            scan?.TrySetResult(result);
        }
    }

    /// <summary>
    /// The camera screen: the preview with the app's overlay on it.
    /// </summary>
    internal class ZxingActivity : Activity
    {
        /// <summary>
        /// The preview sizes of the stand-in phone's camera.
        /// </summary>
        static readonly int[,] previewSizes = { { 1920, 1080 }, { 1280, 720 }, { 640, 480 } };

        MobileBarcodeScanner scanner;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            scanner = MobileBarcodeScanner.Open;
            if (scanner == null)
            {
                Finish();
                return;
            }
            scanner.Screen = this;
            var sizes = new List<CameraResolution>();
            for (var i = 0; i < previewSizes.GetLength(0); i++)
            {
                sizes.Add(new CameraResolution { Width = previewSizes[i, 0], Height = previewSizes[i, 1] });
            }
            scanner.Options.CameraResolutionSelector?.Invoke(sizes);
            if (scanner.UseCustomOverlay && scanner.CustomOverlay != null)
            {
                SetContentView(scanner.CustomOverlay);
            }
        }

        /// <summary>
        /// Leaving the camera screen (back) cancels the scan.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            scanner?.End(null);
        }
    }
}
