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
            try
            {
                await Global.OverwriteHostedSyncConfigItemsWeCareAboutWithLocalAsync();
                labelOutcome.Text = "The sync settings of this site were sent to DataSync Hosted.";
            }
            catch (Exception ex)
            {
                ClientOps.WriteLog("Error sending the sync settings: " + ex.Message);
                labelOutcome.Text = "The sync settings could not be sent to DataSync Hosted: " + ex.Message;
            }
            btnOK.Enabled = true;
        }
    }
}
