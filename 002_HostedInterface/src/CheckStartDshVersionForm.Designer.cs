namespace HostedInterface
{
    partial class CheckStartDshVersionForm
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
            this.labelQuestion = new System.Windows.Forms.Label();
            this.btnUseHosted = new System.Windows.Forms.Button();
            this.btnUseStandard = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelQuestion
            // 
            this.labelQuestion.Location = new System.Drawing.Point(12, 9);
            this.labelQuestion.Name = "labelQuestion";
            this.labelQuestion.Size = new System.Drawing.Size(320, 45);
            this.labelQuestion.TabIndex = 0;
            this.labelQuestion.Text = "This is the first time DataSync runs here. Synchronize through DataSync Hosted, or start the standard DataSync?";
            // 
            // btnUseHosted
            // 
            this.btnUseHosted.Location = new System.Drawing.Point(15, 62);
            this.btnUseHosted.Name = "btnUseHosted";
            this.btnUseHosted.Size = new System.Drawing.Size(110, 23);
            this.btnUseHosted.TabIndex = 1;
            this.btnUseHosted.Text = "Use Hosted";
            this.btnUseHosted.UseVisualStyleBackColor = true;
            this.btnUseHosted.Click += new System.EventHandler(this.btnUseHosted_Click);
            // 
            // btnUseStandard
            // 
            this.btnUseStandard.Location = new System.Drawing.Point(131, 62);
            this.btnUseStandard.Name = "btnUseStandard";
            this.btnUseStandard.Size = new System.Drawing.Size(110, 23);
            this.btnUseStandard.TabIndex = 2;
            this.btnUseStandard.Text = "Use standard";
            this.btnUseStandard.UseVisualStyleBackColor = true;
            this.btnUseStandard.Click += new System.EventHandler(this.btnUseStandard_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(257, 62);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // CheckStartDshVersionForm
            // 
            this.AcceptButton = this.btnUseHosted;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 97);
            this.Controls.Add(this.labelQuestion);
            this.Controls.Add(this.btnUseHosted);
            this.Controls.Add(this.btnUseStandard);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckStartDshVersionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DataSync Client";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelQuestion;
        private System.Windows.Forms.Button btnUseHosted;
        private System.Windows.Forms.Button btnUseStandard;
        private System.Windows.Forms.Button btnCancel;
    }
}
