// Stand-in for the ZXing.Net.Mobile.Forms package, which no registry here serves. The camera hands
// its frames to ProcessFrame; the served ZXing.Net decodes them, and a QR code found reaches
// OnScanResult only while the view scans and analyzes.
using System;
using Xamarin.Forms;
using ZXing.Common;
using ZXing.QrCode;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }
        public bool IsAnalyzing { get; set; }
        public bool HasTorch => false;
        public bool IsTorchOn { get; set; }

        public void ProcessFrame(LuminanceSource frame)
        {
            if (!IsScanning || !IsAnalyzing)
                return;
            var result = new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(frame)));
            if (result != null)
                OnScanResult?.Invoke(result);
        }
    }

    public class ZXingDefaultOverlay : Grid
    {
        public string BottomText { get; set; }
        public bool ShowFlashButton { get; set; }

        public event EventHandler FlashButtonClicked;
    }
}
