using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace VelbeLix.Tests
{
    /// <summary>
    /// The app run from its start on the device stand-in (stubs/Device), as a user would: commands in, screens out.
    /// </summary>
    public sealed class TestPhone
    {
        readonly ApiServerFixture _server;
        readonly string _locale;

        public TestPhone(ApiServerFixture server, string locale)
        {
            _server = server;
            _locale = locale;
            DataFolder = Directory.CreateTempSubdirectory("velbelix-phone").FullName;
        }

        /// <summary>
        /// A new phone's start: Cancel on the update alert, sign in as the user, PIN 1111 created, confirmed and entered (ends on the home page).
        /// </summary>
        public static string[] SignInSteps(string user)
        {
            // Twelve taps of 7 enter the four-digit PIN 1111 three times: create, confirm, enter.
            return new[] { "tap 1", "screen", "type 1 " + user, "type 2 secret", "tap 4" }.Concat(Enumerable.Repeat("tap 7", 12)).ToArray();
        }

        /// <summary>The phone's data folder, kept between runs as the phone keeps it.</summary>
        public string DataFolder { get; private set; }

        /// <summary>
        /// Starts the app, gives it the commands (then quit), and returns all the device printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            // The trailing separator is trimmed so Name and Parent give the last two folders of
            // the test output.
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = output;
            // Walks up to the solution folder; if it is never found, root becomes null and the
            // loop throws.
            while (!File.Exists(Path.Combine(root.FullName, "BelviVanVelbeLix.slnx")))
                root = root.Parent;
            // The Device build is taken from the same two folder names as the test's own output.
            var dll = Path.Combine(root.FullName, "stubs", "Device", "bin", output.Parent.Name, output.Name, "Device.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{dll}\" --locale {_locale} --data \"{DataFolder}\" --api {_server.BaseUrl}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var phone = Process.Start(start))
            {
                // Stderr is drained and dropped so a full error pipe cannot stall the device.
                phone.ErrorDataReceived += (s, e) => { };
                phone.BeginErrorReadLine();
                foreach (var command in commands.Concat(new[] { "quit" }))
                    phone.StandardInput.WriteLine(command);
                phone.StandardInput.Close();
                // Reading starts before the wait so a full output pipe cannot deadlock
                // WaitForExit.
                var screens = phone.StandardOutput.ReadToEndAsync();
                // After three minutes the device and its child processes are killed.
                if (!phone.WaitForExit(180000))
                    phone.Kill(true);
                return screens.Result;
            }
        }
    }
}
