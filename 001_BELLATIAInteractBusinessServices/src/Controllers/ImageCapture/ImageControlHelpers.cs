using System;
using System.Text;

using BELLATIA.Interact.Framework.Configuration;

namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
	public class ImageControlHelpers
	{
		/// <summary>
		/// The result is the database directory with "Images\" appended, so DatabaseDirectory must
		/// end with a separator.
		/// </summary>
		public static String GetPictureFolderPath()
		{
			StringBuilder sb = new StringBuilder(InteractConfiguration.GetInstance().DatabaseDirectory);
			sb.Append("Images\\");
			return sb.ToString();
		}
		/// <summary>
		/// Signatures share the picture folder, so the same path is returned.
		/// </summary>
		public static String GetSignatureFolderPath()
		{
			StringBuilder sb = new StringBuilder(InteractConfiguration.GetInstance().DatabaseDirectory);
			sb.Append("Images\\");
			return sb.ToString();
		}
	}
}
