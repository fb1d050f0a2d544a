/*
 * Tests the camera and barcode decoder wrappers through their native libraries. The camera tests
 * build CameraAPIAssembly with a zero window handle and an optional EXM file and section. They
 * check preview, picture size, resolution events, result codes and the exceptions that failing
 * calls raise, also during Dispose. The decoder tests call SDCreate after the constructor, write
 * settings through SymbologyConfigurator and read them back with SDGet. They also decode pinned
 * blank images and count the progress, status and result events, each instance with its own handle
 * and handlers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using MiveRix.Embedded.SwiftDecoder;
using Xunit;
using Cam = MiveRix.Embedded.CameraCapture.CameraAPIAssembly;
using SD = MiveRix.Embedded.SwiftDecoder.SwiftDecoderAssembly;
using Prop = MiveRix.Embedded.SwiftDecoder.SymbologyConfigurator.SymbologyProperty;

namespace BelleVia.Tests
{
    // The camera and decoder wrappers over the native stand-ins libCameraAPI.so and libSD2.so (stubs/).
    // One class: both libraries keep one global state, so these tests run one at a time.
    public class DeviceWrapperTests
    {
        [Fact]
        public void Camera_previews_and_snaps_a_picture_of_the_chosen_resolution()
        {
            // A unique temporary name so runs do not collide; finally deletes it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
            // No window, no EXM file and no section.
            var camera = new Cam(IntPtr.Zero, null, null);
            int mediaTypes = 0;
            // The handler checks 800 by 600 inside the event and counts how often it is raised.
            camera.MediaTypeSetEvent += (s, e) => { mediaTypes++; Assert.Equal(600, e.Height); Assert.Equal(800, e.Width); };
            try {
                camera.SetResolution((uint)Cam.CameraResolution.res800X600);
                camera.StartPreview();
                camera.StartPreview(); // already in preview: no second native start
                camera.SnapPicture(new StringBuilder(file), Cam.QualityLevelType.qualityMed);
                // One resolution event in all, after two StartPreview calls and a snap.
                Assert.Equal(1, mediaTypes);
                // The saved bitmap must have the size of the chosen resolution.
                using (var picture = new Bitmap(file))
                    Assert.Equal(new Size(800, 600), picture.Size);
            } finally {
                camera.Dispose();
                File.Delete(file);
            }
            // Checked after finally has run: Dispose has left preview.
            Assert.False(camera.InPreview);
        }

        [Fact]
        public void Camera_init_failure_raises_the_library_error()
        {
            // The EXM path names a file that was never created, so the constructor fails while
            // loading it.
            var ini = new StringBuilder(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exm"));
            var ex = Assert.Throws<Cam.CamResultException>(() => new Cam(IntPtr.Zero, ini, null));
            // The message is the library's text, then ' : RC=', then the result code name.
            Assert.Equal("Error loading EXM file. : RC=camResultErrLoadExmfile", ex.Message);
        }

        [Fact]
        public void Camera_failing_call_throws_and_keeps_the_result_code()
        {
            var camera = new Cam(IntPtr.Zero, null, null);
            try {
                // The value 4 is refused. The call throws, and ResultCode keeps the failing code.
                var ex = Assert.Throws<Cam.CamResultException>(() => camera.SetResolution(4));
                Assert.Equal("Function parameter(s) was invalid : RC=camResultErrParameter", ex.Message);
                Assert.Equal(Cam.CamResult.camResultErrParameter, camera.ResultCode);
                Assert.Throws<Cam.CamResultException>(() => camera.TriggerFocus()); // not in trigger mode
                camera.AutoFocus(); // sets trigger mode first
                // After AutoFocus the last result is success again, so ResultCode follows the
                // latest call.
                Assert.Equal(Cam.CamResult.camResultSuccess, camera.ResultCode);
            } finally {
                camera.Dispose();
            }
        }

        [Fact]
        public void Camera_reports_the_library_revision()
        {
            var camera = new Cam(IntPtr.Zero, null, null);
            // A 64-character buffer for the native call to fill.
            var revision = new StringBuilder(64);
            try {
                camera.GetDllRevision(revision);
            } finally {
                camera.Dispose();
            }
            Assert.Equal("CameraAPI stand-in 1.0", revision.ToString());
        }

        [Fact]
        public void Camera_without_flash_still_stops_and_shuts_down_on_dispose()
        {
            string exm = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exm");
            // A Still section that turns the flash off, named to match the section argument below.
            File.WriteAllText(exm, "[Still]\nFlash=0\n");
            try {
                var camera = new Cam(IntPtr.Zero, new StringBuilder(exm), new StringBuilder("Still"));
                camera.StartPreview();
                // Dispose throws when the flash-off call is refused. By then it has already
                // stopped the preview, and the camera is shut down, as the asserts that follow
                // show.
                var ex = Assert.Throws<Cam.CamResultException>(() => camera.Dispose()); // flash off is refused
                Assert.Equal("Function is not supported : RC=camResultErrUnsupported", ex.Message);
                Assert.False(camera.InPreview);
                Assert.Throws<Cam.CamResultException>(() => camera.TriggerFocus());
                Assert.Equal(Cam.CamResult.camResultErrNotconnected, camera.ResultCode); // shut down
            } finally {
                File.Delete(exm);
            }
        }

        [Fact]
        public void Decoder_keeps_the_configuration_written_to_it()
        {
            var decoder = new SD();
            // The constructor does not create the native decoder, so SDCreate must come before any
            // setting.
            decoder.SDCreate();
            try {
                using (var config = new SymbologyConfigurator()) {
                    config.AddSymbologyOperator(Prop.Code128Enable, 1);
                    config.AddSymbologyOperator(Prop.I25Lengths, 14);
                    // WriteConfig takes the decoder by ref and writes the collected pairs into it.
                    // The configurator is disposed afterwards.
                    config.WriteConfig(ref decoder);
                }
                Assert.Equal(1, Read(decoder, Prop.Code128Enable));
                Assert.Equal(14, Read(decoder, Prop.I25Lengths));
            } finally {
                decoder.Dispose();
            }
            // Dispose sets the handle back to zero.
            Assert.Equal(IntPtr.Zero, decoder.Handle);
        }

        [Fact]
        public void Decoder_enable_all_sets_postal_to_eight()
        {
            var decoder = new SD();
            decoder.SDCreate();
            try {
                decoder.EnableSymbologyAll(true);
                // Enabling all symbologies sets PostalEnable to 8 but QREnable to 1. Disabling all
                // sets PostalEnable back to 0.
                Assert.Equal(8, Read(decoder, Prop.PostalEnable));
                Assert.Equal(1, Read(decoder, Prop.QREnable));
                decoder.EnableSymbologyAll(false);
                Assert.Equal(0, Read(decoder, Prop.PostalEnable));
            } finally {
                decoder.Dispose();
            }
        }

        [Fact]
        public void Configurator_refuses_a_property_twice_under_its_alias()
        {
            using (var config = new SymbologyConfigurator()) {
                config.AddSymbologyOperator(Prop.MiscUndecodableSymbols, 1);
                // MiscUndecodableSymbol and MiscUndecodableSymbols are one property, so the second
                // add throws even with a different value.
                Assert.Throws<ArgumentException>(() => config.AddSymbologyOperator(Prop.MiscUndecodableSymbol, 0));
            }
        }

        [Fact]
        public void Decoder_reports_progress_and_status_and_finds_no_symbol()
        {
            var decoder = new SD();
            int progress = 0, results = 0;
            var statuses = new System.Collections.Generic.List<int>();
            decoder.SDProgressEvent += (s, e) => progress++;
            decoder.SDStatusEvent += (s, e) => statuses.Add(e.Status);
            decoder.SDResultEvent += (s, e) => results++;
            // A blank image of 100 by 200 bytes, pinned so its address stays fixed while native
            // code reads it.
            byte[] image = new byte[100 * 200];
            GCHandle pinned = GCHandle.Alloc(image, GCHandleType.Pinned);
            decoder.SDCreate();
            try {
                decoder.SDSet((uint)SD.ImageProperty.IMAGE_POINTER, pinned.AddrOfPinnedObject());
                decoder.SDSet((uint)SD.ImageProperty.IMAGE_WIDTH, 100);
                decoder.SDSet((uint)SD.ImageProperty.IMAGE_HEIGHT, 200);
                // The 200 rows split into bands of 64, 64, 64 and 8.
                decoder.SDDecode();
            } finally {
                decoder.Dispose();
                // The pin is freed only after Dispose, once the decoder no longer holds the
                // address.
                pinned.Free();
            }
            Assert.Equal(4, progress); // bands of 64 lines
            // A blank image gives one coarse-find status and no result.
            Assert.Equal(new[] { (int)SD.CBStatus.STATUS_COARSE_FIND_COMPLETE }, statuses);
            Assert.Equal(0, results);
        }

        [Fact]
        public void Decoder_instances_keep_their_own_handle_and_events()
        {
            SD first = new SD(), second = new SD();
            int firstProgress = 0, secondProgress = 0;
            first.SDProgressEvent += (s, e) => firstProgress++;
            second.SDProgressEvent += (s, e) => secondProgress++;
            // 64 rows make exactly one band, so each decode raises one progress event.
            byte[] image = new byte[100 * 64];
            GCHandle pinned = GCHandle.Alloc(image, GCHandleType.Pinned);
            try {
                first.SDCreate();
                second.SDCreate();
                second.SDSet((uint)SD.ImageProperty.IMAGE_POINTER, pinned.AddrOfPinnedObject());
                second.SDSet((uint)SD.ImageProperty.IMAGE_WIDTH, 100);
                second.SDSet((uint)SD.ImageProperty.IMAGE_HEIGHT, 64);
                second.SDDecode();
                // Disposing the first decoder must not touch the second's handle or handlers.
                // Disposing it a second time in finally must not throw.
                first.Dispose(); // the second is still in use
                second.SDDecode();
            } finally {
                first.Dispose();
                second.Dispose();
                pinned.Free();
            }
            // The first decoder's handler never fires, because only the second decoded.
            Assert.Equal(0, firstProgress);
            Assert.Equal(2, secondProgress); // one band each decode
        }

        [Fact]
        public void Decoder_raises_no_result_when_the_result_cannot_be_read()
        {
            var decoder = new SD();
            int results = 0;
            decoder.SDResultEvent += (s, e) => results++;
            decoder.SDCreate();
            try {
                // As the library calls it; this decoder has no result, so reading its length fails.
                var call = typeof(SD).GetMethod("ResultCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                var ex = Assert.Throws<System.Reflection.TargetInvocationException>(() => call.Invoke(decoder, new object[] { decoder.Handle }));
                Assert.Equal(SD.ResultCodes.ERR_UNKNOWN_PROPERTY, ((SDDecodeException)ex.InnerException).ResultCode);
            } finally {
                decoder.Dispose();
            }
            // The failed read raised no result event.
            Assert.Equal(0, results);
        }

        [Fact]
        public void Decoder_failing_call_raises_the_library_error()
        {
            var decoder = new SD();
            decoder.SDCreate();
            try {
                var ex = Assert.Throws<SDDecodeException>(() => decoder.SDDecode()); // no image given
                Assert.Equal(SD.ResultCodes.ERR_IMAGE_PROPERTY_VALUE, ex.ResultCode);
                // The message puts the code name on both sides of ' : RC='.
                Assert.Equal("ERR_IMAGE_PROPERTY_VALUE : RC=ERR_IMAGE_PROPERTY_VALUE", ex.Message);
            } finally {
                decoder.Dispose();
            }
        }

        [Fact]
        public void Decoder_is_not_created_by_its_constructor_off_windows_ce()
        {
            var decoder = new SD();
            // Without SDCreate the handle stays zero, and decoding fails with ERR_INVALID_HANDLE.
            Assert.Equal(IntPtr.Zero, decoder.Handle);
            var ex = Assert.Throws<SDDecodeException>(() => decoder.SDDecode());
            Assert.Equal(SD.ResultCodes.ERR_INVALID_HANDLE, ex.ResultCode);
        }

        /// <summary>
        /// Reads one property into an int that starts at -1, so a value SDGet did not write shows
        /// as -1.
        /// </summary>
        static int Read(SD decoder, Prop property)
        {
            int value = -1;
            decoder.SDGet((uint)property, ref value);
            return value;
        }
    }
}
