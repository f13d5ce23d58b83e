namespace HostedInterface
{
    partial class ConfigurationForm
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
            this.labelLogDetail = new System.Windows.Forms.Label();
            this.numLogDetail = new System.Windows.Forms.NumericUpDown();
            this.labelSyncInterval = new System.Windows.Forms.Label();
            this.numSyncInterval = new System.Windows.Forms.NumericUpDown();
            this.chkSyncAfterTrans = new System.Windows.Forms.CheckBox();
            this.btnChangeAccessToken = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numLogDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSyncInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // labelLogDetail
            // 
            this.labelLogDetail.Location = new System.Drawing.Point(12, 14);
            this.labelLogDetail.Name = "labelLogDetail";
            this.labelLogDetail.Size = new System.Drawing.Size(150, 20);
            this.labelLogDetail.TabIndex = 0;
            this.labelLogDetail.Text = "Log detail (0-3):";
            // 
            // numLogDetail
            // 
            this.numLogDetail.Location = new System.Drawing.Point(180, 12);
            this.numLogDetail.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            this.numLogDetail.Name = "numLogDetail";
            this.numLogDetail.Size = new System.Drawing.Size(100, 20);
            this.numLogDetail.TabIndex = 1;
            // 
            // labelSyncInterval
            // 
            this.labelSyncInterval.Location = new System.Drawing.Point(12, 42);
            this.labelSyncInterval.Name = "labelSyncInterval";
            this.labelSyncInterval.Size = new System.Drawing.Size(160, 20);
            this.labelSyncInterval.TabIndex = 2;
            this.labelSyncInterval.Text = "Sync interval (seconds, 0 = off):";
            // 
            // numSyncInterval
            // 
            this.numSyncInterval.Location = new System.Drawing.Point(180, 40);
            this.numSyncInterval.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            this.numSyncInterval.Name = "numSyncInterval";
            this.numSyncInterval.Size = new System.Drawing.Size(100, 20);
            this.numSyncInterval.TabIndex = 3;
            // 
            // chkSyncAfterTrans
            // 
            this.chkSyncAfterTrans.Location = new System.Drawing.Point(15, 68);
            this.chkSyncAfterTrans.Name = "chkSyncAfterTrans";
            this.chkSyncAfterTrans.Size = new System.Drawing.Size(265, 20);
            this.chkSyncAfterTrans.TabIndex = 4;
            this.chkSyncAfterTrans.Text = "Sync after each transaction";
            this.chkSyncAfterTrans.UseVisualStyleBackColor = true;
            // 
            // btnChangeAccessToken
            // 
            this.btnChangeAccessToken.Location = new System.Drawing.Point(15, 96);
            this.btnChangeAccessToken.Name = "btnChangeAccessToken";
            this.btnChangeAccessToken.Size = new System.Drawing.Size(150, 23);
            this.btnChangeAccessToken.TabIndex = 5;
            this.btnChangeAccessToken.Text = "Change access token...";
            this.btnChangeAccessToken.UseVisualStyleBackColor = true;
            this.btnChangeAccessToken.Click += new System.EventHandler(this.btnChangeAccessToken_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(124, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ConfigurationForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(294, 165);
            this.Controls.Add(this.labelLogDetail);
            this.Controls.Add(this.numLogDetail);
            this.Controls.Add(this.labelSyncInterval);
            this.Controls.Add(this.numSyncInterval);
            this.Controls.Add(this.chkSyncAfterTrans);
            this.Controls.Add(this.btnChangeAccessToken);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DataSync Client - configuration";
            ((System.ComponentModel.ISupportInitialize)(this.numLogDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSyncInterval)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelLogDetail;
        private System.Windows.Forms.NumericUpDown numLogDetail;
        private System.Windows.Forms.Label labelSyncInterval;
        private System.Windows.Forms.NumericUpDown numSyncInterval;
        private System.Windows.Forms.CheckBox chkSyncAfterTrans;
        private System.Windows.Forms.Button btnChangeAccessToken;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
