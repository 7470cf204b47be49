/*
 * Each helper appends one command, or text wrapped in commands, at the writer's position, so the
 * order of the calls is the order in which the printer receives them. Alignment stays in force
 * until it is changed. The font helpers return the print mode to normal: NormalFont does so before
 * its text and High does so after it.
 */
using System.IO;

namespace VelraVio
{
    /// <summary>
    /// ESC/POS commands written to a receipt's BinaryWriter. Text goes out as characters through
    /// the writer's encoding, with no length prefix.
    /// </summary>
    static class PosExt
    {
        public const char ESC = (char)0x1B;

        public static void LeftAlign(BinaryWriter bw)
        {
            // ESC a n selects justification: 0 for left, 1 for centre, 2 for right.
            bw.Write(new[] { ESC, 'a', (char)0 });
        }

        public static void CenterAlign(BinaryWriter bw)
        {
            bw.Write(new[] { ESC, 'a', (char)1 });
        }

        public static void RightAlign(BinaryWriter bw)
        {
            bw.Write(new[] { ESC, 'a', (char)2 });
        }

        public static void NormalFont(BinaryWriter bw, string text, bool newLine = true, bool bold = false)
        {
            // ESC ! 0 clears any size or emphasis mode, so text starts in the plain font even
            // after a High call.
            bw.Write(new[] { ESC, '!', (char)0 });
            if (bold)
            {
                bw.Write(new[] { ESC, 'E', (char)1 });
            }
            bw.Write(text.ToCharArray());
            if (bold)
            {
                bw.Write(new[] { ESC, 'E', (char)0 });
            }
            if (newLine)
            {
                bw.Write('\n');
            }
        }

        public static void High(BinaryWriter bw, string text)
        {
            // In ESC ! the value 0x10 selects double height; no newline follows, so the caller
            // ends the line.
            bw.Write(new[] { ESC, '!', (char)0x10 });
            bw.Write(text.ToCharArray());
            bw.Write(new[] { ESC, '!', (char)0 });
        }

        public static void FeedLines(BinaryWriter bw, int n)
        {
            bw.Write(new[] { ESC, 'd' });
            // Written as a raw byte, not through the encoding, so only 0 to 255 lines fit; for
            // example, 256 wraps to 0.
            bw.Write((byte)n);
        }
    }
}
