/*
 * Writes error and warning text to an attached debugger, can pass exceptions on to a reporting
 * callback, and reads and writes the AppLogs record kept as JSON in the personal folder. The
 * string overloads get the line, member and file from compiler caller attributes, and LogInfo
 * ignores its input. GetAppLogs returns a fresh AppLogs when the file is missing and relies on
 * JsonConfigLoader's fallback when the content cannot be read. SaveAppLogs replaces the whole file
 * each time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Services.Analytics;

namespace Sage.BelviVan.VelbeLix.Support.Helpers
{
    public static class Logger
    {

        /// <summary>
        /// Set by the host to receive exceptions passed to LogError(Exception, ...). While it is
        /// null, the exception is only written to the debugger.
        /// </summary>
        public static Action<Exception> ReportToServer { get; set; }
         

        public static void LogError(string message, [CallerLineNumber] int lineNumber = 0,
          [CallerMemberName] string caller = null,
          [CallerFilePath] string file = null)
        {
            Debugger.Log(1, string.Empty, "================Error!!!=======================");
            Debugger.Log(1, string.Empty, $"Line: {lineNumber}({caller}) of File:{file} {message}");
        }

        public static void LogError(Exception ex, string message = "")
        {
            Debugger.Log(1, string.Empty, "================Error!!!=======================");
            Debugger.Log(1, string.Empty, message);
            Debugger.Log(1, string.Empty, ex.ToString());

            ReportToServer?.Invoke(ex);
        }

        public static void LogWarn(string message, [CallerLineNumber] int lineNumber = 0,
  [CallerMemberName] string caller = null,
  [CallerFilePath] string file = null)
        {
            Debugger.Log(1, string.Empty, "================WARN!!!=======================");
            Debugger.Log(1, string.Empty, $"Line: {lineNumber}({caller}) of File:{file} {message}");
        }

        public static void LogInfo(string message, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {

        }

        public static AppLogs GetAppLogs()
        {
            // Uses the same path as SaveAppLogs, so a save followed by a load returns the same
            // LoggedEvents dictionary.
            string appLogsPath = Path.Combine(DatabaseFilePath, AppLogs.AppLogsFile);
            if (!File.Exists(appLogsPath))
                return new AppLogs();

            using (var fs = new FileStream(appLogsPath, FileMode.Open, FileAccess.Read))
                return JsonConfigLoader.GetObjFromFileStream<AppLogs>(fs);
        }

        public static void SaveAppLogs(AppLogs appLogs)
        {
            string appLogsPath = Path.Combine(DatabaseFilePath, AppLogs.AppLogsFile);
            string output = JsonConvert.SerializeObject(appLogs, Formatting.Indented);
            System.IO.File.WriteAllText(appLogsPath, output);
        }

        public static string DatabaseFilePath => Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    }
}
