// Stand-in of Microsoft.Devices' camera: initializes once shown, and prints flash and focus for the phone host.
using System;
using System.Windows.Media;
using PhoneStandIn;

namespace Microsoft.Devices
{
    public enum CameraType { Primary = 0, FrontFacing = 1 }
    public enum FlashMode { On = 1, Off = 2, Auto = 3, RedEyeReduction = 4 }

    public class CameraOperationCompletedEventArgs : EventArgs
    {
        internal CameraOperationCompletedEventArgs(bool succeeded) { Succeeded = succeeded; }
        public bool Succeeded { get; private set; }
        public Exception Exception { get { return null; } }
    }

    public abstract class Camera
    {
        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;

        /// <summary>The camera starts once a video brush shows it, and reports it on the UI queue.</summary>
        internal void Start()
        {
            System.Windows.Threading.Dispatcher.Enqueue(() => Initialized?.Invoke(this, new CameraOperationCompletedEventArgs(true)));
        }
    }

    public sealed class PhotoCamera : Camera
    {
        private FlashMode flash = FlashMode.Off;

        public PhotoCamera(CameraType type) { CameraType = type; }

        public CameraType CameraType { get; private set; }

        public FlashMode FlashMode
        {
            get { return flash; }
            set { flash = value; Handset.Print("camera", "flash " + value); }
        }

        /// <summary>
        /// Every flash mode counts as supported on the primary camera, whatever the hardware
        /// offers.
        /// </summary>
        public bool IsFlashModeSupported(FlashMode mode) { return CameraType == CameraType.Primary; }

        /// <summary>
        /// Only prints; unlike the real PhotoCamera, this stub raises no AutoFocusCompleted event.
        /// </summary>
        public void Focus() { Handset.Print("camera", "focus"); }

        public void CancelFocus() { Handset.Print("camera", "cancel focus"); }
    }

    public static class VideoBrushExtensions
    {
        public static void SetSource(this VideoBrush brush, Camera camera)
        {
            brush.Source = camera;
            camera.Start();
        }
    }
}
