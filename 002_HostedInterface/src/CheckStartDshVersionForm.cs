/*
 * Lets the user choose, the first time the client runs, between the hosted client and the standard
 * one. Choosing hosted saves UseDsh = 1 through a database connection and closes with OK. If that
 * fails, an error is shown and the form stays open. Choosing standard tries to launch the standard
 * client, shows any launch error, and closes with Cancel, the same result the Cancel button gives.
 */
using System;
using System.Windows.Forms;

namespace HostedInterface
{
    /// <summary>
    /// Shown on the first run: go on with the hosted client (remembered as UseDsh = 1), or start
    /// the standard DataSync instead.
    /// </summary>
    public partial class CheckStartDshVersionForm : Form
    {
        public CheckStartDshVersionForm()
        {
            InitializeComponent();
        }

        private void btnUseHosted_Click(object sender, EventArgs e)
        {
            try
            {
                using (var connection = DatabaseStuff.GetDbConnection())
                {
                    connection.Open();
                    // The setting is written only through an open connection, so Open must succeed
                    // before the save.
                    DatabaseStuff.SaveSyncConfigValue(connection, "UseDsh", 1);
                    connection.Close();
                }
                // DialogResult is set only after the save succeeds. If an exception skips this
                // line, the modal form stays open and the user can choose again.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "DataSync error");
            }
        }

        private void btnUseStandard_Click(object sender, EventArgs e)
        {
            try
            {
                Global.LaunchDscStandard();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The standard DataSync could not be started: " + ex.Message, "DataSync error");
            }
            // Cancel is set whether or not the launch succeeded, so the caller cannot tell "use
            // standard" apart from Cancel by the result.
            DialogResult = DialogResult.Cancel;
        }
    }
}
