using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using BELLATIA.Interact.Framework.Logging;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	/// <summary>
	/// client-side image control image controller
	/// Good only for use inside BELLATIA.Interact.Business or other .NET programs
	/// (not intended for use through the IApplicationController)
	/// </summary>
	[ComVisible(false)]
	public class PictureController : AbstractImageController
	{
		#region Constructors / Destructors
		/// <summary>
		/// constructor using only the base class constructor with no logging
		/// </summary>
		public PictureController() : base("ImageCapture")
		{
		}
		/// <summary>
		/// constructor using base class
		/// </summary>
		/// <param name="logger">ILogger object</param>
		public PictureController(ILogger logger) : base("ImageCapture",logger)
		{
		}
		/// <summary>
		/// constructor using base class
		/// </summary>
		/// <param name="logger">ILogger object</param>
		/// <param name="startConfigurationMode">true starts in configuration mode</param>
		public PictureController(ILogger logger, Boolean startConfigurationMode) : base("ImageCapture",logger,startConfigurationMode)
		{
		}
		#endregion
		#region Public Methods
		public override String GetFolderPath()
		{
			return ImageControlHelpers.GetPictureFolderPath();
		}

		/// <summary>
		/// The file name is the second argument of the command that produced the last response,
		/// plus ".jpg".
		/// </summary>
		public override String GetImageFilePath()
		{
			StringBuilder filePath = new StringBuilder(GetFolderPath());
			filePath.Append(MessageService.LastResponse.OriginalCommand.Arguements[1]);
			filePath.Append(".jpg");

			// A trailing separator is forced so that a sibling folder with a matching prefix fails
			// the containment check below.
			String folderFullPath = Path.GetFullPath(GetFolderPath());
			if(!folderFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				folderFullPath += Path.DirectorySeparatorChar;
			}
			// The check rejects names such as "..\x" that resolve outside the image folder.
			if(!Path.GetFullPath(filePath.ToString()).StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("Image file name does not resolve to a location inside the image folder.");
			}
			return filePath.ToString();
		}
		#endregion
	}
}
