/*
 * Appends timestamped lines to one log file under a lock, first renaming the file aside once it
 * has grown too large so that the next append starts a new file. InitializeLogFile does the size
 * check and rename, and runs at construction, when the file exists but no check has yet succeeded,
 * and after every 500 writes.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace BELLATIA.Interact.Framework.Logging {
  /// <summary>
  /// Class logs messages to a file and rolls the file over when it grows too large.
  /// </summary>
  public class FileSystemLogger : ILogger {

    /// <summary>
    /// Files of 1048576 bytes or more are rolled over.
    /// </summary>
    const int MaxLogFileSize = 1048576;
    const int MaxLineCount = 500;

    // member variables
    private string m_filePath;
    /// <summary>
    /// Counts writes since the last size check and is reset after each check made from LogMessage.
    /// </summary>
    private long _messageCounter;
    private bool _initialized = false;
    private object m_syncObject = new object();

    public FileSystemLogger(string filePath) {
      m_filePath = filePath;
      InitializeLogFile();
    }

    #region ILogger Members
    public void LogMessage(string message) {
      lock(m_syncObject) {
        // Check whether initialized.
        if(File.Exists(m_filePath) && !_initialized) {
          InitializeLogFile();
        }

        if(_messageCounter >= MaxLineCount) {
          InitializeLogFile();
          _messageCounter = 0;
        }

        // A failed write is swallowed and is not counted.
        try {
          using(StreamWriter sw = new StreamWriter(m_filePath, true)) {

            StringBuilder logMsg = new StringBuilder();

            // An empty message still writes an empty line and counts toward the 500.
            if(message.Length > 0) {
              logMsg.Append(DateTime.Now.ToString()).Append("     ").Append(message);
            }
            sw.WriteLine(logMsg.ToString());
            sw.Flush();
            _messageCounter++;
          }
        } catch {
          // Ignore errors
        }
      }
    }
    #endregion
    #region
    private void InitializeLogFile() {
      // C# locks are re-entrant, so calling this inside LogMessage's lock does not deadlock.
      lock(m_syncObject) {
        if(File.Exists(m_filePath) == false) {
          return;
        }

        bool initialized = false;
        try {
          FileInfo fileInfo = new FileInfo(m_filePath);
          if(fileInfo.Length >= MaxLogFileSize) {
            // For "app.log" this gives "app.old.log", and any earlier file of that name is deleted
            // so the move can succeed.
            string oldFilePath = Path.ChangeExtension(m_filePath, ".old") + ".log";
            if(File.Exists(oldFilePath) == true) {
              File.Delete(oldFilePath);
            }
            File.Move(m_filePath, oldFilePath);
          }
          initialized = true;
        } catch {
          initialized = false;
        } finally {
          _initialized = initialized;
        }
      }
    }
    #endregion
  }
}
