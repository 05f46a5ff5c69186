// Stand-in for the robot controller as the pendant's controller library (DRAVEVIO.Robotics.Dcl, Dcl.Base,
// Dcl.Motion) sees it. A plain stand-in: the controller's state is the file state.xml in the system folder
// that the DRAVEVIO_SYSTEM_DIR setting names; every call reads it, calls that change it write it back and
// print one line saying what the controller did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace DRAVEVIO.Robotics.Dcl
{
    internal static class ControllerState
    {
        internal static string SystemPath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("DRAVEVIO_SYSTEM_DIR") ?? "."); }
        }

        /// <summary>Reads the state letting others write it meanwhile: Mono empties a file that it then refuses to
        /// open for writing, so a write during a watcher's read would lose the state.</summary>
        internal static XElement Load()
        {
            using (FileStream stream = new FileStream(Path.Combine(SystemPath, "state.xml"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return XElement.Load(stream);
            }
        }

        internal static void Save(XElement state, string what)
        {
            state.Save(Path.Combine(SystemPath, "state.xml"));
            Console.WriteLine("controller: " + what);
        }

        internal static string Get(XElement element, string attribute)
        {
            return element == null ? null : (string)element.Attribute(attribute);
        }

        internal static T Parse<T>(string value, T fallback) where T : struct
        {
            T result;
            return Enum.TryParse(value, out result) ? result : fallback;
        }

        internal static XElement Find(XElement state, string name, string key, object value)
        {
            return state.Elements(name).FirstOrDefault(e => (string)e.Attribute(key) == value.ToString());
        }

        /// <summary>Runs check every half second on its own thread until stop says so.</summary>
        internal static void Watch(Action check, Func<bool> stop)
        {
            Thread thread = new Thread(delegate()
            {
                while (!stop())
                {
                    Thread.Sleep(500);
                    try
                    {
                        check();
                    }
                    catch (Exception)
                    {
                        // the state file may be half written; look again next time
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }

    public class GeneralException : Exception
    {
        public GeneralException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>The pendant's exception helpers: handled exceptions are written to the error output,
    /// Generate wraps an exception in a GeneralException and throws it, ReThrow throws it again.</summary>
    public static class ExceptionHelp
    {
        public static void HandleException(object sender, string method, Exception ex)
        {
            Console.Error.WriteLine("{0}.{1}: {2}", sender.GetType().Name, method, ex);
        }

        public static void TraceHandledSystemExceptions(object sender, string method, Exception ex)
        {
            HandleException(sender, method, ex);
        }

        public static void TraceHandledSystemExceptions(object sender, string method, Exception ex, string message)
        {
            HandleException(sender, method + message, ex);
        }

        public static void GenerateException(object sender, string method, Exception ex)
        {
            throw new GeneralException(sender.GetType().Name + "." + method + ": " + ex.Message, ex);
        }

        public static void ReThrowException(object sender, string method, GeneralException ex)
        {
            throw ex;
        }
    }

    public class UASGrant
    {
        public UASGrant(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class PSCUnit
    {
        [Flags]
        public enum StatusType { Ok = 0, Error = 1 }

        public int Id { get; set; }
        public StatusType Status { get; set; }
    }

    public enum SafetyModeStatus { None, Supervision, Commissioning, Service }

    public enum CurrentConfigStatus { NotValidated, Validate, LockedAndValidate, Mismatch }

    public enum LoadOperationStatus { NotAllowed, Allowed }

    public class SupervisionStatus
    {
        public bool IsSynchronized { get; set; }
    }

    /// <summary>The active safety configuration's information.</summary>
    public class SafetyConfiguration
    {
        public string SafetyUniqueName { get; set; }
        public string SafetyCheckSum { get; set; }
        public string SafetyCreatedBy { get; set; }
        public string SafetyVersionNo { get; set; }
        public string SafetyCreatedDateAndTime { get; set; }
        public string SafetyValidatedBy { get; set; }
        public string SafetyValidatedDateAndTime { get; set; }
        public string SafetyLockedBy { get; set; }
        public string SafetyLockedDateAndTime { get; set; }
    }

    public class Controller : IDisposable
    {
        public enum RestartModeType { WarmStart }

        public enum StateType { MotorOff, MotorOn }

        public enum OperatingModeType { Auto, ManualReduced, ManualFull }

        public class OperatingModeTypeArgs : EventArgs
        {
            public OperatingModeTypeArgs(OperatingModeType mode)
            {
                Mode = mode;
            }

            public OperatingModeType Mode { get; private set; }
        }

        public delegate void OperatingModeChangeHandler(object sender, OperatingModeTypeArgs e);

        private OperatingModeChangeHandler _operatingModeChange;
        private bool _watching;
        private bool _disposed;

        /// <summary>Raised from the controller's own thread when the state's operating mode changes.</summary>
        public event OperatingModeChangeHandler OperatingModeChange
        {
            add
            {
                _operatingModeChange += value;
                if (!_watching)
                {
                    _watching = true;
                    OperatingModeType last = OperatingMode;
                    ControllerState.Watch(delegate
                    {
                        OperatingModeType mode = OperatingMode;
                        if (mode != last)
                        {
                            last = mode;
                            OperatingModeChangeHandler handler = _operatingModeChange;
                            if (handler != null)
                            {
                                handler(this, new OperatingModeTypeArgs(mode));
                            }
                        }
                    }, delegate { return _disposed; });
                }
            }
            remove { _operatingModeChange -= value; }
        }

        public OperatingModeType OperatingMode
        {
            get { return ControllerState.Parse(ControllerState.Get(ControllerState.Load(), "OperatingMode"), OperatingModeType.Auto); }
        }

        public StateType State
        {
            get { return ControllerState.Parse(ControllerState.Get(ControllerState.Load(), "MotorState"), StateType.MotorOff); }
        }

        public bool IsOptionPresent(string option)
        {
            return ControllerState.Find(ControllerState.Load(), "Option", "Name", option) != null;
        }

        public void GetSystemPath(ref string path, ref string info)
        {
            path = ControllerState.SystemPath;
        }

        public void GetCurrentUser(out string user)
        {
            user = ControllerState.Get(ControllerState.Load(), "User");
        }

        /// <summary>The current user's grant of that name, or null when the user lacks it.</summary>
        public UASGrant CheckUASRights(string grant)
        {
            return ControllerState.Find(ControllerState.Load(), "Grant", "Name", grant) != null ? new UASGrant(grant) : null;
        }

        public void GetPSCUnits(out PSCUnit[] units)
        {
            units = ControllerState.Load().Elements("PSCUnit").Select(e => new PSCUnit
            {
                Id = (int)e.Attribute("Id"),
                Status = ControllerState.Parse(ControllerState.Get(e, "Status"), PSCUnit.StatusType.Error)
            }).ToArray();
        }

        /// <summary>Compares the PIN with the Pin attribute of the unit's psc_user_N.sxml; a match clears the unit's error.</summary>
        public int SetPSCConfigCode(int id, string pin)
        {
            XElement state = ControllerState.Load();
            XElement unit = ControllerState.Find(state, "PSCUnit", "Id", id);
            string file = Path.Combine(ControllerState.SystemPath, "internal/options/psc/psc_user_" + id + ".sxml");
            string expected = unit != null && File.Exists(file)
                ? XElement.Load(file).DescendantsAndSelf().Select(e => ControllerState.Get(e, "Pin")).FirstOrDefault(p => p != null)
                : null;
            if (expected == null || expected != pin)
            {
                Console.WriteLine("controller: wrong PIN for safety controller {0}", id);
                return SafetyController.Failed(0xAB04);
            }
            unit.SetAttributeValue("Status", PSCUnit.StatusType.Ok);
            ControllerState.Save(state, "safety controller " + id + " enabled");
            return 0;
        }

        public void Restart(RestartModeType mode)
        {
            Console.WriteLine("controller: {0} restart", mode);
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    /// <summary>The controller's safety controller: configuration status, validation, lock, modes, sync.</summary>
    public class SafetyController : Controller
    {
        internal static int Failed(int code)
        {
            return unchecked((int)0xC0040000) | code;
        }

        private static string Now()
        {
            return DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fzzz");
        }

        private static string ConfigFile
        {
            get { return Path.Combine(ControllerState.SystemPath, "internal/options/sc/sc_cfg.xml"); }
        }

        private static XElement Safety(XElement state)
        {
            XElement safety = state.Element("Safety");
            if (safety == null)
            {
                safety = new XElement("Safety");
                state.Add(safety);
            }
            return safety;
        }

        private static CurrentConfigStatus ConfigStatus(XElement state)
        {
            return ControllerState.Parse(ControllerState.Get(state.Element("Safety"), "ConfigStatus"), CurrentConfigStatus.NotValidated);
        }

        /// <summary>sc_cfg.xml's details and the state's validation and lock, or null when there is no sc_cfg.xml.</summary>
        public SafetyConfiguration GetSafetyConfigurationInformation()
        {
            if (!File.Exists(ConfigFile))
            {
                return null;
            }
            XElement config = XElement.Load(ConfigFile);
            XElement safety = ControllerState.Load().Element("Safety");
            return new SafetyConfiguration
            {
                SafetyUniqueName = ControllerState.Get(config, "UniqueName"),
                SafetyCheckSum = ControllerState.Get(config, "Checksum"),
                SafetyCreatedBy = ControllerState.Get(config, "CreatedBy"),
                SafetyVersionNo = ControllerState.Get(config, "Version"),
                SafetyCreatedDateAndTime = ControllerState.Get(config, "CreationDate"),
                SafetyValidatedBy = ControllerState.Get(safety, "ValidatedBy"),
                SafetyValidatedDateAndTime = ControllerState.Get(safety, "ValidatedDate"),
                SafetyLockedBy = ControllerState.Get(safety, "LockedBy"),
                SafetyLockedDateAndTime = ControllerState.Get(safety, "LockedDate")
            };
        }

        public int GetSafetyConfigStatus(ref CurrentConfigStatus status)
        {
            status = ConfigStatus(ControllerState.Load());
            return 1;
        }

        public int GetLoadOperationStatus(ref LoadOperationStatus status)
        {
            status = ConfigStatus(ControllerState.Load()) == CurrentConfigStatus.LockedAndValidate
                ? LoadOperationStatus.NotAllowed : LoadOperationStatus.Allowed;
            return 1;
        }

        public int GetSafetyModeStatus(ref SafetyModeStatus status)
        {
            status = ControllerState.Parse(ControllerState.Get(ControllerState.Load().Element("Safety"), "Mode"), SafetyModeStatus.None);
            return 1;
        }

        private int SetConfigStatus(CurrentConfigStatus from, CurrentConfigStatus to, int refusal, string byAttribute, string by)
        {
            XElement state = ControllerState.Load();
            CurrentConfigStatus status = ConfigStatus(state);
            if (status != from && !(from == CurrentConfigStatus.LockedAndValidate && status == CurrentConfigStatus.Mismatch))
            {
                Console.WriteLine("controller: safety configuration is {0}, refused", status);
                return Failed(refusal);
            }
            XElement safety = Safety(state);
            safety.SetAttributeValue("ConfigStatus", to);
            safety.SetAttributeValue(byAttribute + "By", by);
            safety.SetAttributeValue(byAttribute + "Date", by == null ? null : Now());
            ControllerState.Save(state, "safety configuration " + to);
            return 1;
        }

        public int SetSafetyConfigurationValidated(string user)
        {
            return SetConfigStatus(CurrentConfigStatus.NotValidated, CurrentConfigStatus.Validate, 0xAB08, "Validated", user);
        }

        public int SetSafetyConfigurationNotValidated()
        {
            return SetConfigStatus(CurrentConfigStatus.Validate, CurrentConfigStatus.NotValidated, 0xAB08, "Validated", null);
        }

        public int SetSafetyConfigurationLocked(string user)
        {
            return SetConfigStatus(CurrentConfigStatus.Validate, CurrentConfigStatus.LockedAndValidate, 0xAB05, "Locked", user);
        }

        /// <summary>Unlocks a locked configuration, also one whose lock mismatches (forced unlock).</summary>
        public int SetSafetyConfigurationUnLocked()
        {
            return SetConfigStatus(CurrentConfigStatus.LockedAndValidate, CurrentConfigStatus.Validate, 0xAB08, "Locked", null);
        }

        /// <summary>Installs the file as sc_cfg.xml, not validated and not locked.</summary>
        public int LoadSafetyConfigurationFile(string file)
        {
            XElement config;
            try
            {
                config = XElement.Load(file);
            }
            catch (Exception)
            {
                config = null;
            }
            if (config == null || config.Name != "SafetyConfiguration")
            {
                Console.WriteLine("controller: {0} is not a safety configuration", file);
                return Failed(0xAB06);
            }
            File.Copy(file, ConfigFile, true);
            XElement state = ControllerState.Load();
            Safety(state).ReplaceAttributes(new XAttribute("ConfigStatus", CurrentConfigStatus.NotValidated),
                Safety(state).Attribute("Mode"));
            ControllerState.Save(state, "loaded safety configuration " + file);
            return 1;
        }

        private int SetMode(SafetyModeStatus mode)
        {
            XElement state = ControllerState.Load();
            if (ControllerState.Parse(ControllerState.Get(state, "MotorState"), StateType.MotorOff) == StateType.MotorOn)
            {
                Console.WriteLine("controller: motors are on, {0} mode refused", mode);
                return Failed(0xAB0A);
            }
            Safety(state).SetAttributeValue("Mode", mode);
            ControllerState.Save(state, "safety controller in " + mode + " mode");
            return 1;
        }

        public int SetSafetySupervisionMode()
        {
            return SetMode(SafetyModeStatus.Supervision);
        }

        public int SetCommissioningMode()
        {
            return SetMode(SafetyModeStatus.Commissioning);
        }

        public int SetServiceMode()
        {
            return SetMode(SafetyModeStatus.Service);
        }

        /// <summary>Confirms the sync positions of the drive module with Id index + 1.</summary>
        public int SyncSoftware(int index)
        {
            XElement state = ControllerState.Load();
            XElement driveModule = ControllerState.Find(state, "DriveModule", "Id", index + 1);
            if (driveModule == null || !File.Exists(ConfigFile) || !new global::DRAVEVIO.Robotics.Safety.SafetyConfiguration(ConfigFile)
                .DriveModules.Any(d => d.Id == index + 1 && d.SyncCheck != null))
            {
                return Failed(0xAB07);
            }
            driveModule.SetAttributeValue("Synchronized", true);
            ControllerState.Save(state, "drive module " + (index + 1) + " synchronized");
            return 1;
        }

        public int GetSafetySupervisionStatus(short driveModuleId, bool update, ref SupervisionStatus status)
        {
            XElement driveModule = ControllerState.Find(ControllerState.Load(), "DriveModule", "Id", driveModuleId);
            if (driveModule == null)
            {
                return Failed(0xAB07);
            }
            status = new SupervisionStatus { IsSynchronized = (bool?)driveModule.Attribute("Synchronized") ?? false };
            return 1;
        }

        public void RequestMaster()
        {
        }

        public void ReleaseMaster()
        {
        }

        public void Restart()
        {
            Console.WriteLine("controller: restart");
        }
    }

    /// <summary>The controller's file system; controller paths are paths under the system folder.</summary>
    public class FileSystem : IDisposable
    {
        public string CurrentDirectory
        {
            get { return ControllerState.SystemPath + "/HOME"; }
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public void RemoveFile(string path)
        {
            File.Delete(path);
        }

        /// <summary>Copies a controller file to a local path, making the local folder when missing.</summary>
        public void GetFileUsingPath(string path, string localPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            File.Copy(path, localPath, true);
        }

        public void RenameFile(string path, string newPath)
        {
            File.Move(path, newPath);
        }

        public void SaveFile(string localPath, string path)
        {
            File.Copy(localPath, path, true);
        }

        public void Dispose()
        {
        }
    }
}

namespace DRAVEVIO.Robotics.Dcl.Base
{
    public class EventMessage : EventArgs
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Consequences { get; set; }
    }

    /// <summary>The controller's event log: raises NewMsg from its own thread for each entry added to the state.</summary>
    public class EventLog : IDisposable
    {
        private bool _disposed;

        public EventLog()
        {
            int seen = ControllerState.Load().Elements("Event").Count();
            ControllerState.Watch(delegate
            {
                List<XElement> events = ControllerState.Load().Elements("Event").ToList();
                for (; seen < events.Count; seen++)
                {
                    EventHandler handler = NewMsg;
                    if (handler != null)
                    {
                        handler(this, new EventMessage
                        {
                            Id = ControllerState.Get(events[seen], "Id"),
                            Title = ControllerState.Get(events[seen], "Title"),
                            Consequences = ControllerState.Get(events[seen], "Consequences")
                        });
                    }
                }
            }, delegate { return _disposed; });
        }

        public event EventHandler NewMsg;

        public void Dispose()
        {
            _disposed = true;
        }
    }
}

namespace DRAVEVIO.Robotics.Dcl.Motion
{
    public enum CBCTestResult { Ok, Warning, Error, NotTested, Unknown }

    public enum CBCStatus { Ok, PreWarning, RequireCBC, NotInitialized, Unknown }

    public class CBCState
    {
        public int NextCBC { get; set; }
        public CBCTestResult TestResult { get; set; }
        public CBCStatus Status { get; set; }
    }

    public class MotionSystem : IDisposable
    {
        /// <summary>The cyclic brake check state of the drive module with Id index + 1.</summary>
        public int GetCBCState(int index, ref CBCState state)
        {
            XElement driveModule = ControllerState.Find(ControllerState.Load(), "DriveModule", "Id", index + 1);
            if (driveModule == null)
            {
                return SafetyController.Failed(0xAB03);
            }
            state.NextCBC = (int?)driveModule.Attribute("NextCBC") ?? 0;
            state.TestResult = ControllerState.Parse(ControllerState.Get(driveModule, "TestResult"), CBCTestResult.Unknown);
            state.Status = ControllerState.Parse(ControllerState.Get(driveModule, "CBCStatus"), CBCStatus.Unknown);
            return 1;
        }

        public void Dispose()
        {
        }
    }

    public class MechUnitInfo
    {
        public static MechUnitInfo CreateFromName(string name)
        {
            return new MechUnitInfo();
        }
    }

    public class MechUnit : IDisposable
    {
        public MechUnit(MechUnitInfo info)
        {
        }

        public void Dispose()
        {
        }
    }
}
