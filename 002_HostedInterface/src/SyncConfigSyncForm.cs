using System;
using System.Windows.Forms;

namespace HostedInterface
{
    /// <summary>
    /// The start-up step after the site is verified: pushes the local sync settings to the
    /// server and shows how that went.
    /// </summary>
    public partial class SyncConfigSyncForm : Form
    {
        public SyncConfigSyncForm()
        {
            InitializeComponent();
        }

        private async void SyncConfigSyncForm_Shown(object sender, EventArgs e)
        {
            string outcome;
            try
            {
                await Global.OverwriteHostedSyncConfigItemsWeCareAboutWithLocalAsync();
                outcome = "The sync settings of this site were sent to DataSync Hosted.";
            }
            catch (Exception ex)
            {
                ClientOps.WriteLog("Error sending the sync settings: " + ex.Message);
                outcome = "The sync settings could not be sent to DataSync Hosted: " + ex.Message;
            }
            // Program's awaits resume on the thread pool, so the dialog is updated on its own thread.
            BeginInvoke(new Action(() =>
            {
                labelOutcome.Text = outcome;
                btnOK.Enabled = true;
            }));
        }
    }
}
