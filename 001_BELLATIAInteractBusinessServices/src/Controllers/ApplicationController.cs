/*
 * Owns the services shared by the image capture code and creates them lazily on first access. The
 * constructor forces a garbage collection and waits for pending finalizers. It then caches the
 * configuration singleton and the executing assembly's full name, which ImageCaptureController
 * reads through the internal properties. CreateLogger gives that controller a file logger per
 * capture log path.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

using BELLATIA.Interact.Business.Services;
using BELLATIA.Interact.Business.Services.Controllers;
using BELLATIA.Interact.Business.Services.Controllers.ImageCapture;
using BELLATIA.Interact.Business.Services.Facade;
using BELLATIA.Interact.Framework.Configuration;
using BELLATIA.Interact.Framework.Logging;
using BELLATIA.Interact.Interfaces;

namespace BELLATIA.Interact.Business.Services.Controllers
{
	/// <summary>
	/// This class is used to manage the non-modal image capture controllers
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IApplicationController))]
	public class ApplicationController : IApplicationController
	{
		#region Public Member Variables
		#region Services

		public ITransactionService TransactionService
		{
			get
			{
				if(null == _transactionService)
				{
					_transactionService = new TransactionService();
				}
				return _transactionService;
			}
		}

		public IImageCaptureController ImageCaptureController
		{
			get
			{
				if(null == _imageCaptureController)
				{
					// Passes this so the image capture controller can read Configuration,
					// AssemblyFullName and TransactionService and call CreateLogger.
					_imageCaptureController = new ImageCaptureController(this);
				}
				return _imageCaptureController;
			}
		}
		#endregion
		#endregion
		#region Internal Data Members
		internal String AssemblyFullName
		{
			get { return _assemblyFullName; }
		}

		internal InteractConfiguration Configuration
		{
			get { return _configuration; }
		}
		#endregion

		#region Member Variables
		private TransactionService _transactionService = null;

		private IImageCaptureController _imageCaptureController = null;

		private InteractConfiguration _configuration = null;

		private String _assemblyFullName;
		#endregion
		#region Constants
		/// <summary>
		/// QuitImageServer waits this long for the image server to exit after CloseMainWindow, then
		/// kills it.
		/// </summary>
		internal const int WaitForCloseTimeOut = 3000; // 3,000 msec
		#endregion

		#region Constructors / Destructors
		public ApplicationController()
		{
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();

			_configuration = InteractConfiguration.GetInstance();
			_assemblyFullName = Assembly.GetExecutingAssembly().FullName;
		}
		#endregion

		#region Internal Methods
		/// <param name="fileSystemLoggerPath"></param>
		internal ILogger CreateLogger(String fileSystemLoggerPath)
		{
			// An empty path returns null instead of a logger, and a null path throws on Length.
			if(fileSystemLoggerPath.Length > 0)
			{
				return new FileSystemLogger(fileSystemLoggerPath);
			}

			return null;
		}
		#endregion
	}
}
