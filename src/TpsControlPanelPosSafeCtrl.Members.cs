/*
 * Holds the shared state of a dialog that builds one of two screens, chosen by which options the
 * controller reports: the SafeMove screen or the PSC screen. The constructor creates three
 * one-second UI timers and runs the chosen screen's setup. Only after that does it subscribe to
 * event-log and reflector messages, so those handlers start once a screen exists. The safety
 * controller and motion system objects are created lazily and reused, and every UAS check in this
 * part goes through IsGranted. CreateMainModule and DeleteMainModule share _mainModuleMechUnits: a
 * unit is recorded when a load succeeds, so the delete pass later finds the same task again by
 * name.
 */
namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DRAVEVIO.Robotics.Controllers.IOSystemDomain;
    using DRAVEVIO.Robotics.Dcl;
    using DRAVEVIO.Robotics.Dcl.Base;
    using DRAVEVIO.Robotics.Dcl.Motion;
    using DRAVEVIO.Robotics.Taf.Base;
    using DRAVEVIO.Robotics.Tps.Controls;
    using DRAVEVIO.Robotics.Tps.Resources;
    using DRAVEVIO.Robotics.Tps.Settings;
    using DRAVEVIO.Robotics.Tps.Windows.Forms;
    using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;
    using Task = DRAVEVIO.Robotics.Controllers.RapidDomain.Task;

    /// <summary>
    /// The fields, the constructor and the helpers that the other parts of the applet use.
    /// </summary>
    public partial class TpsControlPanelPosSafeCtrl : GTPUMasterDialog, ITacSetup
    {
        #region Constants
        private const int LISTVIEW_OFFSET = 120;
        private const int _labelMargins = 16;
        private const string _LED_GRAY = "tpu-led-gray.png";
        private const string _LED_RED = "tpu-led-red.png";
        private const string _LED_GREEN = "tpu-led-green.png";
        private const string _LED_YELLOW = "tpu-led-yellow.png";
        private const string _CBC_ROUTINE_NAME = "CyclicBrakeCheck";
        /// <summary>
        /// This one name serves three purposes: the temporary file's base name, the MODULE name
        /// written into that file, and the name DeleteMainModule removes by. Changing it changes
        /// all three together.
        /// </summary>
        private const string _MAIN_MODULE_NAME = "PosSafeCtrlMain";
        #endregion

        #region Private_Fields
        private DRAVEVIO.Robotics.Dcl.Controller _dclController;
        private DRAVEVIO.Robotics.Controllers.Controller _controller;
        private SafetyController _dclSafetyController;
        private MotionSystem _dclMotion;
        private DRAVEVIO.Robotics.Dcl.FileSystem _dclFilesystem;
        private object _dclIOConfiguration;
        private DRAVEVIO.Robotics.Dcl.SafetyConfiguration _dclSafetyConfiguration;
        private DRAVEVIO.Robotics.Safety.SafetyConfiguration _safetyConfiguration;
        private EventLog _eventLog;
        private TpsResourceManager _tpsRM;
        private TpsFPSystemSettings _fpSystemSettings;
        private string _strUASViewLevel;
        private string _systemPath;
        private UASGrant _grantSafetyConfig;
        /// <summary>
        /// The lists are created here rather than in the constructor, so they are never null, even
        /// before either screen's setup has run.
        /// </summary>
        private List<string> _checksumList = new List<string>();
        private List<DigitalSignal> _stopSignals = new List<DigitalSignal>();
        private bool _bDirty;
        private string _modePresentStatus = string.Empty;
        private string _modePreviousStatus = string.Empty;
        private string _srcPath;
        private string _destPath;
        private int _syncUpdateCounter;
        private MechUnit _activeMechUnit;
        private ConfigFileCtrlViewer _configFileViewer;
        private object _jointStates;
        private double[] _jointValues;
        private double[] _tempJointValues;
        /// <summary>
        /// Names of mechanical units whose motion task received the main module. An entry is added
        /// only after a successful load. DeleteMainModule walks this list and then clears it. A
        /// unit loaded twice appears twice and is visited twice.
        /// </summary>
        private List<string> _mainModuleMechUnits = new List<string>();
        private int _selectedDriveModuleId = -1;
        /// <summary>
        /// The timers are System.Windows.Forms timers, so their Tick handlers run on the UI thread.
        /// The constructor creates them and wires their handlers but does not start them.
        /// </summary>
        private System.Windows.Forms.Timer _timerCBC;
        private System.Windows.Forms.Timer _timerUpdateSyncInfo;
        private System.Windows.Forms.Timer _timerStopFunction;

        // PSC screen
        private TpsCtrlNumPadWrapper _NumPad;
        private ListView _lviewPSCUnits;
        private ColumnHeader _columnPSCUnitID;
        private ColumnHeader _columnPSCStatus;
        private ColumnHeader _columnPIN;
        private TpsLabel _numSignLabel;
        private TpsLabel _numSignValueLabel;
        private TpsLabel _lblDescription;
        private TpsLabel _lblAction;
        private System.Windows.Forms.TextBox _tbxChangeValue;
        private System.Windows.Forms.Panel _pnlHide;
        private System.Windows.Forms.Label _lblHide;
        private MenuItem _ok;
        private MenuItem _cancel;
        private MenuItem _cmdView;

        // SafeMove screen
        private MainMenu _mainMenu;
        private MenuItem _cmdBarLoadItem;
        private MenuItem _menuDriveModules;
        private TabControl _tabControlSafetyController;
        private TabPage _tabPageSafetyConfigurationInfo;
        private TabPage _tabPageSafetyMode;
        private TabPage _tabPageSyncPositions;
        private TabPage _tabPageCBC;
        private TabPage _tabPageStopStatus;
        private GroupBox _groupBoxSafetyConfigurationInformation;
        private GroupBox _groupBoxSafetyStatus;
        private GroupBox _groupBoxSafetyLockedInformation;
        private GroupBox _groupBoxSafetyValidatedInformation;
        private TextBox _txtSafetyUniqueNameValue;
        private TextBox _txtSafetyUniqueNameHeader;
        private TextBox _txtSafetyConfigDateAndTimeValue;
        private TextBox _txtSafetyConfigDateAndTimeHeader;
        private TextBox _txtSafetyVersionValue;
        private TextBox _txtSafetyVersionHeader;
        private TextBox _txtSafetyCreatedByValue;
        private TextBox _txtSafetyCreatedByHeader;
        private TextBox _txtSafetyCheckSumValue;
        private TextBox _txtSafetyCheckSumHeader;
        private TextBox _txtSafetyLockedByValue;
        private TextBox _txtSafetyLockedByHeader;
        private TextBox _txtSafetyLockedDateAndTimeValue;
        private TextBox _txtSafetyLockedDateAndTimeHeader;
        private TextBox _txtSafetyValidatedByValue;
        private TextBox _txtSafetyValidatedByHeader;
        private TextBox _txtSafetyValidatedDateAndTimeValue;
        private TextBox _txtSafetyValidatedDateAndTimeHeader;
        private TextBox _txtModeError;
        private System.Windows.Forms.CheckBox _checkBoxSafetyValidate;
        private System.Windows.Forms.CheckBox _checkBoxSafetyLock;
        private System.Windows.Forms.RadioButton _radioButtonServiceMode;
        private System.Windows.Forms.RadioButton _radioButtonCommissioningMode;
        private System.Windows.Forms.RadioButton _radioButtonSafetySupervisionMode;
        private TpsLabel _tpsLabelModeDetails;
        private TpsLabel _tpsLabelCurrentDriveModuleSync;
        private TpsLabel _tpsLabelSyncDetails;
        private TpsLabel _tpsLabelSyncStatus;
        private PictureBox _picLED_SyncStatus;
        private ListView _listViewSyncPositionDetails;
        private ColumnHeader _columnHeaderJointIds;
        private ColumnHeader _columnHeaderSyncPositions;
        private ColumnHeader _columnHeaderActualPositions;
        private GroupBox _groupBoxCBCDrive1;
        private GroupBox _groupBoxCBCDrive2;
        private TpsLabel _txtStatusBrakeCheck1;
        private TpsLabel _txtResultLastCheck1;
        private TpsLabel _lblStatusBrakeCheck1;
        private TpsLabel _lblResultLastCheck1;
        private TpsLabel _txtNextCBC1;
        private TpsLabel _lblNextCBC1;
        private TpsLabel _txtBrakeInterval1;
        private TpsLabel _lblBrakeInterval1;
        private PictureBox _picLED_BrakeStatus1;
        private PictureBox _picLED_BrakeResult1;
        private TpsLabel _txtStatusBrakeCheck2;
        private TpsLabel _txtResultLastCheck2;
        private TpsLabel _lblStatusBrakeCheck2;
        private TpsLabel _lblResultLastCheck2;
        private TpsLabel _txtNextCBC2;
        private TpsLabel _lblNextCBC2;
        private TpsLabel _txtBrakeInterval2;
        private TpsLabel _lblBrakeInterval2;
        private PictureBox _picLED_BrakeStatus2;
        private PictureBox _picLED_BrakeResult2;
        private TpsLabel _lblStopFunctionName1;
        private TpsLabel _lblStopFunctionName2;
        private TpsLabel _lblStopFunctionName3;
        private TpsLabel _lblStopFunctionName4;
        private TpsLabel _lblStopFunctionName5;
        private TpsLabel _lblStopFunctionName6;
        private TpsLabel _lblStopFunctionName7;
        private TpsLabel _lblStopFunctionName8;
        private PictureBox _picLED_Status1;
        private PictureBox _picLED_Status2;
        private PictureBox _picLED_Status3;
        private PictureBox _picLED_Status4;
        private PictureBox _picLED_Status5;
        private PictureBox _picLED_Status6;
        private PictureBox _picLED_Status7;
        private PictureBox _picLED_Status8;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the SafeMove screen when the controller has a SafeMove option, else the PSC screen.
        /// </summary>
        public TpsControlPanelPosSafeCtrl()
        {
            // the largest whole number that the "{0,10:0.00}" format shows within its width
            _largeNr = 9999999;

            // All three timers get a 1000 ms interval, so once started each one ticks about once a
            // second.
            _timerUpdateSyncInfo = new System.Windows.Forms.Timer();
            _timerUpdateSyncInfo.Interval = 1000;
            _timerUpdateSyncInfo.Tick += OnUpdateSyncInfoTimerTick;
            _timerStopFunction = new System.Windows.Forms.Timer();
            _timerStopFunction.Interval = 1000;
            _timerStopFunction.Tick += OnStopFunctionTimerTick;
            _timerCBC = new System.Windows.Forms.Timer();
            _timerCBC.Interval = 1000;
            _timerCBC.Tick += OnCBCTimerTick;

            // Reading this property creates the SafetyController on first use through
            // DclSafetyController. Both branches set up their screen before the subscriptions
            // below.
            if (IsSafeMoveController)
            {
                DRAVEVIOSafetyInit();
                UpdateDriveModuleInfo();
                SetActiveMechUnit();
                UpdateTabPageAvailability();
            }
            else
            {
                DRAVEVIOInit();
                GetPSCStatus();
            }

            // The event log and the reflector are subscribed only after either branch has run.
            // Because of this, OnReflectorMessage tests _tabControlSafetyController only after
            // screen setup has run.
            _eventLog = new EventLog();
            _eventLog.NewMsg += OnEventLogNewMsg;
            // Messages in the "TpsControlPanelPosSafeCtrl" category are routed to
            // OnReflectorMessage.
            TafReflector.SubscribeCategory(null, OnReflectorMessage, new string[] { "TpsControlPanelPosSafeCtrl" });
        }
        #endregion

        #region Private_Properties
        /// <summary>
        /// Created on first read and kept for the dialog's lifetime. IsSafeMoveController and
        /// IsGranted both query the controller through this property.
        /// </summary>
        private SafetyController DclSafetyController
        {
            get
            {
                if (_dclSafetyController == null)
                {
                    _dclSafetyController = new SafetyController();
                }
                return _dclSafetyController;
            }
        }

        /// <summary>
        /// Created lazily, in the same way as DclSafetyController, and reused on later reads.
        /// </summary>
        private MotionSystem DclMotion
        {
            get
            {
                if (_dclMotion == null)
                {
                    _dclMotion = new MotionSystem();
                }
                return _dclMotion;
            }
        }

        /// <summary>
        /// Whether the controller has a SafeMove option, and so the SafeMove screen and its actions rather than the PSC ones.
        /// </summary>
        private bool IsSafeMoveController
        {
            get
            {
                // The property is true as soon as one of the three option names is present.
                // Because || stops at the first true result, later options are queried only when
                // earlier ones are absent. Each read queries the controller again, since the
                // result is not cached.
                return DclSafetyController.IsOptionPresent("SAFEMOVEPRO") ||
                    DclSafetyController.IsOptionPresent("SAFEMOVEBASIC") ||
                    DclSafetyController.IsOptionPresent("PROFISAFEFD");
            }
        }

        /// <summary>
        /// The id of the chosen drive module, -1 until one is chosen.
        /// </summary>
        private int SelectedDriveModuleId
        {
            get { return _selectedDriveModuleId; }
            set { _selectedDriveModuleId = value; }
        }

        /// <summary>
        /// This property and the three below it query UAS rights on every read. A rights change
        /// therefore shows up the next time a property is read.
        /// </summary>
        private bool IsSafetyLockGranted
        {
            get { return IsGranted("UAS_SAFETY_LOCK"); }
        }

        private bool IsSafetyServicesGranted
        {
            get { return IsGranted("UAS_SAFETY_SERVICES"); }
        }

        private bool IsSafetySynchronizationGranted
        {
            get { return IsGranted("UAS_SAFETY_SYNCHRONIZATION"); }
        }

        private bool IsCommissioningModeGranted
        {
            get { return IsGranted("UAS_SAFETY_COMMISSIONING_MODE"); }
        }
        #endregion

        #region Private_Methods
        /// <summary>
        /// Whether the current user holds the UAS grant, checked as DRAVEVIOInit checks UAS_SAFETY_CONFIG.
        /// </summary>
        private bool IsGranted(string grantName)
        {
            // The check is true only when a grant comes back and its Name matches the requested
            // name exactly, using the case-sensitive == comparison. For example, a null result for
            // "UAS_SAFETY_LOCK" gives false, and so does a grant with a different name.
            UASGrant grant = DclSafetyController.CheckUASRights(grantName);
            return grant != null && grant.Name == grantName;
        }

        /// <summary>
        /// Gets the RAPID task of the mechanical unit.
        /// </summary>
        /// <param name="mechUnitName">name of the mechanical unit</param>
        /// <returns>the task, or null when no task has that mechanical unit</returns>
        private Task GetMotionTask(string mechUnitName)
        {
            // The first task whose MechanicalUnit equals the name is kept. Every other task,
            // including any later match, is disposed, so the caller owns the returned task and
            // must dispose it.
            Task motionTask = null;
            // A new controller object is opened for each call and disposed at the end of the using
            // block. The returned task is used after that.
            using (var controller = new DRAVEVIO.Robotics.Controllers.Controller())
            {
                foreach (Task task in controller.Rapid.GetTasks())
                {
                    // The == comparison is exact string equality, so the first matching task wins
                    // and the motionTask check keeps later matches from replacing it.
                    if (motionTask == null && task.MechanicalUnit == mechUnitName)
                    {
                        motionTask = task;
                    }
                    else
                    {
                        task.Dispose();
                    }
                }
            }
            return motionTask;
        }

        /// <summary>
        /// Loads a module with a main routine into the motion task of the current drive module.
        /// </summary>
        private void CreateMainModule()
        {
            // The mechanical unit is the robot of the current drive module. Its name is both the
            // lookup key for the task and the entry recorded for DeleteMainModule.
            string mechUnitName = GetCurrentDriveModule().Robot.Name;
            Task task = GetMotionTask(mechUnitName);
            // When no task has this unit, the method returns without loading anything and without
            // recording the unit, so DeleteMainModule will not touch it.
            if (task == null)
            {
                return;
            }
            try
            {
                // The file is written to the temp folder as PosSafeCtrlMain.sys. WriteAllText
                // overwrites any earlier copy.
                string moduleFile = Path.Combine(Path.GetTempPath(), _MAIN_MODULE_NAME + ".sys");
                // The text is a system module containing only an empty PROC main, which gives the
                // task a main routine.
                File.WriteAllText(moduleFile, "MODULE " + _MAIN_MODULE_NAME + "(SYSMODULE)\n  PROC main()\n  ENDPROC\nENDMODULE\n");
                // If LoadModuleFromFile throws, the file is not deleted and the unit is not
                // recorded. The exception propagates after the finally block disposes the task.
                task.LoadModuleFromFile(moduleFile);
                File.Delete(moduleFile);
                // The unit is recorded only after the load and the file deletion both succeed.
                // DeleteMainModule then removes the module only where it was actually loaded.
                _mainModuleMechUnits.Add(mechUnitName);
            }
            finally
            {
                // The task returned by GetMotionTask belongs to this method, so it is disposed
                // whether the load succeeded or not.
                task.Dispose();
            }
        }

        /// <summary>
        /// Removes the module from every task that CreateMainModule loaded it into.
        /// </summary>
        private void DeleteMainModule()
        {
            foreach (string mechUnitName in _mainModuleMechUnits)
            {
                // Tasks are not kept between calls, so each one is looked up again by unit name. A
                // unit whose task can no longer be found is skipped.
                Task task = GetMotionTask(mechUnitName);
                if (task != null)
                {
                    // If DeleteModule throws, the loop stops there. That task is not disposed, and
                    // the list is not cleared, so its entries remain for a later call.
                    task.DeleteModule(_MAIN_MODULE_NAME);
                    task.Dispose();
                }
            }
            // The list is cleared even for skipped units. A second call therefore does nothing
            // until CreateMainModule records a unit again.
            _mainModuleMechUnits.Clear();
        }

        /// <summary>
        /// Refreshes what the current tab shows, on the UI thread.
        /// </summary>
        private void OnReflectorMessage(object sender, EventArgs e)
        {
            // Invoke runs the refresh on the thread that owns the dialog and waits for it to
            // finish. A non-null tab control means the SafeMove screen was built, so the
            // tab-change handler is rerun with the message's sender and args to redraw the current
            // tab. Otherwise the PSC status is fetched again.
            if (_tabControlSafetyController != null)
            {
                Invoke(new EventHandler(OnTabControlSafetyControllerSelectedIndexChanged), new object[] { sender, e });
            }
            else
            {
                Invoke(new System.Windows.Forms.MethodInvoker(GetPSCStatus));
            }
        }
        #endregion
    }
}
