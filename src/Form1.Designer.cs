namespace VelraVio
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblServerUrl = new System.Windows.Forms.Label();
            this.txtServerUrl = new System.Windows.Forms.TextBox();
            this.lblToken = new System.Windows.Forms.Label();
            this.txtToken = new System.Windows.Forms.TextBox();
            this.lblPrinterName = new System.Windows.Forms.Label();
            this.txtPrinterName = new System.Windows.Forms.TextBox();
            this.lblPrinterModel = new System.Windows.Forms.Label();
            this.txtPrinterModel = new System.Windows.Forms.TextBox();
            this.lblPrinterCols = new System.Windows.Forms.Label();
            this.numPrinterCols = new System.Windows.Forms.NumericUpDown();
            this.btnConnect = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lstOrders = new System.Windows.Forms.ListBox();
            this.timerPoll = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numPrinterCols)).BeginInit();
            this.SuspendLayout();
            // 
            // lblServerUrl
            // 
            this.lblServerUrl.Location = new System.Drawing.Point(12, 15);
            this.lblServerUrl.Size = new System.Drawing.Size(120, 20);
            this.lblServerUrl.Text = "Servidor (URL):";
            // 
            // txtServerUrl
            // 
            this.txtServerUrl.Location = new System.Drawing.Point(140, 12);
            this.txtServerUrl.Size = new System.Drawing.Size(280, 20);
            // 
            // lblToken
            // 
            this.lblToken.Location = new System.Drawing.Point(12, 45);
            this.lblToken.Size = new System.Drawing.Size(120, 20);
            this.lblToken.Text = "Token:";
            // 
            // txtToken
            // 
            this.txtToken.Location = new System.Drawing.Point(140, 42);
            this.txtToken.Size = new System.Drawing.Size(280, 20);
            // 
            // lblPrinterName
            // 
            this.lblPrinterName.Location = new System.Drawing.Point(12, 75);
            this.lblPrinterName.Size = new System.Drawing.Size(120, 20);
            this.lblPrinterName.Text = "Impressora:";
            // 
            // txtPrinterName
            // 
            this.txtPrinterName.Location = new System.Drawing.Point(140, 72);
            this.txtPrinterName.Size = new System.Drawing.Size(280, 20);
            // 
            // lblPrinterModel
            // 
            this.lblPrinterModel.Location = new System.Drawing.Point(12, 105);
            this.lblPrinterModel.Size = new System.Drawing.Size(120, 20);
            this.lblPrinterModel.Text = "Modelo:";
            // 
            // txtPrinterModel
            // 
            this.txtPrinterModel.Location = new System.Drawing.Point(140, 102);
            this.txtPrinterModel.Size = new System.Drawing.Size(60, 20);
            // 
            // lblPrinterCols
            // 
            this.lblPrinterCols.Location = new System.Drawing.Point(12, 135);
            this.lblPrinterCols.Size = new System.Drawing.Size(120, 20);
            this.lblPrinterCols.Text = "Colunas:";
            // 
            // numPrinterCols
            // 
            this.numPrinterCols.Location = new System.Drawing.Point(140, 132);
            this.numPrinterCols.Minimum = 1;
            this.numPrinterCols.Maximum = 999;
            this.numPrinterCols.Size = new System.Drawing.Size(60, 20);
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(140, 165);
            this.btnConnect.Size = new System.Drawing.Size(100, 25);
            this.btnConnect.Text = "Conectar";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 200);
            this.lblStatus.Size = new System.Drawing.Size(408, 40);
            this.lblStatus.Text = "Desconectado";
            // 
            // lstOrders
            // 
            this.lstOrders.Location = new System.Drawing.Point(12, 245);
            this.lstOrders.Size = new System.Drawing.Size(408, 160);
            // 
            // timerPoll
            // 
            this.timerPoll.Interval = 5000;
            this.timerPoll.Tick += new System.EventHandler(this.timerPoll_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(434, 417);
            this.Controls.Add(this.lblServerUrl);
            this.Controls.Add(this.txtServerUrl);
            this.Controls.Add(this.lblToken);
            this.Controls.Add(this.txtToken);
            this.Controls.Add(this.lblPrinterName);
            this.Controls.Add(this.txtPrinterName);
            this.Controls.Add(this.lblPrinterModel);
            this.Controls.Add(this.txtPrinterModel);
            this.Controls.Add(this.lblPrinterCols);
            this.Controls.Add(this.numPrinterCols);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lstOrders);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Text = "VelraVio";
            ((System.ComponentModel.ISupportInitialize)(this.numPrinterCols)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblServerUrl;
        private System.Windows.Forms.TextBox txtServerUrl;
        private System.Windows.Forms.Label lblToken;
        private System.Windows.Forms.TextBox txtToken;
        private System.Windows.Forms.Label lblPrinterName;
        private System.Windows.Forms.TextBox txtPrinterName;
        private System.Windows.Forms.Label lblPrinterModel;
        private System.Windows.Forms.TextBox txtPrinterModel;
        private System.Windows.Forms.Label lblPrinterCols;
        private System.Windows.Forms.NumericUpDown numPrinterCols;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ListBox lstOrders;
        private System.Windows.Forms.Timer timerPoll;
    }
}
