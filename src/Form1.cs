/*
 * Collects server, token and printer settings, saves them through Config's static fields and
 * connects with them. After a 200 reply, the designer's timer polls the print queue every 5
 * seconds, prints each entry through PrintMonitor and lists its order number. The constructor
 * loads the settings once, and each click on Conectar writes them back before connecting. Every
 * failure is shown in the status label instead of being raised.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace VelraVio
{
    public partial class Form1 : Form
    {
        private Config config;

        public Form1()
        {
            InitializeComponent();

            // LoadConfig fills Config's static fields; the text boxes below copy them, so this
            // call must come first.
            config = new Config();
            config.LoadConfig();
            txtServerUrl.Text = Config._server_url;
            txtToken.Text = Config._api_token;
            txtPrinterName.Text = Config._printer_name;
            txtPrinterModel.Text = Config._printer_model;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside the 1 to 999
            // range set in the designer, so a stored column count outside that range stops the
            // form from being built.
            numPrinterCols.Value = Config._printer_cols;
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // Stopping first means polling stays off unless this connect answers 200, so a failed
            // reconnect does not keep reading the queue.
            timerPoll.Stop();
            Config._server_url = txtServerUrl.Text;
            Config._api_token = txtToken.Text;
            Config._printer_name = txtPrinterName.Text;
            Config._printer_model = txtPrinterModel.Text;
            Config._printer_cols = (int)numPrinterCols.Value;
            // Saved before the connect attempt, so the typed settings persist even when the server
            // is unreachable.
            config.SaveConfig();

            try
            {
                var result = ServerRequest.Connect(Config._server_url, Config._api_token, Config._printer_name);
                // Any other status only shows its code; an unreachable server throws instead and
                // lands in the catch below.
                if (result.statusCode == 200)
                {
                    lblStatus.Text = "Conectado";
                    timerPoll.Start();
                }
                else
                {
                    lblStatus.Text = "Falha ao conectar: " + result.statusCode;
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }

        private void timerPoll_Tick(object sender, EventArgs e)
        {
            try
            {
                var result = ServerRequest.GetPrintQueue();
                if (result.statusCode != 200)
                {
                    lblStatus.Text = "Falha ao ler a fila: " + result.statusCode;
                    return;
                }
                lblStatus.Text = "Conectado";

                // Each entry is handled in its own try, so one entry that fails to parse or print
                // shows its error and the loop goes on to the next.
                foreach (var entry in (JArray)result.jsonObject["data"])
                {
                    try
                    {
                        var order = new Order(entry);
                        PrintMonitor.PrintOrder(order);
                        // Added only after PrintOrder returns, so the list holds only orders that
                        // reached the printer call without an exception.
                        lstOrders.Items.Add("Pedido " + order.OrderNumber);
                    }
                    catch (Exception ex)
                    {
                        // A later failing entry overwrites this message, and it stays until the
                        // next tick sets Conectado again.
                        lblStatus.Text = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }
    }
}
