using System;
using System.Drawing;

namespace Microsoft.Drawing
{
    /// <summary> 
    /// Static class that provides support for drawing smooth 
    /// color transitions (graduated fills) in a window. 
    /// </summary>
    public sealed class GradientFill
    {

        /// <summary>
        /// Fills a rectangle with a color transition from the start color to the end color.
        /// </summary>
        /// <param name="gr">The graphics.</param>
        /// <param name="rc">The bounds of the gradient.</param>
        /// <param name="startColor">The start color.</param>
        /// <param name="endColor">The end color.</param>
        /// <param name="fillDir">The fill direction.</param>
        /// <returns>True if the fill succeeded.</returns>
        public static bool Fill(Graphics gr, Rectangle rc,
            Color startColor, Color endColor, FillDirection fillDir)
        {
            // The top-left vertex takes the start color and the bottom-right vertex takes the end
            // color, so one GRADIENT_RECT joining vertices 0 and 1 covers the whole rectangle.
            Win32Helper.TRIVERTEX[] pTrivert = new Win32Helper.TRIVERTEX[2];
            pTrivert[0] = new Win32Helper.TRIVERTEX(rc.X, rc.Y, startColor);
            pTrivert[1] = new Win32Helper.TRIVERTEX(rc.Right, rc.Bottom, endColor);

            Win32Helper.GRADIENT_RECT[] pMesh = new Win32Helper.GRADIENT_RECT[]
                {
                    new Win32Helper.GRADIENT_RECT(0, 1)
                };

            // The native call draws through a raw device context. It is released before returning
            // so the Graphics object can be drawn on again.
            IntPtr hdc = gr.GetHdc();

            bool ret = Win32Helper.GradientFill(hdc,
                        pTrivert, (uint)pTrivert.Length,
                        pMesh, (uint)pMesh.Length,
                        (uint)fillDir);

            gr.ReleaseHdc(hdc);

            return ret;
        }

        /// <summary>
        /// Constant value that specifies the direction that a gradient will be drawn.
        /// </summary>
        public enum FillDirection : int
        {
            /// <summary>
            /// Passed unchanged as the native fill mode, so the values must stay 0 (horizontal) and
            /// 1 (vertical).
            /// </summary>
            LeftToRight = 0x00,
            TopToBottom = 0x01,
        }
    }
}
