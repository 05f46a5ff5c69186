// Stand-in for the pendant (TAF) starting a Control Panel applet: it loads TpsControlPanelPosSafeCtrl.dll,
// asks the class that carries [TacControlPanelInfo] whether the applet is listed, creates the class the
// attribute names, installs it and shows it in a window until it closes.
// Usage: PendantHost.exe [system folder]   (the folder is also taken from DRAVEVIO_SYSTEM_DIR)
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Host
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length > 0)
            {
                Environment.SetEnvironmentVariable("DRAVEVIO_SYSTEM_DIR", Path.GetFullPath(args[0]));
            }
            Form applet = Open();
            if (applet == null)
            {
                Console.WriteLine("The applet is not listed in the Control Panel of this controller.");
                return 1;
            }
            Application.Run(applet);
            return 0;
        }

        /// <summary>Does the pendant's part: the applet's window, not yet shown, or null when it is not listed.</summary>
        public static Form Open()
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, "TpsControlPanelPosSafeCtrl.dll"));
            foreach (Type type in assembly.GetTypes())
            {
                TacControlPanelInfoAttribute info = (TacControlPanelInfoAttribute)Attribute.GetCustomAttribute(type, typeof(TacControlPanelInfoAttribute));
                if (info == null)
                {
                    continue;
                }
                if (!((ITafValidate)Activator.CreateInstance(type)).ShowInCPListView())
                {
                    return null;
                }
                object applet = Assembly.LoadFrom(Path.Combine(folder, info.AssemblyName)).CreateInstance(info.TypeName);
                ((ITacSetup)applet).Install(null, null);
                Form window = (Form)applet;
                window.Text = new TpsResourceManager().GetString(info.Title);
                return window;
            }
            return null;
        }
    }
}
