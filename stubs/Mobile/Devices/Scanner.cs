// Device side of the stand-in phone's camera when it scans barcodes: the host types what the camera
// reads. The app never imports this namespace.
using System.Collections.Generic;
using ZXing;
using ZXing.Mobile;

namespace MobileStandIn.Devices
{
    /// <summary>
    /// The camera of an open barcode scanner.
    /// </summary>
    public static class Scanner
    {
        /// <summary>
        /// Whether a scanner's camera screen is open and waiting for a code.
        /// </summary>
        public static bool IsOpen => MobileBarcodeScanner.Open != null;

        /// <summary>
        /// The formats the open scanner looks for (empty: any), or null when none is open.
        /// </summary>
        public static IReadOnlyList<BarcodeFormat> Formats => MobileBarcodeScanner.Open?.Options.PossibleFormats;

        /// <summary>
        /// The camera reads a code with this text. Its format is the given one, else the first the
        /// scanner looks for (QR code when it looks for any). Returns false when no scanner is open
        /// or it does not look for that format.
        /// </summary>
        public static bool Scan(string text, BarcodeFormat? format = null)
        {
            var scanner = MobileBarcodeScanner.Open;
            if (scanner == null)
            {
                return false;
            }
            var formats = scanner.Options.PossibleFormats ?? new List<BarcodeFormat>();
            var read = format ?? (formats.Count > 0 ? formats[0] : BarcodeFormat.QR_CODE);
            if (formats.Count > 0 && !formats.Contains(read))
            {
                return false;
            }
            scanner.End(new Result(text, null, null, read));
            return true;
        }

        /// <summary>
        /// Closes the open scanner's camera without a code. Returns false when none is open.
        /// </summary>
        public static bool Cancel()
        {
            var scanner = MobileBarcodeScanner.Open;
            scanner?.Cancel();
            return scanner != null;
        }
    }
}
