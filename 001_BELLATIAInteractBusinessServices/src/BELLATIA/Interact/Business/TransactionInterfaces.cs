namespace BELLATIA.Interact.Business
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The states Interact moves a transaction through: New until the truck is on the scale,
	/// Weighing while it is weighed, Complete once the ticket is done.
	/// </summary>
	[ComVisible(true)]
	public enum TransactionState
	{
		New,
		Weighing,
		Complete
	}

	/// <summary>
	/// The site, ticket and item that captured images are named after.
	/// </summary>
	[ComVisible(true)]
	public interface ITransaction
	{
		string Site { get; set; }

		int TicketNumber { get; set; }

		int ItemNumber { get; set; }
	}

	/// <summary>
	/// The transaction Interact shares with the image capture controllers, and the images saved for it.
	/// </summary>
	[ComVisible(true)]
	public interface ITransactionService
	{
		ITransaction Transaction { get; set; }

		TransactionState State { get; set; }

		string GetSignatureFile();

		string[] GetImageFiles();
	}

	/// <summary>
	/// Starts and quits the picture and signature controllers and the image server.
	/// </summary>
	[ComVisible(true)]
	public interface IImageCaptureController
	{
		void StartSignatureConfig();

		void StartSignatureControl();

		void StartSignatureControl(Boolean configurationMode);

		void QuitSignatureControl();

		void StartImageConfig();

		void StartImageControl();

		void StartImageControl(Boolean configurationMode);

		void QuitImageControl();

		void StartImageServer();

		void QuitImageServer();
	}
}
