/*
 * Binds the native AlphaBlend function exported by coredll.dll, and declares byte enums named
 * after the four byte fields of the struct passed to it by value.
 */
using System.Runtime.InteropServices;

namespace AlphaBlend {
    public class PlatformAPIs {
        [DllImport("coredll.dll")]
        public static extern int AlphaBlend(System.IntPtr hdcDest,
                        int xDest, int yDest, int cxDest, int cyDest,
                        System.IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc,
                        int cySrc, BlendFunction blendFunction);

    }

    public enum AlphaFormat : byte {
        AC_SRC_ALPHA = 0x01
    }

    public enum SourceConstantAlpha : byte {
        Transparent = 0x00,
        Opaque = 0xff
    }

    public enum BlendOperation : byte {
        AC_SRC_OVER = 0x00
    }

    public enum BlendFlags : byte {
        Zero = 0x00
    }

    /// <summary>
    /// The struct uses default sequential layout, so these four bytes are marshalled in declaration
    /// order. Reordering them changes what the native call receives.
    /// </summary>
    public struct BlendFunction {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }
}
