/*
 * Exposes the log detail, sync interval and sync-after-transaction settings as properties over the
 * dialog's controls, and replaces the access token on request. After the user answers Yes, the
 * token is cleared over a newly opened database connection and a new copy of the program is
 * launched. The dialog then ends with Cancel and closes the main window held in Form1, which must
 * be set before the button is clicked.
 */
using System;
using System.Windows.Forms;

namespace HostedInterface
{
    /// <summary>
    /// The settings Form1's Configure button edits; the access token is changed by clearing it
    /// and starting a new copy of the program, which asks for it.
    /// </summary>
    public partial class ConfigurationForm : Form
    {
        public ConfigurationForm()
        {
            InitializeComponent();
        }

        public Form1 Form1 { get; set; }

        public int LogDetail
        {
            get { return (int)numLogDetail.Value; }
            // A value outside the control's range is clamped first, because NumericUpDown rejects
            // it: if Maximum were 3, setting 5 would store 3.
            set { numLogDetail.Value = Math.Max(numLogDetail.Minimum, Math.Min(numLogDetail.Maximum, value)); }
        }

        public int SyncInterval
        {
            get { return (int)numSyncInterval.Value; }
            set { numSyncInterval.Value = Math.Max(numSyncInterval.Minimum, Math.Min(numSyncInterval.Maximum, value)); }
        }

        public bool SyncAfterTrans
        {
            get { return chkSyncAfterTrans.Checked; }
            set { chkSyncAfterTrans.Checked = value; }
        }

        private void btnChangeAccessToken_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "The access token is cleared and DataSync restarts to ask for a new one. Go on?", "Change access token", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                using (var connection = DatabaseStuff.GetDbConnection())
                {
                    connection.Open();
                    if (!Global.TryClearLocalAccessToken(connection))
                    {
                        MessageBox.Show(this, "The access token could not be cleared.", "Change access token");
                        // A failed clear leaves both windows open, and no new copy is launched.
                        return;
                    }
                }
                Global.LaunchDscHosted();
            }
            catch (Exception ex)
            {
                // A launch error is only reported; the lines below still close both windows.
                MessageBox.Show(this, "DataSync could not be restarted: " + ex.Message, "Change access token");
            }
            DialogResult = DialogResult.Cancel;
            Form1.ClosingWindow = true;
            Form1.Close();
        }
    }
}
