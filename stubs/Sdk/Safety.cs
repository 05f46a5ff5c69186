// Stand-in for the safety configuration library (DRAVEVIO.Robotics.Safety): reads a safety configuration
// file (sc_cfg.xml) whose elements and attributes are named like the members below.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.Robotics.Safety
{
    /// <summary>
    /// Builds drive modules and stop functions from the DriveModule and StopFunction children of
    /// the file's root element. A missing SyncCheck or CyclicBrakeCheck element leaves that
    /// property null. Construction throws when an Id, JointId, Position, TestInterval or
    /// RotatingMove attribute is missing, or when a Robot, Joint, Transmission or PhysicalInput
    /// element is missing.
    /// </summary>
    public class SafetyConfiguration
    {
        public SafetyConfiguration(string path)
        {
            XElement root = XElement.Load(path);
            DriveModules = root.Elements("DriveModule").Select(e => new DriveModule(e)).ToList();
            StopFunctions = root.Elements("StopFunction").Select(e => new StopFunction(e)).ToList();
        }

        public List<DriveModule> DriveModules { get; private set; }
        public List<StopFunction> StopFunctions { get; private set; }
    }

    public class DriveModule
    {
        internal DriveModule(XElement e)
        {
            Id = (int)e.Attribute("Id");
            Robot = new Robot { Name = (string)e.Element("Robot").Attribute("Name") };
            if (e.Element("SyncCheck") != null)
            {
                SyncCheck = new SyncCheck
                {
                    SyncPositions = e.Element("SyncCheck").Elements("SyncPosition").Select(p => new SyncPosition
                    {
                        JointId = (int)p.Attribute("JointId"),
                        Position = (double)p.Attribute("Position")
                    }).ToList()
                };
            }
            if (e.Element("CyclicBrakeCheck") != null)
            {
                CyclicBrakeCheck = new CyclicBrakeCheck { TestInterval = (int)e.Element("CyclicBrakeCheck").Attribute("TestInterval") };
            }
            ExternalAxis = e.Elements("ExternalAxis").Select(a => new ExternalAxis
            {
                Name = (string)a.Attribute("Name"),
                Joint = new Joint
                {
                    JointId = (int)a.Element("Joint").Attribute("JointId"),
                    Transmission = new Transmission { RotatingMove = (bool)a.Element("Joint").Element("Transmission").Attribute("RotatingMove") }
                }
            }).ToList();
        }

        public int Id { get; private set; }
        public Robot Robot { get; private set; }
        public SyncCheck SyncCheck { get; private set; }
        public CyclicBrakeCheck CyclicBrakeCheck { get; private set; }
        public List<ExternalAxis> ExternalAxis { get; private set; }
    }

    public class Robot
    {
        public string Name { get; set; }
    }

    public class SyncCheck
    {
        public List<SyncPosition> SyncPositions { get; set; }
    }

    /// <summary>Position in rad (rotating axis) or m (linear axis).</summary>
    public class SyncPosition
    {
        public int JointId { get; set; }
        public double Position { get; set; }
    }

    public class CyclicBrakeCheck
    {
        /// <summary>Hours between brake checks.</summary>
        public int TestInterval { get; set; }
    }

    public class ExternalAxis
    {
        public string Name { get; set; }
        public Joint Joint { get; set; }
    }

    public class Joint
    {
        public int JointId { get; set; }
        public Transmission Transmission { get; set; }
    }

    public class Transmission
    {
        public bool RotatingMove { get; set; }
    }

    public class StopFunction
    {
        internal StopFunction(XElement e)
        {
            Id = (int)e.Attribute("Id");
            Name = (string)e.Attribute("Name");
            PhysicalInput = new PhysicalInput { SignalName = (string)e.Element("PhysicalInput").Attribute("SignalName") };
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public PhysicalInput PhysicalInput { get; private set; }
    }

    public class PhysicalInput
    {
        public string SignalName { get; set; }
    }
}
