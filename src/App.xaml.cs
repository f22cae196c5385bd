using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace AlveRio.RPNCalculatorNet
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        [DllImport("user32.dll")]
        public static extern bool OpenIcon(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        
        public bool DebugMode { get; private set; }

		public static string AppFolder { get; private set; }

        /// <summary>
        /// Registered early so exceptions during startup also reach the crash handler.
        /// </summary>
        public App()
            : base()
        {
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        /// <summary>
        /// AppFolder is set before Config.Load, which depends on it. A second copy restores and
        /// focuses the first window and exits with code 1.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            var runningWindow = GetRunningInstance();
            if (runningWindow == IntPtr.Zero)
            {
                AppFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\RPNCalculator\";
                if (!Directory.Exists(AppFolder))
                {
                    Directory.CreateDirectory(AppFolder);
                }

                ProcessCommandLine(e.Args);

                Config.Load();
            }
            else
            {
                OpenIcon(runningWindow);
                SetForegroundWindow(runningWindow);
                Current.Shutdown(1);
            }

            base.OnStartup(e);
        }

		/// <summary>
		/// Matches by process name and exact executable path; returns IntPtr.Zero when no other
		/// copy runs. Processes whose MainModule the caller may not inspect (another user's or
		/// another bitness) are skipped.
		/// </summary>
		public static IntPtr GetRunningInstance()
		{			
			Process current = Process.GetCurrentProcess();
			Process[] processes = Process.GetProcessesByName("RPNCalculator");
						
			for (int i = 0; i < processes.Length; i++)
			{			
				if (processes[i].Id != current.Id)
				{
					try
					{
						if (processes[i].MainModule.FileName == current.MainModule.FileName)
						{
							return processes[i].MainWindowHandle;
						}
					}
					catch (System.ComponentModel.Win32Exception)
					{
					}
				}
			}
			
			return IntPtr.Zero;
		}

        /// <summary>
        /// Only "-Debug" is recognised; other arguments are ignored.
        /// </summary>
        private void ProcessCommandLine(string[] args)
        {
            foreach (var arg in args)
            {
                if (arg.StartsWith("-"))
                {
                    var str = arg.Remove(0, 1);

                    switch (str)
                    {
                        case "Debug" :
                            DebugMode = true;
                            break;                        
                        default :
                            break;
                    }
                }
            }
        }
      
        /// <summary>
        /// Shows the message, overwrites Crash.txt with the message and stack trace, marks it
        /// handled, then exits. If the crash happened before AppFolder was set, Crash.txt goes to
        /// the working directory, as Config.xml would.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(String.Format("RMPCalculator crashed with forllowing message.\n\t{0}\n" +
                "Check the file Crash.txt for more details.", e.Exception.Message), "RPMCalculator crash");
            using (StreamWriter sw = File.CreateText(Path.Combine(AppFolder ?? "", "Crash.txt")))
            {
                sw.WriteLine(e.Exception.Message);
                sw.WriteLine("STACKTRACE:");
                sw.WriteLine(e.Exception.StackTrace);
            }            
            e.Handled = true;
            Current.Shutdown();
        }
    }
}
