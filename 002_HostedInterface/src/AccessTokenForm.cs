using System.Windows.Forms;

namespace HostedInterface
{
    /// <summary>
    /// Asks for the DataSync Hosted server access token.
    /// </summary>
    public partial class AccessTokenForm : Form
    {
        public AccessTokenForm()
        {
            InitializeComponent();
        }

        public string AccessToken
        {
            get { return txtAccessToken.Text.Trim(); }
        }
    }
}
