/*
 * Declares the winspool.drv functions and the DOC_INFO_1 structure that a raw print job goes
 * through. A job opens the printer, starts a document and then a page, writes bytes, ends the page
 * and then the document, and closes the handle. Each call returns false on failure and records the
 * Win32 error, which Marshal.GetLastWin32Error can read because SetLastError is set. The ANSI
 * entry points are named explicitly, so printer and document names are passed as single-byte
 * strings.
 */
using System;
using System.Runtime.InteropServices;

namespace VelraVio
{
    /// <summary>
    /// Print spooler calls that send raw bytes to a printer.
    /// </summary>
    static class NativeMethods
    {
        /// <summary>
        /// A class rather than a struct, so passing it by value still gives the native call a
        /// pointer to the fields, which are laid out in the order they are declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class DOC_INFO_1
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
            /// <summary>
            /// Tells the spooler how to treat the written bytes; "RAW" passes them to the printer
            /// unchanged.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In] DOC_INFO_1 di);

        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// pBytes must point to unmanaged memory holding at least dwCount bytes; dwWritten reports
        /// how many were taken.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);

        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        /// <summary>
        /// Each handle that OpenPrinter returns needs this call, including when a later step of the
        /// job fails.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true)]
        public static extern bool ClosePrinter(IntPtr hPrinter);
    }
}
