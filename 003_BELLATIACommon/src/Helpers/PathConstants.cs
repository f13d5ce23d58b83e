using System;
using System.IO;

namespace BELLATIA.Common.Helpers
{
    /// <summary>
    /// Both paths are fixed once, when the class is first used.
    /// </summary>
    public static class PathConstants
    {
        /// <summary>
        /// Folder for writable files.  Generally didn't exist in IA4 or IA6, but it does in IA7.
        /// </summary>
        public static readonly string ProgramdataDirectory =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BELLATIA", "Interact");

        /// <summary>
        /// Folder which holds ticket data.
        /// </summary>
        public static readonly string TicketDirectory =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "IA7\\Tickets");
    }
}
