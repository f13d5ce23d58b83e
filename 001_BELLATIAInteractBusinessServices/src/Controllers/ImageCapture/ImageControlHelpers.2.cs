namespace BELLATIA.Interact.Business.Services.Controllers.ImageCapture
{
    using System;
    using System.Runtime.InteropServices;
    using BELLATIA.Interact.Framework.Configuration;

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
        /// Retrieves the picture file path.
        /// </summary>
        /// <returns></returns>
        public static string GetPictureFolderPath()
        {
            InteractConfiguration interactConfiguration = InteractConfiguration.GetInstance();
            // The picture folder and the signature folder come from separate settings, so each one
            // can point to a different directory.
            return interactConfiguration.GetConfig((int)ConfigurationSettings.PictureFolder, true);
        }

        /// <summary>
        /// Retrieves the signature file path.
        /// </summary>
        /// <returns></returns>
        public static string GetSignatureFolderPath()
        {
            InteractConfiguration interactConfiguration = InteractConfiguration.GetInstance();
            return interactConfiguration.GetConfig((int)ConfigurationSettings.SignatureFolder, true);
        }

    }
}
