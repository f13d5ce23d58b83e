using System.Runtime.InteropServices;

using BELLATIA.Interact.Business;

namespace BELLATIA.Interact.Interfaces
{
	/// <summary>
	/// What Interact reaches through ApplicationController: the transaction it shares with the
	/// image capture controllers, and the controllers themselves.
	/// </summary>
	[ComVisible(true)]
	public interface IApplicationController
	{
		ITransactionService TransactionService { get; }

		IImageCaptureController ImageCaptureController { get; }
	}

	/// <summary>
	/// What Interact reaches through ApplicationUIController.
	/// </summary>
	[ComVisible(true)]
	public interface IApplicationUIController
	{
		void DestroyForms();
	}
}
