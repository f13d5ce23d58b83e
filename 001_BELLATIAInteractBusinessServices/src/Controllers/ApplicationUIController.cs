using System.Runtime.InteropServices;
using BELLATIA.Interact.Interfaces;
using BELLATIA.Interact.Framework.Configuration;

namespace BELLATIA.Interact.Business.Services.Controllers
{
	/// <summary>
	/// This class is used to manage non-modal UI widgets (display found, process history)
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IApplicationUIController))]
	public class ApplicationUIController : IApplicationUIController
	{
		/// <summary>
		/// cleans up forms to avoid crash when saving configuration
		/// </summary>
		public void DestroyForms()
		{
		}
	}
}
