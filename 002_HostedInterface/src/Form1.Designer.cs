namespace HostedInterface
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnStartDSHsync = new System.Windows.Forms.Button();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnConfigure = new System.Windows.Forms.Button();
            this.btnViewLog = new System.Windows.Forms.Button();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnHideWindow = new System.Windows.Forms.Button();
            this.labelSite = new System.Windows.Forms.Label();
            this.trayIconMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trayIconMenuStrip.SuspendLayout();
            this.labelBeta = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnStartDSHsync
            // 
            this.btnStartDSHsync.Location = new System.Drawing.Point(185, 120);
            this.btnStartDSHsync.Name = "btnStartDSHsync";
            this.btnStartDSHsync.Size = new System.Drawing.Size(99, 23);
            this.btnStartDSHsync.TabIndex = 2;
            this.btnStartDSHsync.Text = "Start DSH sync";
            this.btnStartDSHsync.UseVisualStyleBackColor = true;
            this.btnStartDSHsync.Click += new System.EventHandler(this.btnStartDSHsync_Click);
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new System.Drawing.Point(15, 25);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.Size = new System.Drawing.Size(270, 85);
            this.txtMessage.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btnConfigure
            // 
            this.btnConfigure.Location = new System.Drawing.Point(15, 120);
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Size = new System.Drawing.Size(87, 23);
            this.btnConfigure.TabIndex = 1;
            this.btnConfigure.Text = "Configure...";
            this.btnConfigure.UseVisualStyleBackColor = true;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // btnViewLog
            // 
            this.btnViewLog.Location = new System.Drawing.Point(15, 158);
            this.btnViewLog.Name = "btnViewLog";
            this.btnViewLog.Size = new System.Drawing.Size(87, 23);
            this.btnViewLog.TabIndex = 3;
            this.btnViewLog.Text = "View log";
            this.btnViewLog.UseVisualStyleBackColor = true;
            this.btnViewLog.Click += new System.EventHandler(this.btnViewLog_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "DataSync Hosted client";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
            // 
            // btnHideWindow
            // 
            this.btnHideWindow.Location = new System.Drawing.Point(15, 196);
            this.btnHideWindow.Name = "btnHideWindow";
            this.btnHideWindow.Size = new System.Drawing.Size(87, 23);
            this.btnHideWindow.TabIndex = 4;
            this.btnHideWindow.Text = "Hide window";
            this.btnHideWindow.UseVisualStyleBackColor = true;
            this.btnHideWindow.Click += new System.EventHandler(this.btnHideWindow_Click);
            // 
            // labelSite
            // 
            this.labelSite.AutoSize = true;
            this.labelSite.Location = new System.Drawing.Point(12, 9);
            this.labelSite.Name = "labelSite";
            this.labelSite.Size = new System.Drawing.Size(25, 13);
            this.labelSite.TabIndex = 6;
            this.labelSite.Text = "Site";
            // 
            // trayIconMenuStrip
            // 
            this.trayIconMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitMenuItem});
            this.trayIconMenuStrip.Name = "trayIconMenuStrip";
            this.trayIconMenuStrip.ShowImageMargin = false;
            this.trayIconMenuStrip.Size = new System.Drawing.Size(69, 26);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new System.Drawing.Size(68, 22);
            this.exitMenuItem.Text = "Exit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // labelBeta
            // 
            this.labelBeta.BackColor = System.Drawing.Color.DodgerBlue;
            this.labelBeta.ForeColor = System.Drawing.Color.White;
            this.labelBeta.Location = new System.Drawing.Point(235, 3);
            this.labelBeta.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelBeta.Name = "labelBeta";
            this.labelBeta.Size = new System.Drawing.Size(50, 19);
            this.labelBeta.TabIndex = 7;
            this.labelBeta.Text = "Beta";
            this.labelBeta.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelBeta.Visible = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 233);
            this.Controls.Add(this.labelSite);
            this.Controls.Add(this.labelBeta);
            this.Controls.Add(this.btnHideWindow);
            this.Controls.Add(this.btnViewLog);
            this.Controls.Add(this.btnConfigure);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.btnStartDSHsync);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DataSync Client - Hosted";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.trayIconMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnStartDSHsync;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button btnConfigure;
        private System.Windows.Forms.Button btnViewLog;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.Button btnHideWindow;
        private System.Windows.Forms.Label labelSite;
        private System.Windows.Forms.ContextMenuStrip trayIconMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.Label labelBeta;
    }
}
