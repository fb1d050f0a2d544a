/*
 * Counts progress and result events through its handlers, then feeds the decoder a 640x480
 * all-white 8-bit image and prints the counts once SDDecode returns. The image array is pinned so
 * its address stays fixed while the decoder holds it, and the pin is freed in the finally block on
 * both success and failure. Returns 0 on success and 1 on an SDDecodeException.
 */
using System;
using System.Runtime.InteropServices;
using MiveRix.Embedded.SwiftDecoder;

// Creates the decoder, configures symbologies, hands it an image and decodes it.
class Program {
    const int Width = 640, Height = 480;

    static int Main() {
        var decoder = new SwiftDecoderAssembly();
        int progress = 0, results = 0;
        decoder.SDProgressEvent += (s, e) => progress++;
        decoder.SDStatusEvent += (s, e) => Console.WriteLine("Status: " + (SwiftDecoderAssembly.CBStatus)e.Status);
        decoder.SDResultEvent += (s, e) => {
            results++;
            // Prints the symbology code in hex and the result bytes as ASCII.
            Console.WriteLine($"Result: symbology 0x{e.CodeType:X}, {System.Text.Encoding.ASCII.GetString(e.Result)}");
        };
        // 8-bit grey image, all white.
        byte[] image = new byte[Width * Height];
        for (int i = 0; i < image.Length; i++) image[i] = 0xFF;
        // Pinning keeps the garbage collector from moving the array while the decoder reads it
        // through the raw address set below.
        GCHandle pinned = GCHandle.Alloc(image, GCHandleType.Pinned);
        try {
            decoder.SDCreate(); // the constructor creates the decoder only on Windows CE
            Console.WriteLine("Decoder created: " + (decoder.Handle != IntPtr.Zero));
            // The configurator is disposed right after WriteConfig has passed the three settings
            // to the decoder.
            using (var config = new SymbologyConfigurator()) {
                config.AddSymbologyOperator(SymbologyConfigurator.SymbologyProperty.Code128Enable, (int)SwiftDecoderAssembly.GeneralValue.CONST_ENABLED);
                config.AddSymbologyOperator(SymbologyConfigurator.SymbologyProperty.QREnable, (int)SwiftDecoderAssembly.GeneralValue.CONST_ENABLED);
                config.AddSymbologyOperator(SymbologyConfigurator.SymbologyProperty.I25Enable, (int)SwiftDecoderAssembly.GeneralValue.CONST_DISABLED);
                config.WriteConfig(ref decoder);
            }
            int code128 = 0;
            // Reads the Code128 setting back from the decoder.
            decoder.SDGet((uint)SymbologyConfigurator.SymbologyProperty.Code128Enable, ref code128);
            Console.WriteLine("Code128Enable: " + code128);
            decoder.SDSet((uint)SwiftDecoderAssembly.ImageProperty.IMAGE_POINTER, pinned.AddrOfPinnedObject());
            decoder.SDSet((uint)SwiftDecoderAssembly.ImageProperty.IMAGE_WIDTH, Width);
            decoder.SDSet((uint)SwiftDecoderAssembly.ImageProperty.IMAGE_HEIGHT, Height);
            // One byte per pixel and no padding, so each row is Width bytes: 640.
            decoder.SDSet((uint)SwiftDecoderAssembly.ImageProperty.IMAGE_LINE_DELTA, Width);
            decoder.SDDecode();
            Console.WriteLine($"Progress events: {progress}, symbols found: {results}");
            decoder.Dispose();
            return 0;
        } catch (SDDecodeException ex) {
            Console.WriteLine("Decoder error: " + ex.Message);
            return 1;
        } finally {
            pinned.Free();
        }
    }
}
