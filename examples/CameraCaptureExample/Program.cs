/*
 * Takes the snapshot path from the first argument, made absolute, or uses snapshot.bmp in the temp
 * folder, and prints the media type and frame sizes the camera reports through its events. Returns
 * 0 after shutdown and 1 when a CamResultException is thrown.
 */
using System;
using System.IO;
using System.Text;
using MiveRix.Embedded.CameraCapture;

// Opens the camera, starts the preview, snaps a picture to a file and shuts the camera down.
class Program {
    static int Main(string[] args) {
        string file = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "snapshot.bmp"));
        try {
            var camera = new CameraAPIAssembly(IntPtr.Zero, null, null);
            camera.MediaTypeSetEvent += (s, e) => Console.WriteLine($"Media type: {e.Width}x{e.Height}, stride {e.Stride}, {e.Size} bytes");
            camera.FrameProcessEvent += (s, e) => Console.WriteLine($"Frame: {e.Width}x{e.Height}, {e.Length} bytes");
            camera.SetResolution((uint)CameraAPIAssembly.CameraResolution.res640X480);
            camera.StartPreview();
            Console.WriteLine("In preview: " + camera.InPreview);
            camera.SnapPicture(new StringBuilder(file), CameraAPIAssembly.QualityLevelType.qualityHigh);
            Console.WriteLine($"Picture: {file} ({new FileInfo(file).Length} bytes), result {camera.ResultCode}");
            camera.Dispose();
            // InPreview is read again after Dispose to report the preview state after shutdown.
            Console.WriteLine("Shut down, in preview: " + camera.InPreview);
            return 0;
        } catch (CameraAPIAssembly.CamResultException ex) {
            Console.WriteLine("Camera error: " + ex.Message);
            return 1;
        }
    }
}
