// Stand-in for the robot controller as the controller API (DRAVEVIO.Robotics.Controllers and its RAPID, IO
// and file system domains) sees it. A plain stand-in over the same state.xml as Dcl.cs: RAPID tasks with
// their modules, routines and joint targets, IO signals, files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Controllers.IOSystemDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics.Dcl;

namespace DRAVEVIO.Robotics.Controllers
{
    public class Controller : IDisposable
    {
        public Rapid Rapid { get { return new Rapid(); } }

        public IOSystem IOSystem { get { return new IOSystem(); } }

        public FileSystemDomain.FileSystem FileSystem { get { return new FileSystemDomain.FileSystem(); } }

        public void Dispose()
        {
        }
    }
}

namespace DRAVEVIO.Robotics.Controllers.FileSystemDomain
{
    public class FileSystem : IDisposable
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public void GetFile(string path, string localPath)
        {
            File.Copy(path, localPath, true);
        }

        public void Dispose()
        {
        }
    }
}

namespace DRAVEVIO.Robotics.Controllers.IOSystemDomain
{
    public class IOSystem
    {
        /// <summary>The signal of that name, or null when the controller has none.</summary>
        public Signal GetSignal(string name)
        {
            return ControllerState.Find(ControllerState.Load(), "Signal", "Name", name) != null ? new DigitalSignal(name) : null;
        }
    }

    public class Signal : IDisposable
    {
        internal Signal(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void Dispose()
        {
        }
    }

    public class DigitalSignal : Signal
    {
        internal DigitalSignal(string name) : base(name)
        {
        }

        /// <summary>The signal's value as the controller has it now.</summary>
        public float Value
        {
            get { return (float)ControllerState.Find(ControllerState.Load(), "Signal", "Name", Name).Attribute("Value"); }
        }
    }
}

namespace DRAVEVIO.Robotics.Controllers.RapidDomain
{
    public enum ExecutionStatus { Stopped, Running }

    public enum ExecutionState { Stopped, Running }

    public enum ExecutionType { Cycle, Continuous }

    public enum TaskType { Normal, Static, SemiStatic }

    public class RobJoint
    {
        public double Rax_1, Rax_2, Rax_3, Rax_4, Rax_5, Rax_6;
    }

    public class ExtJoint
    {
        public double Eax_a, Eax_b, Eax_c, Eax_d, Eax_e, Eax_f;
    }

    /// <summary>Joint positions in degrees (rotating axes) or mm (linear axes).</summary>
    public class JointTarget
    {
        public RobJoint RobAx = new RobJoint();
        public ExtJoint ExtAx = new ExtJoint();
    }

    public class Rapid
    {
        public ExecutionStatus ExecutionStatus
        {
            get { return ControllerState.Parse(ControllerState.Get(ControllerState.Load(), "ExecutionStatus"), ExecutionStatus.Stopped); }
        }

        public Task[] GetTasks()
        {
            return ControllerState.Load().Elements("Task").Select(e => new Task(ControllerState.Get(e, "Name"))).ToArray();
        }
    }

    public class Routine : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class Module : IDisposable
    {
        private readonly List<string> _routines;

        internal Module(List<string> routines)
        {
            _routines = routines;
        }

        /// <summary>The routine of that name, or null when the module has none.</summary>
        public Routine GetRoutine(string name)
        {
            return _routines.Contains(name) ? new Routine() : null;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A RAPID task of the state: its mechanical unit, modules and routines, joint target, execution.</summary>
    public class Task : IDisposable
    {
        private readonly string _name;

        internal Task(string name)
        {
            _name = name;
        }

        private XElement Element(XElement state)
        {
            return ControllerState.Find(state, "Task", "Name", _name);
        }

        private string Get(string attribute)
        {
            return ControllerState.Get(Element(ControllerState.Load()), attribute);
        }

        public string MechanicalUnit { get { return Get("MechanicalUnit"); } }

        public TaskType TaskType { get { return ControllerState.Parse(Get("Type"), TaskType.Normal); } }

        public ExecutionType ExecutionType { get { return ControllerState.Parse(Get("ExecutionType"), ExecutionType.Cycle); } }

        public ExecutionState ExecutionState { get { return ControllerState.Parse(Get("ExecutionState"), ExecutionState.Stopped); } }

        public Module[] GetModules()
        {
            return Element(ControllerState.Load()).Elements("Module")
                .Select(m => new Module(m.Elements("Routine").Select(r => ControllerState.Get(r, "Name")).ToList())).ToArray();
        }

        private bool HasRoutine(string name)
        {
            return Element(ControllerState.Load()).Elements("Module").Elements("Routine").Any(r => ControllerState.Get(r, "Name") == name);
        }

        public JointTarget GetJointTarget()
        {
            XElement task = Element(ControllerState.Load());
            Func<string, double> axis = name => (double?)task.Attribute(name) ?? 0d;
            JointTarget target = new JointTarget();
            target.RobAx.Rax_1 = axis("Rax_1");
            target.RobAx.Rax_2 = axis("Rax_2");
            target.RobAx.Rax_3 = axis("Rax_3");
            target.RobAx.Rax_4 = axis("Rax_4");
            target.RobAx.Rax_5 = axis("Rax_5");
            target.RobAx.Rax_6 = axis("Rax_6");
            target.ExtAx.Eax_a = axis("Eax_a");
            target.ExtAx.Eax_b = axis("Eax_b");
            target.ExtAx.Eax_c = axis("Eax_c");
            target.ExtAx.Eax_d = axis("Eax_d");
            target.ExtAx.Eax_e = axis("Eax_e");
            target.ExtAx.Eax_f = axis("Eax_f");
            return target;
        }

        /// <summary>Loads a module file: its MODULE name and the PROCs in it.</summary>
        public void LoadModuleFromFile(string file)
        {
            XElement state = ControllerState.Load();
            XElement module = new XElement("Module");
            foreach (string line in File.ReadAllLines(file))
            {
                string[] words = line.Trim().Split(new[] { ' ', '(' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 1 && words[0] == "MODULE")
                {
                    module.SetAttributeValue("Name", words[1]);
                }
                else if (words.Length > 1 && words[0] == "PROC")
                {
                    module.Add(new XElement("Routine", new XAttribute("Name", words[1])));
                }
            }
            Element(state).Add(module);
            ControllerState.Save(state, _name + " loaded module " + ControllerState.Get(module, "Name"));
        }

        public void DeleteModule(string name)
        {
            XElement state = ControllerState.Load();
            Element(state).Elements("Module").Where(m => ControllerState.Get(m, "Name") == name).Remove();
            ControllerState.Save(state, _name + " deleted module " + name);
        }

        public void CancelRoutine()
        {
            XElement state = ControllerState.Load();
            Element(state).SetAttributeValue("ExecutionState", ExecutionState.Stopped);
            ControllerState.Save(state, _name + " cancelled its cycle");
        }

        public void ResetProgramPointer()
        {
            if (!HasRoutine("main"))
            {
                throw new GeneralException(_name + " has no main routine", null);
            }
            Console.WriteLine("controller: {0} program pointer to main", _name);
        }

        public void CallRoutine(string name)
        {
            if (!HasRoutine(name))
            {
                throw new GeneralException(_name + " has no routine " + name, null);
            }
            Console.WriteLine("controller: {0} calls routine {1}", _name, name);
        }

        public void Dispose()
        {
        }
    }
}
