using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using BELLATIA.Interact.Framework.Configuration;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	/// <summary>
	/// Provides a coalition of helper methods for the image flow.
	/// </summary>
	[ComVisible(false)]
	public class ImageControlHelpers
	{
		/// <summary>
		/// Tests for the CMW construct in the image stream.
		/// </summary>
		/// <param name="imageStream"></param>
		/// <returns></returns>
		public static bool ImageStreamIsValid(string imageStream)
		{
			// The stream needs at least 138 characters, even though the check below reads only
			// characters 128 to 132. This length guard also keeps Substring within range.
			if (imageStream.Length < 138)
				return false;
			// The "JPEG|" marker must appear at offset 128, compared without regard to case. A
			// null stream throws here rather than returning false.
			if (imageStream.Substring(128, 5).ToUpper() == "JPEG|")
				return true;
			else
				return false;
		}

		/// <summary>
		/// The result is the database directory with "Images" and a separator appended, so
		/// DatabaseDirectory must end with a separator.
		/// </summary>
		public static String GetPictureFolderPath()
		{
			StringBuilder sb = new StringBuilder(InteractConfiguration.GetInstance().DatabaseDirectory);
			sb.Append("Images").Append(Path.DirectorySeparatorChar);
			return sb.ToString();
		}
		/// <summary>
		/// Signatures share the picture folder, so the same path is returned.
		/// </summary>
		public static String GetSignatureFolderPath()
		{
			StringBuilder sb = new StringBuilder(InteractConfiguration.GetInstance().DatabaseDirectory);
			sb.Append("Images").Append(Path.DirectorySeparatorChar);
			return sb.ToString();
		}
	}
}
