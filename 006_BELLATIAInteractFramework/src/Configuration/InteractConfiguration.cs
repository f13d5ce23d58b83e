using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace BELLATIA.Interact.Framework.Configuration {

  /// <summary>
  /// Class encapsulates the logic to read settings from an
  /// INI file for a named project.
  /// </summary>
  public class InteractConfiguration {

    #region members

    string m_applicationName;
    static InteractConfiguration m_singleInstance;

    string m_site;
    string m_databaseDirectory;
    string m_applicationDirectory;

    string m_imageControlCommandQueue;
    string m_imageControlResponseQueue;

    /// <summary>
    /// Provides a member to retrieve settings from the ini file.
    /// </summary>
    [DllImport("kernel32.dll")]
    static extern int GetPrivateProfileString(StringBuilder sectionName,
                                              StringBuilder keyName,
                                              StringBuilder defaultValue,
                                              StringBuilder returnedValue,
                                              int size,
                                              StringBuilder fileName);

    /// <summary>
    /// Provides the implementation to write settings to the ini file.
    /// </summary>
    [DllImport("kernel32.dll")]
    static extern int WritePrivateProfileString(StringBuilder sectionName,
                                                StringBuilder keyName,
                                                StringBuilder value,
                                                StringBuilder fileName);

    #endregion

    #region Properties

    public string Site {
      get {
        return m_site;
      }
      set {
        m_site = value;
      }
    }

    public string DatabaseDirectory {
      get {
        return m_databaseDirectory;
      }
      set {
        m_databaseDirectory = value;
        // Appends a trailing directory separator, so "/srv/Interact" becomes "/srv/Interact/".
        // A null value throws here.
        if(m_databaseDirectory.EndsWith(Convert.ToString(Path.DirectorySeparatorChar)) == false) {
          m_databaseDirectory = this.m_databaseDirectory + Convert.ToString(Path.DirectorySeparatorChar);
        }
      }
    }

    public string ApplicationDirectory {
      get {
        return m_applicationDirectory;
      }
      set {
        m_applicationDirectory = value;
        // Same rule as DatabaseDirectory: the stored path always ends in a directory separator,
        // so callers can append file names directly.
        if(m_applicationDirectory.EndsWith(Convert.ToString(Path.DirectorySeparatorChar)) == false) {
          m_applicationDirectory = this.m_applicationDirectory + Convert.ToString(Path.DirectorySeparatorChar);
        }
      }
    }

    public string ImageControlCommandQueue {
      get {
        return m_imageControlCommandQueue;
      }
      set {
        m_imageControlCommandQueue = value;
      }
    }

    public string ImageControlResponseQueue {
      get {
        return m_imageControlResponseQueue;
      }
      set {
        m_imageControlResponseQueue = value;
      }
    }

    #endregion

    #region constructor
    // initialize the ini file given the project name
    private InteractConfiguration(string applicationName) {

      // Used both as the INI section name and as the INI file base name, so "Interact" reads
      // section [Interact] of "Interact.ini".
      m_applicationName = applicationName;

      // initialize settings to default values and read in overridden value from the ini file
      Site = GetIniSetting(m_applicationName, "Site", "A");

      // Default AppDir for "Interact" is "C:\Interact"; the setter then appends the separator.
      StringBuilder fileBuilder = new StringBuilder("C:\\");

      fileBuilder.Append(m_applicationName);

      ApplicationDirectory = GetIniSetting(m_applicationName, "AppDir", fileBuilder.ToString());

      // Appended before the builder is cleared, so the DbDir default is "C:\Interact\Database",
      // derived from the AppDir default rather than from any AppDir read from the file.
      fileBuilder.Append("\\Database");

      DatabaseDirectory = GetIniSetting(m_applicationName, "DbDir", fileBuilder.ToString());

      // Cleared so the queue default does not inherit the directory text.
      fileBuilder.Remove(0, fileBuilder.Length);
      fileBuilder.Append(".\\private$\\awscontrol_rq");

      ImageControlCommandQueue = GetIniSetting(m_applicationName, "ImageControlCommandQueue",
                                               fileBuilder.ToString());

      // Replace acts on every "rq" in the builder; with this literal only the suffix matches,
      // giving ".\private$\awscontrol_rs".
      fileBuilder.Replace("rq", "rs");
      ImageControlResponseQueue = GetIniSetting(m_applicationName, "ImageControlResponseQueue",
                                                fileBuilder.ToString());
    }
    #endregion

    #region Member Functions

    public static InteractConfiguration GetInstance() {
      // Not synchronized: two threads calling this at the same time can each construct an
      // instance.
      if(m_singleInstance == null)
        m_singleInstance = new InteractConfiguration("Interact");

      return m_singleInstance;
    }

    /// <summary>
    /// Reads the ini file and retrieves the value for a specific key.
    /// </summary>
    private string GetIniSetting(string sectionName, string keyName, string defaultValue) {

      // first we convert our parameters to a StringBuilder so the dll function can handle them
      StringBuilder sectionSB = new StringBuilder(sectionName);
      StringBuilder keySB = new StringBuilder(keyName);
      StringBuilder defaultValueSB = new StringBuilder(defaultValue);

      // next, we allocate a StringBuilder to house the returned information 
      // we'll initialize it with whitespace so its size will be the same as the max allowable string return value
      int maxSize = 160;
      // Only the capacity matters to the native call; the spaces are overwritten, and values are
      // cut at 159 characters plus the terminator.
      StringBuilder returnValue = new StringBuilder(new string(' ', maxSize));

      // A file name without a path, so Windows resolves it in its own default directory, not the
      // application folder.
      StringBuilder fileName = new StringBuilder(m_applicationName);
      fileName.Append(".ini");

      // one call to the dll and we're done
      GetPrivateProfileString(sectionSB, keySB, defaultValueSB, returnValue, maxSize, fileName);

      //Return value from the ini file.
      return returnValue.ToString();
    }

    #endregion
  }
}
