using System;
using System.Windows.Forms;

namespace HostedInterface
{
    /// <summary>
    /// The start-up step after the site is verified: pushes the local sync settings to the
    /// server, and closes itself once they were sent or shows why they were not.
    /// </summary>
    public partial class SyncConfigSyncForm : Form
    {
        public SyncConfigSyncForm()
        {
            InitializeComponent();
        }

        private async void SyncConfigSyncForm_Shown(object sender, EventArgs e)
        {
            string outcome = null;
            try
            {
                await Global.OverwriteHostedSyncConfigItemsWeCareAboutWithLocalAsync();
            }
            catch (Exception ex)
            {
                ClientOps.WriteLog("Error sending the sync settings: " + ex.Message);
                outcome = "The sync settings could not be sent to DataSync Hosted: " + ex.Message;
            }
            // Program's awaits resume on the thread pool, so the dialog is updated on its own thread.
            // Sent settings close it with OK, so -sync and -hide go on unattended; a failure stays
            // shown with its reason.
            BeginInvoke(new Action(() =>
            {
                if (outcome == null)
                {
                    DialogResult = DialogResult.OK;
                    return;
                }
                labelOutcome.Text = outcome;
                btnOK.Enabled = true;
            }));
        }
    }
}
