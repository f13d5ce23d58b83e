namespace BELLATIA.Interact.Framework.Logging
{
  /// <summary>
  /// This class enables a logging implementation to log  
  /// a message to multiple ILogger objects.
  /// </summary>
  public class CompositeLogger : ILogger {

    /// <summary>
    /// Order of this array is the order each message is delivered; every logger receives it, and an
    /// exception from one stops the rest.
    /// </summary>
    ILogger[] m_loggers;
    
    public CompositeLogger(params ILogger[] loggers) {
      m_loggers = loggers;
    }

    #region ILogger Members

    public void LogMessage(string message) {
      foreach(ILogger logger in m_loggers) {
        logger.LogMessage(message);
      }
    }

    #endregion
  }
}
