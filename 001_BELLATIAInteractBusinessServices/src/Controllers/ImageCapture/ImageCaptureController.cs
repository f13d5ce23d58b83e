using System;
using System.Diagnostics;
using System.IO;

using BELLATIA.Interact.Business.DesignPatterns;
using BELLATIA.Interact.Business.Services.Controllers;

using BELLATIA.Interact.Framework.Logging;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	internal class ImageCaptureController : IImageCaptureController
	{
		#region Private Member Variables
		private SignatureController m_signatureController = null;

		private PictureController m_pictureController = null;

		private Process m_imageServerProcess = null;

		private ApplicationController _parentAppController;

		private String _imageServerExePath;
		private String _signatureLogFile;
		private String _imageLogFile;
		#endregion

		#region Constructor
		/// <summary>
		/// No instantiation without the ApplicationController object
		/// </summary>
		/// <param name="parentAppController"></param>
		internal ImageCaptureController(ApplicationController parentAppController)
		{
			_parentAppController = parentAppController;

			// ApplicationDirectory must end with a separator, because these paths are joined by
			// plain concatenation.
			_signatureLogFile = _parentAppController.Configuration.ApplicationDirectory + Path.Combine("Logs", "signaturecap.log");
			_imageLogFile = _parentAppController.Configuration.ApplicationDirectory + Path.Combine("Logs", "imagecap.log");
			_imageServerExePath = _parentAppController.Configuration.ApplicationDirectory + "BellatiaImage.exe";
		}
		#endregion

		#region Signature Capture Membership Functions
		/// <summary>
		/// This function starts the signature controller in configuration mode only
		/// </summary>
		public void StartSignatureConfig()
		{
			StartSignatureControl(true);
		}
		/// <summary>
		/// This function starts the signature controller
		/// </summary>
		public void StartSignatureControl()
		{
			StartSignatureControl(false);
		}

		/// <summary>
		/// This method starts the signature controller in the given mode
		/// </summary>
		/// <param name="configurationMode">Boolean</param>
		public void StartSignatureControl(Boolean configurationMode)
		{
			// The server is started or attached to before any controller, so a new controller's
			// queues have a peer.
			StartImageServer();

			// Get rid of any existing signature controller
			if(m_signatureController != null)
			{
				QuitSignatureControl();
			}

			// create a logger
			ILogger logger = _parentAppController.CreateLogger(_signatureLogFile);

			logger.LogMessage(String.Empty);
			logger.LogMessage(String.Empty);
			logger.LogMessage("Starting Signature Capture Controller:  " + _parentAppController.AssemblyFullName);

			// Instantiate a SignatureController and attach to the subject
			m_signatureController = new SignatureController(logger, configurationMode);

			logger.LogMessage("Attaching to Transaction Service.");

			((IObservable)_parentAppController.TransactionService).Attach(m_signatureController);
		}

		/// <summary>
		/// This function quits the signature controller if there is one
		/// </summary>
		public void QuitSignatureControl()
		{
			if(m_signatureController == null)
			{
				return;
			}

			// acknowledged state is called at appropriate times otherwise
			if(	this.m_pictureController == null
				&& this.m_signatureController.State.Type != ImageControllerStateType.Configuration)
			{
				this.SendDoneToImageServer(this.m_signatureController);
			}

			((IObservable)_parentAppController.TransactionService).Detach(m_signatureController);

			m_signatureController.Logger.LogMessage("Terminating Signature Capture Controller.");

			m_signatureController.Dispose();
			m_signatureController = null;
		}
		#endregion
		#region Picture Capture Membership Functions
		/// <summary>
		/// This function starts the picture controller in configuration mode only
		/// </summary>
		public void StartImageConfig()
		{
			StartImageControl(true);
		}

		/// <summary>
		/// This function starts the picture controller
		/// </summary>
		public void StartImageControl()
		{
			StartImageControl(false);
		}

		/// <summary>
		/// This method starts the picture controller in the given mode
		/// </summary>
		/// <param name="configurationMode">Boolean</param>
		public void StartImageControl(Boolean configurationMode)
		{
			// The server is started or attached to before any controller is created.
			StartImageServer();

			// Get rid of any existing picture controller
			if(m_pictureController != null)
			{
				QuitImageControl();
			}

			// The logger is null when the log path is empty, and the next line dereferences it.
			ILogger logger = _parentAppController.CreateLogger(_imageLogFile);

			logger.LogMessage(String.Empty);
			logger.LogMessage(String.Empty);
			logger.LogMessage("Starting Image Capture Controller:  " + _parentAppController.AssemblyFullName);

			// Instantiate a PictureController and attach to the subject
			m_pictureController = new PictureController(logger, configurationMode);

			((IObservable)_parentAppController.TransactionService).Attach(m_pictureController);
		}

		/// <summary>
		/// This function quits the picture controller if there is one
		/// </summary>
		public void QuitImageControl()
		{
			if(m_pictureController == null)
			{
				return;
			}

			// acknowledged state is called at appropriate times otherwise
			if( this.m_signatureController == null
				&& this.m_pictureController.State.Type != ImageControllerStateType.Configuration)
			{
				this.SendDoneToImageServer(this.m_pictureController);
			}

			((IObservable)_parentAppController.TransactionService).Detach(m_pictureController);

			m_pictureController.Logger.LogMessage("Terminating Image Capture Controller.");

			m_pictureController.Dispose();
			m_pictureController = null;
		}
		#endregion
		#region Image Server Process Membership Functions
		/// <summary>
		/// This function starts the image server if there is one to start
		/// </summary>
		public void StartImageServer()
		{
			// Starting or attaching to an existing image server process
			Process[] imageServerProcesses = Process.GetProcessesByName("BellatiaImage");

			if(m_imageServerProcess != null)
			{
				return;
			}
			else if(imageServerProcesses.Length > 0)
			{
				m_imageServerProcess = imageServerProcesses[0];
			}
			else
			{
				// The arguments "Detail Min" are passed to the server executable as they stand.
				m_imageServerProcess = Process.Start(_imageServerExePath, "Detail Min");
			}
		}

		/// <summary>
		/// This function quits the image server if there is one
		/// </summary>
		public void QuitImageServer()
		{
			// If we do not have control over both controllers, we cannot terminate the image server  
			QuitSignatureControl();
			// Both controllers are shut down first, so Done is sent before the server is closed.
			QuitImageControl();

			if(m_imageServerProcess == null)
			{
				return; 
			}

			Boolean responsive = false;

			try
			{
				// Return without doing anything if we do not have permission (the client is not the owner of the image server process)
				if(!m_imageServerProcess.CloseMainWindow())
				{
					// UI server owned by some other program - do nothing, and don't let the finally kill it
					responsive = true;
					return;
				}

				// Wait for the process to close
				responsive = m_imageServerProcess.WaitForExit(ApplicationController.WaitForCloseTimeOut);
			}
			finally
			{
				try
				{
					// Kill the process if the UI component is not responsive
					if(responsive == false)
					{
						m_imageServerProcess.Kill();
					}
				}
				finally
				{
					// The handle is always released and cleared, so the next StartImageServer
					// looks for the process again.
					m_imageServerProcess.Close();
					m_imageServerProcess = null;
				}
			}
		}
		#endregion
		#region Private Support Membership Functions
		private void SendDoneToImageServer(AbstractImageController controller)
		{
			ImageMessageService service = controller.MessageService;
			// The message is "Done,<service>,<site>", so the server knows which client and site
			// are finishing.
			ImageCommandMessage command = new ImageCommandMessage("Done");
			command.Arguements.Add(controller.ServiceRequired);
			command.Arguements.Add(this._parentAppController.Configuration.Site);

			service.SendCommand(command);
		}
		#endregion
	}
}
