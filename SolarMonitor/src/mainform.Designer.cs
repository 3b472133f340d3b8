namespace PowerPlant
{
    partial class mainform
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
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabReal = new System.Windows.Forms.TabPage();
            this.tabHistory = new System.Windows.Forms.TabPage();
            this.tabAlert = new System.Windows.Forms.TabPage();
            this.tabParas = new System.Windows.Forms.TabPage();
            this.tabSetting = new System.Windows.Forms.TabPage();
            this.tabLog = new System.Windows.Forms.TabPage();
            this.lblTotal = new System.Windows.Forms.Label();
            this.dgvReal = new System.Windows.Forms.DataGridView();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.dgvHistory = new System.Windows.Forms.DataGridView();
            this.btnAlertRefresh = new System.Windows.Forms.Button();
            this.btnAlertDelete = new System.Windows.Forms.Button();
            this.dgvAlert = new System.Windows.Forms.DataGridView();
            this.nudAddress = new System.Windows.Forms.NumericUpDown();
            this.chkQuery = new System.Windows.Forms.CheckBox();
            this.btnDownload = new System.Windows.Forms.Button();
            this.pgParas = new System.Windows.Forms.PropertyGrid();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.pgConfig = new System.Windows.Forms.PropertyGrid();
            this.btnLookLog = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.tabControl1.SuspendLayout();
            this.tabReal.SuspendLayout();
            this.tabHistory.SuspendLayout();
            this.tabAlert.SuspendLayout();
            this.tabParas.SuspendLayout();
            this.tabSetting.SuspendLayout();
            this.tabLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabReal);
            this.tabControl1.Controls.Add(this.tabHistory);
            this.tabControl1.Controls.Add(this.tabAlert);
            this.tabControl1.Controls.Add(this.tabParas);
            this.tabControl1.Controls.Add(this.tabSetting);
            this.tabControl1.Controls.Add(this.tabLog);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabReal
            // 
            this.tabReal.Controls.Add(this.dgvReal);
            this.tabReal.Controls.Add(this.lblTotal);
            this.tabReal.Name = "tabReal";
            this.tabReal.Text = "实时监控";
            // 
            // lblTotal
            // 
            this.lblTotal.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(792, 130);
            // 
            // dgvReal
            // 
            this.dgvReal.AllowUserToAddRows = false;
            this.dgvReal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvReal.Name = "dgvReal";
            this.dgvReal.ReadOnly = true;
            // 
            // tabHistory
            // 
            this.tabHistory.Controls.Add(this.dgvHistory);
            this.tabHistory.Controls.Add(this.btnPrev);
            this.tabHistory.Controls.Add(this.btnNext);
            this.tabHistory.Name = "tabHistory";
            this.tabHistory.Text = "历史数据";
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(6, 6);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(75, 23);
            this.btnPrev.Text = "上一页";
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(87, 6);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.Text = "下一页";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // dgvHistory
            // 
            this.dgvHistory.AllowUserToAddRows = false;
            this.dgvHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvHistory.Location = new System.Drawing.Point(6, 35);
            this.dgvHistory.Name = "dgvHistory";
            this.dgvHistory.ReadOnly = true;
            this.dgvHistory.Size = new System.Drawing.Size(780, 490);
            // 
            // tabAlert
            // 
            this.tabAlert.Controls.Add(this.dgvAlert);
            this.tabAlert.Controls.Add(this.btnAlertRefresh);
            this.tabAlert.Controls.Add(this.btnAlertDelete);
            this.tabAlert.Name = "tabAlert";
            this.tabAlert.Text = "报警信息";
            // 
            // btnAlertRefresh
            // 
            this.btnAlertRefresh.Location = new System.Drawing.Point(6, 6);
            this.btnAlertRefresh.Name = "btnAlertRefresh";
            this.btnAlertRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnAlertRefresh.Text = "刷新";
            this.btnAlertRefresh.Click += new System.EventHandler(this.btnAlertRefresh_Click);
            // 
            // btnAlertDelete
            // 
            this.btnAlertDelete.Location = new System.Drawing.Point(87, 6);
            this.btnAlertDelete.Name = "btnAlertDelete";
            this.btnAlertDelete.Size = new System.Drawing.Size(75, 23);
            this.btnAlertDelete.Text = "删除";
            this.btnAlertDelete.Click += new System.EventHandler(this.btnAlertDelete_Click);
            // 
            // dgvAlert
            // 
            this.dgvAlert.AllowUserToAddRows = false;
            this.dgvAlert.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvAlert.Location = new System.Drawing.Point(6, 35);
            this.dgvAlert.MultiSelect = false;
            this.dgvAlert.Name = "dgvAlert";
            this.dgvAlert.ReadOnly = true;
            this.dgvAlert.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAlert.Size = new System.Drawing.Size(780, 490);
            // 
            // tabParas
            // 
            this.tabParas.Controls.Add(this.pgParas);
            this.tabParas.Controls.Add(this.nudAddress);
            this.tabParas.Controls.Add(this.chkQuery);
            this.tabParas.Controls.Add(this.btnDownload);
            this.tabParas.Name = "tabParas";
            this.tabParas.Text = "维护参数";
            // 
            // nudAddress
            // 
            this.nudAddress.Location = new System.Drawing.Point(6, 7);
            this.nudAddress.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.nudAddress.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudAddress.Name = "nudAddress";
            this.nudAddress.Size = new System.Drawing.Size(75, 21);
            this.nudAddress.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudAddress.ValueChanged += new System.EventHandler(this.nudAddress_ValueChanged);
            // 
            // chkQuery
            // 
            this.chkQuery.Location = new System.Drawing.Point(87, 6);
            this.chkQuery.Name = "chkQuery";
            this.chkQuery.Size = new System.Drawing.Size(75, 23);
            this.chkQuery.Text = "轮询";
            this.chkQuery.CheckedChanged += new System.EventHandler(this.chkQuery_CheckedChanged);
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(168, 6);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(75, 23);
            this.btnDownload.Text = "下发";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // pgParas
            // 
            this.pgParas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pgParas.Location = new System.Drawing.Point(6, 35);
            this.pgParas.Name = "pgParas";
            this.pgParas.Size = new System.Drawing.Size(780, 490);
            // 
            // tabSetting
            // 
            this.tabSetting.Controls.Add(this.pgConfig);
            this.tabSetting.Controls.Add(this.cmbLanguage);
            this.tabSetting.Controls.Add(this.btnSave);
            this.tabSetting.Name = "tabSetting";
            this.tabSetting.Text = "系统设置";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.Items.AddRange(new object[] { "中文", "English" });
            this.cmbLanguage.Location = new System.Drawing.Point(6, 7);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(75, 20);
            this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(87, 6);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // pgConfig
            // 
            this.pgConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pgConfig.Location = new System.Drawing.Point(6, 35);
            this.pgConfig.Name = "pgConfig";
            this.pgConfig.Size = new System.Drawing.Size(780, 490);
            // 
            // tabLog
            // 
            this.tabLog.Controls.Add(this.txtLog);
            this.tabLog.Controls.Add(this.btnLookLog);
            this.tabLog.Name = "tabLog";
            this.tabLog.Text = "日志";
            // 
            // btnLookLog
            // 
            this.btnLookLog.Location = new System.Drawing.Point(6, 6);
            this.btnLookLog.Name = "btnLookLog";
            this.btnLookLog.Size = new System.Drawing.Size(75, 23);
            this.btnLookLog.Text = "查看日志";
            this.btnLookLog.Click += new System.EventHandler(this.btnLookLog_Click);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(6, 35);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(780, 490);
            // 
            // mainform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 560);
            this.Controls.Add(this.tabControl1);
            this.Name = "mainform";
            this.Text = "光伏电站监控";
            this.Load += new System.EventHandler(this.mainform_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabReal.ResumeLayout(false);
            this.tabHistory.ResumeLayout(false);
            this.tabAlert.ResumeLayout(false);
            this.tabParas.ResumeLayout(false);
            this.tabSetting.ResumeLayout(false);
            this.tabLog.ResumeLayout(false);
            this.tabLog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlert)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAddress)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabReal;
        private System.Windows.Forms.TabPage tabHistory;
        private System.Windows.Forms.TabPage tabAlert;
        private System.Windows.Forms.TabPage tabParas;
        private System.Windows.Forms.TabPage tabSetting;
        private System.Windows.Forms.TabPage tabLog;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.DataGridView dgvReal;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.DataGridView dgvHistory;
        private System.Windows.Forms.Button btnAlertRefresh;
        private System.Windows.Forms.Button btnAlertDelete;
        private System.Windows.Forms.DataGridView dgvAlert;
        private System.Windows.Forms.NumericUpDown nudAddress;
        private System.Windows.Forms.CheckBox chkQuery;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.PropertyGrid pgParas;
        private System.Windows.Forms.ComboBox cmbLanguage;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.PropertyGrid pgConfig;
        private System.Windows.Forms.Button btnLookLog;
        private System.Windows.Forms.TextBox txtLog;
    }
}
