using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using BELLATIA.Interact.Framework.Logging;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	/// <summary>
	/// client-side image control signature capture controller
	/// Good only for use inside BELLATIA.Interact.Business or other .NET programs
	/// (not intended for use through the IApplicationController)
	/// </summary>
	[ComVisible(false)]
	public class SignatureController : AbstractImageController
	{
		#region Constructors / Destructors
		/// <summary>
		/// constructor using only the base class constructor with no logging
		/// </summary>
		public SignatureController() : base("SignatureCapture")
		{
		}
		/// <summary>
		/// constructor using base class
		/// </summary>
		/// <param name="logger">ILogger object</param>
		public SignatureController(ILogger logger) : base("SignatureCapture",logger)
		{
		}
		/// <summary>
		/// constructor using base class
		/// </summary>
		/// <param name="logger">ILogger object</param>
		/// <param name="startConfigurationMode">true starts in configuration mode</param>
		public SignatureController(ILogger logger, Boolean startConfigurationMode) : base("SignatureCapture",logger,startConfigurationMode)
		{
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Signatures use the same folder as pictures, through GetSignatureFolderPath.
		/// </summary>
		public override String GetFolderPath()
		{
			return ImageControlHelpers.GetSignatureFolderPath();
		}
		/// <summary>
		/// The file name comes from argument 1 of the original command, with ".jpg" appended.
		/// </summary>
		public override String GetImageFilePath()
		{
			StringBuilder filePath = new StringBuilder(GetFolderPath());
			filePath.Append(MessageService.LastResponse.OriginalCommand.Arguements[1]);
			filePath.Append(".jpg");

			// A trailing separator is forced so that "Images2" cannot pass as inside "Images".
			String folderFullPath = Path.GetFullPath(GetFolderPath());
			if(!folderFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				folderFullPath += Path.DirectorySeparatorChar;
			}
			// The check rejects names that resolve outside the image folder.
			if(!Path.GetFullPath(filePath.ToString()).StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("Signature file name does not resolve to a location inside the image folder.");
			}
			return filePath.ToString();
		}
		#endregion
	}
}
