/*
 * Reads database name, server and login settings from the "Interact" section of an INI file.
 */
using System;
using System.Text;

namespace BELLATIA.MailSender {
  public class DatabaseConnectionPrefs {
    public string DBase { get; set; }
    public string dbServer { get; set; }
    public string dbDisplayName { get; set; }
    public bool dbUseWindowsAuthentication { get; set; }
    public string dbUsername { get; set; }
    public string dbPassword { get; set; }

    public DatabaseConnectionPrefs(Updater.IniFile inifile) {
      DBase = inifile.GetString("Interact", "SQLDBName");
      dbServer = inifile.GetString("Interact", "SQLPath");
      dbDisplayName = inifile.GetString("Interact", "SQLDBName");

      string SQLLogin = inifile.GetString("Interact", "SQLLogin");
      // The literal "[Windows]" selects Windows authentication and leaves the username and
      // password null.
      if (SQLLogin == "[Windows]") {
        dbUseWindowsAuthentication = true;
        return;
      }
      
      // "user,pass" supplies both values, and any parts after the second are ignored. A single
      // value becomes the password for user "Interact", and an empty value falls back to a fixed
      // password.
      string[] loginParts = SQLLogin.Split(new[] { ',' });
      if (loginParts.Length >= 2) {
        dbUsername = loginParts[0];
        dbPassword = loginParts[1];
      } else {
        dbUsername = "Interact";
        dbPassword = string.IsNullOrEmpty(loginParts[0]) ? "<default-db-password>" : loginParts[0];
      }
    }
  }
}
