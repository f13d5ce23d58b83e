namespace BELLATIA.Interact.Framework.Logging {
  using System.Runtime.InteropServices;

  /// <summary>
  /// Interface that specifies the logging methods the Framework classes
  /// can use.
  /// </summary>
  [ComVisible(false)]
  public interface ILogger {
    /// <summary>
    /// Provides a method to log a string message.
    /// </summary>
    void LogMessage(string message);
  }
}
