/*
 * Prints the sample order through PrintMonitor while the test spooler appends each job to a file.
 * It then strips the ESC/POS commands from that file and compares the receipt text for printer
 * models 1 and 2. Model 1 wraps long text into lines of at most 48 columns. Model 2 keeps each
 * field on one line and right-aligns the payment lines. A third test checks that spooler failures
 * surface as Win32Exception. The constructor sets 48 columns and printer RECIBO before each test.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace VelraVio.Tests
{
    /// <summary>
    /// Prints through the spooler stand-in (stubs/libwinspool.drv.so on LD_LIBRARY_PATH), which
    /// appends each job to RECIBO.prn in PRINTER_SPOOL_DIR.
    /// </summary>
    public class PrintMonitorTests
    {
        /// <summary>
        /// Each test instance gets a new folder, so RECIBO.prn holds only that test's job.
        /// </summary>
        private readonly string spool = Sample.NewFolder();

        public PrintMonitorTests()
        {
            Environment.SetEnvironmentVariable("PRINTER_SPOOL_DIR", spool);
            // Fixes the decimal separator, so prices compare as 50.00 whatever the machine's
            // culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Config._printer_cols = 48;
            Config._printer_name = "RECIBO";
        }

        /// <summary>
        /// Prints the sample order and returns the receipt's lines without the ESC/POS commands
        /// (ESC d, print and feed, ends a line).
        /// </summary>
        private string[] PrintSample(string model)
        {
            Config._printer_model = model;
            PrintMonitor.PrintOrder(Sample.Order());

            var bytes = File.ReadAllBytes(Path.Combine(spool, "RECIBO.prn"));
            // A job opens with ESC @, the printer reset, and closes with GS V 66 3, feed and cut.
            Assert.Equal(new byte[] { 0x1B, (byte)'@' }, bytes.Take(2));
            Assert.Equal(new byte[] { 0x1D, (byte)'V', 66, 3 }, bytes.Skip(bytes.Length - 4));
            // Decoding from byte 2 for length minus 6 drops those 6 framing bytes; each ESC d
            // together with its count byte becomes a newline.
            var text = Regex.Replace(Encoding.UTF8.GetString(bytes, 2, bytes.Length - 6), "\u001Bd[\\s\\S]", "\n");
            // Removes ESC !, ESC a and ESC E along with their argument byte, plus carriage returns
            // and form feeds, leaving plain text.
            text = Regex.Replace(text, "\u001B[!aE][\\s\\S]|[\r\f]", "");
            return text.Split('\n');
        }

        [Fact]
        public void GenericLayoutWrapsLongTextToTheColumns()
        {
            var lines = PrintSample("1");

            // Padding counts too, so each untrimmed line must fit the 48 columns.
            Assert.All(lines, line => Assert.True(line.Length <= 48, line));
            var trimmed = lines.Select(line => line.TrimEnd()).ToArray();
            Assert.Equal("PIZZARIA BELLA MASSA", trimmed[0]);
            Assert.Contains("End: Rua das Laranjeiras Floridas do Jardim", trimmed);
            Assert.Contains("Paulista, 1234", trimmed);
            // The quantity and name take 19 characters and the price is padded by 29, making
            // exactly 48.
            Assert.Contains("2   PIZZA CALABRESA" + "50.00".PadLeft(29), trimmed);
            Assert.Contains("    Obs: SEM CEBOLA E COM BASTANTE OREGANO", trimmed);
            // The wrapped remainder of the note keeps the four-space option indent.
            Assert.Contains("    POR CIMA", trimmed);
            // 4 spaces plus "2 BORDA CATUPIRY" make 20 characters, and 28 more right-align the
            // price at column 48.
            Assert.Contains("    2 BORDA CATUPIRY" + "3.00".PadLeft(28), trimmed);
            Assert.Contains("Sub-Total: R$ 61.00".PadLeft(48), trimmed);
            Assert.Contains("Forma de pagamento:", trimmed);
            Assert.Contains("No valor de R$ 34.00", trimmed);
        }

        [Fact]
        public void DarumaLayoutKeepsFieldsOnOneLineAndPricesBesideNames()
        {
            var lines = PrintSample("2").Select(line => line.TrimEnd()).ToArray();

            // At 58 characters this line is wider than 48 columns; model 1 splits it after Jardim,
            // at 43 characters.
            Assert.Contains("End: Rua das Laranjeiras Floridas do Jardim Paulista, 1234", lines);
            Assert.Contains("2   PIZZA CALABRESA" + "50.00".PadLeft(29), lines);
            Assert.Contains("    Obs: SEM CEBOLA E COM BASTANTE OREGANO POR CIMA", lines);
            Assert.Contains("    2 BORDA CATUPIRY" + "3.00".PadLeft(28), lines);
            Assert.Contains("Forma de pagamento:".PadLeft(48), lines);
            Assert.Contains("No valor de R$ 34.00".PadLeft(48), lines);
        }

        [Fact]
        public void PrinterThatCannotBeOpenedOrStartTheDocumentThrowsTheSpoolerError()
        {
            // An empty name makes the printer fail to open; the exception carries the spooler's
            // error code, 1801 for this case.
            Config._printer_name = "";

            var error = Assert.Throws<Win32Exception>(() => PrintMonitor.PrintOrder(Sample.Order()));
            Assert.Equal(1801, error.NativeErrorCode);

            Config._printer_name = "RECIBO";
            // Pointing the spool at a folder that does not exist covers the second failure,
            // starting the document.
            Environment.SetEnvironmentVariable("PRINTER_SPOOL_DIR", Path.Combine(spool, "missing"));
            Assert.Throws<Win32Exception>(() => PrintMonitor.PrintOrder(Sample.Order()));
        }
    }
}
