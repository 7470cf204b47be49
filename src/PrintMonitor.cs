/*
 * Turns an Order into a receipt of printer command bytes and sends it to a Windows printer as a
 * raw print job. PrintOrder builds the whole document in memory with GetDocument, which picks one
 * of two layouts by Config._printer_model. Print then hands the bytes to the spooler through the
 * winspool calls in NativeMethods. Both layouts write through PosExt and share the column widths
 * held in the static fields, so item rows are laid out to add up to Config._printer_cols
 * characters. Money strings from the order are parsed with the invariant culture and printed with
 * two decimals.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace VelraVio
{
    class PrintMonitor
    {
        /// <summary>
        /// Column widths of the item table are pad1 for quantity, pad2 for name and pad3 for value.
        /// pad2 takes what is left, so with 48 columns it is 36 and a row is 4 + 36 + 8 = 48. These
        /// static initializers run once, when the class is first used, so Config._printer_cols must
        /// be set before then, and later changes to it are not seen.
        /// </summary>
        static int pad1 = 4;
        static int pad3 = 8;
        static int pad2 = Config._printer_cols - pad1 - pad3;
        static int col = Config._printer_cols;
        /// <summary>
        /// Prefix for a printer shared on this machine: two backslashes, the machine name and one
        /// backslash. Print appends Config._printer_name to it.
        /// </summary>
        static string print_host = "\\\\" + Environment.MachineName+"\\";

        /// <summary>
        /// GetDocument runs first, so an unparsable number in the order throws before the printer
        /// is touched. Failures to open or start the job come out of Print as a Win32Exception.
        /// </summary>
        public static void PrintOrder(Order order)
        {
            Print(GetDocument(order));
        }
        
        /// <summary>
        /// Calls the spooler in nested order: OpenPrinter, StartDocPrinter, StartPagePrinter,
        /// WritePrinter, EndPagePrinter, EndDocPrinter, ClosePrinter. Each finally block closes
        /// only what was opened before it, so a failed StartPagePrinter still ends the document and
        /// closes the handle.
        /// </summary>
        private static void Print(byte[] document)
        {
            string printer_path = print_host + Config._printer_name;
            IntPtr phPrinter;
            NativeMethods.DOC_INFO_1 di = new NativeMethods.DOC_INFO_1();
            // With the RAW data type the spooler passes the bytes to the printer unchanged, so the
            // command bytes from GetDocument arrive as written.
            di.pDataType = "RAW";
            di.pDocName = "Receipt";

            if (NativeMethods.OpenPrinter(printer_path.Normalize(), out phPrinter, IntPtr.Zero))
            {
                try
                {
                    if (NativeMethods.StartDocPrinter(phPrinter, 1, di))
                    {
                        int bytesIgnored;
                        // WritePrinter takes an unmanaged buffer, so the document is copied into one
                        // and freed after the page ends, or after the printer refuses the page.
                        IntPtr pUnmanagedBytes = Marshal.AllocCoTaskMem(document.Length);
                        try
                        {
                            Marshal.Copy(document, 0, pUnmanagedBytes, document.Length);
                            if (NativeMethods.StartPagePrinter(phPrinter))
                            {
                                NativeMethods.WritePrinter(phPrinter, pUnmanagedBytes, document.Length, out bytesIgnored);
                                NativeMethods.EndPagePrinter(phPrinter);
                            }
                            else
                            {
                                throw new Win32Exception();
                            }
                        }
                        finally
                        {
                            Marshal.FreeCoTaskMem(pUnmanagedBytes);
                            NativeMethods.EndDocPrinter(phPrinter);
                        }
                    }
                    else
                    {
                        throw new Win32Exception();
                    }
                }
                finally
                {
                    // The handle is closed whether the receipt printed or not.
                    NativeMethods.ClosePrinter(phPrinter);
                }
            }
            else
            {
                throw new Win32Exception();
            }
        }
        
        /// <summary>
        /// Builds the complete job: PosExt.ESC and '@' ahead of the body, the body from one layout,
        /// then four closing bytes. The writer is flushed before ToArray so no buffered bytes are
        /// left out.
        /// </summary>
        private static byte[] GetDocument(Order order)
        {
            using (var mem = new MemoryStream())
            using (var bw = new BinaryWriter(mem))
            {
                bw.Write(PosExt.ESC);
                bw.Write('@');

                // A model value of "2" selects PrintReceiptDaruma, which prints customer fields
                // unwrapped and puts prices through AddProductTextWithPrice. Any other value,
                // including an empty one, selects PrintReceipt.
                if (Config._printer_model=="2")
                {
                    PrintReceiptDaruma(bw, order);
                }
                else
                {
                    PrintReceipt(bw, order);
                }

                bw.Write((char)0x1D);
                bw.Write((char)'V');
                bw.Write((byte)66);
                bw.Write((byte)3);

                bw.Flush();

                return mem.ToArray();
            }
        }
        
        /// <summary>
        /// Wraps text like AddLongText, but the caller gives the widths. size1 is the first line's
        /// width, and size2, reduced by the indent length, is used for the rest. Every line is
        /// padded to a fixed 30 characters whatever the printer width. Blank text writes nothing,
        /// not even the prefix.
        /// </summary>
        private static void AddLongText_OLD(BinaryWriter bw, string prefix, string text, int size1,
            int size2, string prefix_space="")
        {
            if (text.Trim().Length == 0)
            {
                return;
            }

            if (text.Trim().Length <= size1)
            {
                PosExt.NormalFont(bw,$"{prefix}{text}".PadRight(30));
            }
            else
            {
                var split = Functions.PrepareTextWithDiferentSizes(text, size1, size2-prefix_space.Length);

                PosExt.NormalFont(bw,prefix+"\r\f", false);
                var i = 0;

                foreach (var line in split)
                {
                    if (i == 0)
                    {
                        PosExt.NormalFont(bw,line.PadRight(30));
                    }
                    else
                    {
                        PosExt.NormalFont(bw,$"{prefix_space}{line}".PadRight(30));
                    }

                    i++;
                }
            }
        }
        
        /// <summary>
        /// Writes prefix and text wrapped to the printer width. Blank text writes nothing, not even
        /// the prefix, so an empty note or field leaves no line. A non-empty indent counts 2 more
        /// than its length. With col 48, prefix "    Obs: " and indent "    ": aux 6, size1 = 48 -
        /// 6 - 9 = 33, size2 = 33 + 9 - 6 = 36. With no indent, size1 is col minus the prefix
        /// length and size2 is col.
        /// </summary>
        private static void AddLongText(BinaryWriter bw, string prefix, string text, string prefix_space="", bool font_bold=false)
        {
            var prefix_space_aux = prefix_space.Length;
            
            if (prefix_space_aux > 0)
            {
                prefix_space_aux = prefix_space_aux + 2;
            }
            
            int size1 = col - prefix_space_aux - prefix.Length;
            var size2 = size1 + prefix.Length-prefix_space_aux;
            
            if (text.Trim().Length == 0)
            {
                return;
            }

            // Text that fits goes on one line after its prefix. Only the trimmed length is tested,
            // and the text is printed as given; PadRight pads but never cuts.
            if (text.Trim().Length <= size1)
            {
                PosExt.NormalFont(bw, $"{prefix}{text}".PadRight(size1), true, font_bold);
            }
            else
            {
                // For longer text, the prefix is written alone, followed by "\r\f", with the third
                // argument false. Then come the lines returned by
                // Functions.PrepareTextWithDiferentSizes. The first is padded to size1, and each
                // later one is indented with prefix_space and padded to size2.
                var split = Functions.PrepareTextWithDiferentSizes(text, size1, size2);

                PosExt.NormalFont(bw, prefix+"\r\f", false, font_bold);
                var i = 0;

                foreach (var line in split)
                {
                    if (i == 0)
                    {
                        PosExt.NormalFont(bw, line.PadRight(size1),true, font_bold);
                    }
                    else
                    {
                        PosExt.NormalFont(bw, $"{prefix_space}{line}".PadRight(size2),true, font_bold);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Prints text with the price on the same first line. Continuation lines get the
        /// prefix_space indent and no price. product_price arrives already formatted and is only
        /// padded here, to pad3, or pad3 + 4 when complement.
        /// With col 48, an 8-character price and a 4-space indent: size1 = 48 - 8 - 6 + 2 = 36.
        /// </summary>
        private static void AddProductTextWithPrice(BinaryWriter bw, string prefix_space, string text, string product_price="", bool font_bold=false, bool complement=false)
        {
            var prefix_space_aux = prefix_space.Length;
            
            if (prefix_space_aux > 0)
            {
                prefix_space_aux = prefix_space_aux + 2;
            }
            
            var size1 = col -product_price.Length - prefix_space_aux + 2;
            var size2 = size1;
            
            if (text.Trim().Length == 0)
            {
                return;
            }

            // If the caller has already written a 4-character quantity, a product row at 48
            // columns is 4 + 36 + 8 = 48 wide.
            if (text.Trim().Length <= size1)
            {
                PosExt.NormalFont(bw,text.PadRight(size1),false, font_bold);
                
                if (product_price.Length>0)
                {
                    // Complement rows carry their quantity inside text rather than in a separate
                    // pad1 column. Their price is padded 4 wider to keep the same right edge: 36 +
                    // 12 = 48.
                    if(!complement)
                        PosExt.NormalFont(bw,product_price.PadLeft(pad3),true, font_bold);
                    else
                        PosExt.NormalFont(bw,product_price.PadLeft(pad3+4),true, font_bold);
                }
            }
            else
            {
                // size2 equals size1, so every wrapped line has the same width. Only the first
                // line carries the price; later lines are indented with prefix_space.
                var split = Functions.PrepareTextWithDiferentSizes(text, size1, size2);

                var i = 0;

                foreach (var line in split)
                {
                    if (i == 0)
                    {
                        PosExt.NormalFont(bw, line.PadRight(size1),false, font_bold);
                        
                        if (product_price.Length>0)
                        {
                            if(!complement)
                                PosExt.NormalFont(bw,product_price.PadLeft(pad3), true, font_bold);
                            else
                                PosExt.NormalFont(bw,product_price.PadLeft(pad3+4), true, font_bold);
                        }
                    }
                    else
                    {
                        PosExt.NormalFont(bw, $"{prefix_space}{line}".PadRight(size1), true, font_bold);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// A row of size dashes. Callers pass pad1 + pad2 + pad3, which equals col, or the width of
        /// a line the row is meant to span.
        /// </summary>
        private static void AddSeparator(BinaryWriter bw, int size)
        {
            PosExt.NormalFont(bw,"".PadRight(size,'-'));
        }
        
        /// <summary>
        /// Generic layout: header, customer and address, item table, totals, payment methods and
        /// footer. Name and address fields go through AddLongText so they wrap; other header lines
        /// are padded to a fixed 30. Fields tested with .Length, such as CustomerDoc and the
        /// phones, must be non-null, and an empty one drops its line.
        /// </summary>
        private static void PrintReceipt(BinaryWriter bw, Order order)
        {
            PosExt.CenterAlign(bw);
            PosExt.High(bw, order.CompanyName + "\r");
            PosExt.LeftAlign(bw);
            PosExt.FeedLines(bw, 1);
            PosExt.NormalFont(bw, $"Pedido: {order.OrderNumber}".PadRight(30));
            PosExt.NormalFont(bw, $"Data: {order.Date}".PadRight(30));
            AddLongText(bw,"Cliente: ", order.CustomerName);

            if (order.CustomerDoc.Length>0)
            {
                PosExt.NormalFont(bw,$"CPF: {order.CustomerDoc}".PadRight(30));
            }
            
            if (order.CustomerPhone1.Length>0)
            {
                PosExt.NormalFont(bw,$"Tel: {order.CustomerPhone1}".PadRight(30));
            }
            
            if (order.CustomerPhone2.Length>0)
            {
                PosExt.NormalFont(bw,$"Tel: {order.CustomerPhone2}".PadRight(30));
            }
            
            if (order.IFoodCentralPhone.Length>0)
            {
                PosExt.NormalFont(bw,$"IFood: {order.IFoodCentralPhone}".PadRight(30));
            }
            PosExt.FeedLines(bw, 1);
            AddLongText(bw,"End: ", order.Address);

            if (order.Complement.Length > 0)
            {
                AddLongText(bw,"Compl: ", order.Complement);
            }
            AddLongText(bw,"Bairro: ", order.Neighborhood);

            if (order.Reference.Length > 0)
            {
                AddLongText(bw,"Ref: ", order.Reference);
            }
            
            var CityState = order.City+"-"+order.State;
            AddLongText(bw,"Cidade: ", CityState);
            
            PosExt.NormalFont(bw, $"CEP: {order.Zipcode}".PadRight(30));
            PosExt.FeedLines(bw, 1);

            // "Qtd " is exactly pad1 wide, and the header is padded like the product rows below,
            // so the three headings sit over their columns. The third argument is false on every
            // write of the row except the last.
            PosExt.NormalFont(bw, "Qtd ", false, false);
            PosExt.NormalFont(bw, "Item".PadRight(pad2), false, false);
            PosExt.NormalFont(bw, "Valor".PadLeft(pad3));

            PosExt.CenterAlign(bw);
            AddSeparator(bw, pad1 + pad2 + pad3);
            PosExt.LeftAlign(bw);
            
            foreach (var p in order.Products)
            {
                PosExt.NormalFont(bw,$"{p.Amount}".PadRight(pad1), false, true);
                
                // PadLeft(3) changes only names shorter than 3 characters. The name is then padded
                // to pad2 and never cut.
                PosExt.NormalFont(bw,$"{p.Name}".PadLeft(3).PadRight(pad2),false, true);

                // The line value is quantity times unit price. Amount must be an integer string
                // and Price a '.'-decimal string. Amount "2" and Price "12.50" give 25.00, printed
                // with two decimals in the current culture's number format.
                var amount = Convert.ToInt32(p.Amount);
                var price = decimal.Parse(p.Price, CultureInfo.InvariantCulture);
                var price_format = amount * price;
                
                PosExt.NormalFont(bw,string.Format("{0:N2}",price_format).PadLeft(pad3), true, true);

                // Obs is indented and wraps under its prefix. An empty note prints nothing.
                AddLongText(bw,"    Obs: ", p.Obs, "    ");

                foreach (var o in p.Options)
                {
                    // Option rows are indented 4, and their quantity is the option amount times
                    // the product amount. Two products with option amount 1 print 2, priced at 2 ×
                    // option price. The quantity column is pad1 + 2 wide and the name pad2 - 2, so
                    // the row still totals col.
                    PosExt.NormalFont(bw,$"    {Convert.ToInt32(p.Amount)*Convert.ToInt32(o.Amount)}".PadRight(pad1+2),false);
                    PosExt.NormalFont(bw,$"{o.Name}".PadRight(pad2-2),false);

                    var amountO = Convert.ToInt32(p.Amount)*Convert.ToInt32(o.Amount);
                    var priceO = decimal.Parse(o.Price, CultureInfo.InvariantCulture);
                    var price_formatO = amountO * priceO;
                
                    PosExt.NormalFont(bw,string.Format("{0:N2}",price_formatO).PadLeft(pad3));
                }
                
                PosExt.FeedLines(bw, 1);
            }

            // The totals block is right aligned and also padded to col. Each amount string is
            // parsed with the invariant culture and printed with two decimals.
            PosExt.RightAlign(bw);
            PosExt.FeedLines(bw, 1);
            PosExt.NormalFont(bw,string.Format("Sub-Total: R$ {0:N2}",decimal.Parse(order.SubTotal, CultureInfo.InvariantCulture)).PadLeft(col));
            var strDeliveryTax = string.Format("Taxa de entrega: R$ {0:N2}",decimal.Parse(order.DeliveryTax, CultureInfo.InvariantCulture));
            PosExt.NormalFont(bw, strDeliveryTax.PadLeft(col));
            PosExt.NormalFont(bw,string.Format("Desconto: -R$ {0:N2}",decimal.Parse(order.Discount, CultureInfo.InvariantCulture)).PadLeft(col));
            // This separator is as wide as the delivery fee line, so it spans the amounts above
            // the total.
            AddSeparator(bw, strDeliveryTax.Length);
            PosExt.High(bw,string.Format("Total: R$ {0:N2}",decimal.Parse(order.Total, CultureInfo.InvariantCulture)).PadLeft(col));
            PosExt.FeedLines(bw, 1);
            PosExt.LeftAlign(bw);
            PosExt.NormalFont(bw, "Forma de pagamento:".PadRight(col));
            
            // Each payment method gets one line with the amount paid. When Change is above 0, it
            // is the amount handed over, and the next line shows Change minus Paid. Paid 42.00 and
            // Change 50.00 print 50.00 and then 8.00.
            foreach (var g in order.Gateways)
            {
                PosExt.NormalFont(bw,$"{g.Name} R$ {decimal.Parse(g.Paid, CultureInfo.InvariantCulture):N2}".PadRight(col));
                if (decimal.Parse(g.Change, CultureInfo.InvariantCulture) > 0)
                {
                    var change = decimal.Parse(g.Change, CultureInfo.InvariantCulture) -
                                 decimal.Parse(g.Paid, CultureInfo.InvariantCulture);
                    PosExt.NormalFont(bw,
                        $"Troco para R$ {decimal.Parse(g.Change, CultureInfo.InvariantCulture):N2}".PadRight(col));
                    PosExt.NormalFont(bw, $"No valor de R$ {change:N2}".PadRight(col));
                }
            }
            
            PosExt.FeedLines(bw, 1);
            PosExt.CenterAlign(bw);
            PosExt.NormalFont(bw, "---  www.misaro.example ---");

            if (col <= 32)
            {
                PosExt.FeedLines(bw, 2);
            }
            
            bw.Write('\n');
            
        }
        
        /// <summary>
        /// Layout for printer model "2". It has the same sections as PrintReceipt, but customer and
        /// address fields print whole instead of wrapped. Product and option rows go through
        /// AddProductTextWithPrice, so a wrapped name keeps its price on the first line. Alignment
        /// stays left after the item table, so totals and payment lines reach the right edge only
        /// through PadLeft(col).
        /// </summary>
        private static void PrintReceiptDaruma(BinaryWriter bw, Order order)
        {
            PosExt.CenterAlign(bw);
            PosExt.High(bw, order.CompanyName);
            PosExt.LeftAlign(bw);
            PosExt.FeedLines(bw, 1);
            PosExt.NormalFont(bw, $"Pedido: {order.OrderNumber}".PadRight(30));
            PosExt.NormalFont(bw, $"Data: {order.Date}".PadRight(30));
            PosExt.NormalFont(bw,$"Cliente: {order.CustomerName}");
         
            if (order.CustomerDoc.Length>0)
            {
                PosExt.NormalFont(bw,$"CPF: {order.CustomerDoc}".PadRight(30));
            }
            
            if (order.CustomerPhone1.Length>0)
            {
                PosExt.NormalFont(bw,$"Tel: {order.CustomerPhone1}".PadRight(30));
            }
            
            if (order.CustomerPhone2.Length>0)
            {
                PosExt.NormalFont(bw,$"Tel: {order.CustomerPhone2}".PadRight(30));
            }
            
            if (order.IFoodCentralPhone.Length>0)
            {
                PosExt.NormalFont(bw,$"IFood: {order.IFoodCentralPhone}".PadRight(30));
            }
            
            PosExt.FeedLines(bw, 1);
            
            PosExt.NormalFont(bw,$"End: {order.Address}");

            if (order.Complement.Length > 0)
            {
                PosExt.NormalFont(bw,$"Compl: {order.Complement}");
            }
            
            PosExt.NormalFont(bw,$"Bairro: {order.Neighborhood}");

            if (order.Reference.Length > 0)
            {
                PosExt.NormalFont(bw,$"Ref: {order.Reference}");
            }
            
            var cityState = order.City+"-"+order.State;
            PosExt.NormalFont(bw,$"Cidade: {cityState}");
            
            PosExt.NormalFont(bw, $"CEP: {order.Zipcode}".PadRight(30));
            PosExt.FeedLines(bw, 1);

            PosExt.NormalFont(bw, "Qtd ", false, false);
            PosExt.NormalFont(bw, "Item".PadRight(pad2), false, false);
            PosExt.NormalFont(bw, "Valor".PadLeft(pad3));

            PosExt.CenterAlign(bw);
            AddSeparator(bw, pad1 + pad2 + pad3);
            PosExt.LeftAlign(bw);
            
            foreach (var p in order.Products)
            {
                // The quantity is written with the third argument false, as in the header row, so
                // AddProductTextWithPrice carries on with the name and price.
                PosExt.NormalFont(bw,$"{p.Amount}".PadRight(pad1), false, true);
                
                var amount = Convert.ToInt32(p.Amount);
                var price = decimal.Parse(p.Price, CultureInfo.InvariantCulture);
                var price_format = amount * price;
                
                // The price is already padded to pad3 here, so its length is 8 unless the
                // formatted value is longer. That length sets size1 inside
                // AddProductTextWithPrice.
                AddProductTextWithPrice(bw, "    ",p.Name,string.Format("{0:N2}",price_format).PadLeft(pad3),
                    true);

                // Unlike PrintReceipt, the note prints on one unwrapped line, and only when it is
                // not blank.
                if (p.Obs.Trim().Length > 0)
                {
                    PosExt.NormalFont(bw,$"    Obs: {p.Obs}");
                }
                
                foreach (var o in p.Options)
                {
                    var amountO = Convert.ToInt32(p.Amount)*Convert.ToInt32(o.Amount);
                    var priceO = decimal.Parse(o.Price, CultureInfo.InvariantCulture);
                    var price_formatO = amountO * priceO;
                    
                    // An option row puts its quantity and name into one text that starts with 4
                    // spaces, and it sets complement. Its price is therefore padded to 12 and ends
                    // in the same column as the product prices.
                    AddProductTextWithPrice(bw, "    ", $"    {Convert.ToInt32(p.Amount)*Convert.ToInt32(o.Amount)} {o.Name}",
                                                               string.Format("{0:N2}",price_formatO).PadLeft(pad3), false, true);
                }
                
                PosExt.FeedLines(bw, 1);
            }

            PosExt.FeedLines(bw, 1);
            PosExt.NormalFont(bw,string.Format("Sub-Total: R$ {0:N2}",decimal.Parse(order.SubTotal, CultureInfo.InvariantCulture)).PadLeft(col));
            var strDeliveryTax = string.Format("Taxa de entrega: R$ {0:N2}",decimal.Parse(order.DeliveryTax, CultureInfo.InvariantCulture));
            PosExt.NormalFont(bw, strDeliveryTax.PadLeft(col));
            PosExt.NormalFont(bw,string.Format("Desconto: -R$ {0:N2}",decimal.Parse(order.Discount, CultureInfo.InvariantCulture)).PadLeft(col));
            // Here the separator spans the full col, not the width of the delivery fee line.
            AddSeparator(bw, pad1 + pad2 + pad3);
            PosExt.High(bw,string.Format("Total: R$ {0:N2}",decimal.Parse(order.Total, CultureInfo.InvariantCulture)).PadLeft(col));
            PosExt.FeedLines(bw, 1);
            PosExt.LeftAlign(bw);
            PosExt.NormalFont(bw, "Forma de pagamento:".PadLeft(col));
            
            foreach (var g in order.Gateways)
            {
                PosExt.NormalFont(bw,$"{g.Name} R$ {decimal.Parse(g.Paid, CultureInfo.InvariantCulture):N2}".PadLeft(col));
                if (decimal.Parse(g.Change, CultureInfo.InvariantCulture) > 0)
                {
                    var change = decimal.Parse(g.Change, CultureInfo.InvariantCulture) -
                                 decimal.Parse(g.Paid, CultureInfo.InvariantCulture);
                    PosExt.NormalFont(bw,
                        $"Troco para R$ {decimal.Parse(g.Change, CultureInfo.InvariantCulture):N2}".PadLeft(col));
                    PosExt.NormalFont(bw, $"No valor de R$ {change:N2}".PadLeft(col));
                }
            }
            
            PosExt.FeedLines(bw, 1);
            PosExt.CenterAlign(bw);
            PosExt.NormalFont(bw, "---  www.misaro.example ---");
            // This layout always ends with two fed lines and two newlines, whatever the printer
            // width.
            PosExt.FeedLines(bw, 2);
            bw.Write('\n');
            bw.Write('\n');
        }
    }
}
