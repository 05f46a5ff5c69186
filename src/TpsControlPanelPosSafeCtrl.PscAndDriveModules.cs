/*
 * Runs the safety-controller page of a teach pendant control panel: it builds the dialog, lists
 * the safety controller units with their status, reads each unit's checksum from controller files,
 * and opens the safety configuration file in a viewer. DRAVEVIOInit must run first, because it
 * creates _dclController, _systemPath, _tpsRM and the list view that the later methods use. The
 * loaded _safetyConfiguration and SelectedDriveModuleId are shared by GetCurrentDriveModule, the
 * drive module menu, the sync list, the active mechanical unit and the choice of tab pages.
 * Confirmation handlers start software sync or a brake-check routine on the controller.
 */
namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using DRAVEVIO.Robotics.Controllers;
    using DRAVEVIO.Robotics.Controllers.FileSystemDomain;
    using DRAVEVIO.Robotics.Controllers.RapidDomain;
    using DRAVEVIO.Robotics.Dcl;
    using DRAVEVIO.Robotics.Dcl.Motion;
    using DRAVEVIO.Robotics.Safety;
    using DRAVEVIO.Robotics.Taf.Base;
    using DRAVEVIO.Robotics.Tps.Controls;
    using DRAVEVIO.Robotics.Tps.Resources;
    using DRAVEVIO.Robotics.Tps.Settings;
    using DRAVEVIO.Robotics.Tps.Windows.Forms;
    using DRAVEVIO.Robotics.TpsLib.Configuration;
    using Math = System.Math;
    using Controller = DRAVEVIO.Robotics.Dcl.Controller;
    using SafetyConfiguration = DRAVEVIO.Robotics.Safety.SafetyConfiguration;
    using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
    using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;
    using ColumnHeader = DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader;
    using MenuItem = DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem;
    using TextBox = System.Windows.Forms.TextBox;
    using Panel = System.Windows.Forms.Panel;
    using Label = System.Windows.Forms.Label;
    using Task = DRAVEVIO.Robotics.Controllers.RapidDomain.Task;

    /// <summary>
    /// The Safe Control of the Control Panel of the TPS.
    /// </summary>
    public partial class TpsControlPanelPosSafeCtrl : GTPUMasterDialog, ITacSetup
    {
        #region Private_Fields
        /// <summary>
        /// Upper bound used by FormatNumber: a value greater than this is shown as an empty string
        /// instead of a number.
        /// </summary>
        private int _largeNr;
        #endregion

        #region Private_Methods

        /// <summary>
        /// FormatNumber.
        /// </summary>
        /// <param name="nr">System.Double.</param>
        /// <param name="format">System.String.</param>
        /// <returns>System.String.</returns>
        private string FormatNumber(double nr, string format)
        {
            // Starts from the format applied to zero, so any value whose magnitude is 0.001 or
            // less prints as zero, for example format "{0:F2}" with nr 0.0004 gives "0.00".
            string retVal = string.Format(format, 0);

            try
            {
                // Only values clearly away from zero get their own text, which keeps tiny noise
                // such as 1e-9 from showing up as an odd small number.
                if (Math.Abs(nr) > 0.001)
                {
                    // Overflow
                    if (nr > _largeNr)
                    {
                        // Blanks the cell so that a value above _largeNr does not fill the column;
                        // only values greater than the threshold are compared here.
                        retVal = string.Empty;
                    }
                    else
                    {
                        // Normal case, for example format "{0:F2}" with nr 12.345 gives "12.35"
                        // after the format's own rounding.
                        retVal = string.Format(format, nr);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "FormatNumber", ex);
            }

            // If formatting throws, the zero text set at the start is returned after the exception
            // is handed to ExceptionHelp.
            return retVal;
        }

        /// <summary>
        /// Gets the currently selected drive module
        /// </summary>
        /// <returns>currently selected drive module</returns>
        private DriveModule GetCurrentDriveModule()
        {
            // -1 means no drive module is selected; with that value or no loaded configuration the
            // search is skipped and null is returned.
            if (_safetyConfiguration != null && this.SelectedDriveModuleId != -1)
            {
                foreach (DriveModule driveModule in _safetyConfiguration.DriveModules)
                {
                    // Linear search by Id rather than by list position, so the result does not
                    // depend on the order of DriveModules.
                    if (driveModule.Id == this.SelectedDriveModuleId)
                    {
                        return driveModule;
                    }
                }
            }

            // Also reached when no module carries the selected Id; callers such as InitSyncInfo
            // treat null as nothing to show.
            return null;
        }

        /// <summary>
        /// Init the synchronization info tab page
        /// </summary>
        /// <returns>true if the synch infos where set</returns>
        private bool InitSyncInfo()
        {
            try
            {
                // Clears the list and sets the status LED to gray before any check, so a module
                // without sync data leaves an empty list and a gray LED rather than the previous
                // module's values.
                _listViewSyncPositionDetails.Items.Clear();
                _picLED_SyncStatus.Image = _tpsRM.GetImage(_LED_GRAY);
                // Uses SelectedDriveModuleId, so the menu handler must set the new Id before
                // calling this method.
                DriveModule driveModule = GetCurrentDriveModule();

                // no sync confgured
                if (driveModule == null || driveModule.SyncCheck == null || driveModule.SyncCheck.SyncPositions == null)
                {
                    // Any missing level (module, SyncCheck or its positions) counts as not
                    // configured and gives false without touching the timer or UpdateSyncInfo.
                    return false;
                }

                foreach (SyncPosition syncPosition in driveModule.SyncCheck.SyncPositions)
                {
                    var lviewItem = new ListViewItem(Convert.ToString(syncPosition.JointId));
                    // The joint id is kept in Tag as well as in the text, so later code can find a
                    // row's joint without parsing the cell text.
                    lviewItem.Tag = syncPosition.JointId;

                    double jointPosition = syncPosition.Position;

                    // The transmission type decides the display unit: rotating joints are stored
                    // in radians and track joints in meters; any other type is shown as stored.
                    TransmissionType transmissionType = GetTransmissionType(syncPosition.JointId);

                    // transform radian to degeee and meter to mm
                    if (transmissionType == TransmissionType.Rotating)
                    {
                        // For example 1.5708 rad becomes about 90.0 degrees through
                        // RadianToDegree.
                        jointPosition = RadianToDegree(jointPosition);
                    }
                    else if (transmissionType == TransmissionType.Track)
                    {
                        // Meters to millimeters, for example a track position of 0.25 becomes 250.
                        jointPosition *= 1000d;
                    }

                    // The second column holds the converted value with its unit text, and the
                    // third starts as "-".
                    lviewItem.SubItems.Add(GetJointValueWithUnit(syncPosition.JointId, jointPosition));
                    lviewItem.SubItems.Add("-");
                    _listViewSyncPositionDetails.Items.Add(lviewItem);
                }

                // Called only after every row exists, so the update step works on the full list.
                UpdateSyncInfo(true);
                return true;
            }
            catch (GeneralException ex)
            {
                ExceptionHelp.ReThrowException(this, "InitSyncInfo", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "InitSyncInfo", ex);
            }

            // Reached only when an exception was caught and not rethrown, so failure and "no sync
            // configured" both give false.
            return false;
        }

        /// <summary>
        /// Enables/disables the Timer for the Update.
        /// </summary>
        /// <param name="state">true if the timer should be enabled</param>
        private void EnableUpdateSyncInfoTimer(bool state)
        {
            // Turns the periodic sync info update on or off by enabling the timer.
            _timerUpdateSyncInfo.Enabled = state;
        }

        /// <summary>
        /// Initialize the UI.
        /// </summary>
        private void DRAVEVIOInit()
        {
            try
            {
                // The controller instance created here is used later for the PSC units, restart
                // and UAS checks, so this method must run before those.
                _dclController = new Controller();
                string resultInfo = null;
                // Fills _systemPath by reference; GetConfigFilePath and GetPSCFile build their
                // controller paths from it.
                _dclController.GetSystemPath(ref _systemPath, ref resultInfo);

                // check for UAS right "UAS_SAFETY_CONFIG"
                _grantSafetyConfig = _dclController.CheckUASRights("UAS_SAFETY_CONFIG");
                // The grant is kept only if its name matches the requested right exactly; any
                // other returned grant is cleared, so null means the user lacks the right.
                if (_grantSafetyConfig != null)
                {
                    if (_grantSafetyConfig.Name != "UAS_SAFETY_CONFIG")
                    {
                        _grantSafetyConfig = null;
                    }
                }

                _fpSystemSettings = new TpsFPSystemSettings(string.Empty);
                // The view level read here decides below whether an unauthorized user gets the
                // hiding panel.
                _strUASViewLevel = _fpSystemSettings.GetProperty("UASViewLevel", "level");
                _tpsRM = new TpsResourceManager();

                // create reference to the numpad wrapper class and add it to the form
                _NumPad = new TpsCtrlNumPadWrapper();
                // The numeric pad is added to the form itself, not to MainPanel, and is brought to
                // the front so it sits above the panel contents.
                this.Controls.Add(_NumPad);
                _NumPad.BringToFront();
                _NumPad.Visible = true;
                _NumPad.Enabled = false;
                // With point and sign switched off, the pad can enter only unsigned whole numbers.
                _NumPad.EnablePoint = false;
                _NumPad.EnableSign = false;
                _NumPad.Closed += OnNumPadClosed;

                // Aligns the pad with the top of MainPanel plus a 3 pixel offset and moves it one
                // pixel to the right.
                _NumPad.Top = this.MainPanel.Top + 3;
                _NumPad.Left += 1;

                this.Menu = new DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu();
                this.CancelItemEnabled = true;
                this.ActionItemEnabled = true;

                _lviewPSCUnits = new ListView();
                // The list fills the width left beside the pad, plus 2 pixels, and is 155 pixels
                // high.
                _lviewPSCUnits.Size = new Size(this.Width - _NumPad.Width + 2, 155);
                _lviewPSCUnits.Location = new Point(0, LISTVIEW_OFFSET);
                _lviewPSCUnits.View = View.Details;

                _lviewPSCUnits.ForeColor = Color.Green;
                _lviewPSCUnits.ShowSelection = true;
                _lviewPSCUnits.SelectionEnabledOverScrollbuttons = true;
                _lviewPSCUnits.ItemActivate += OnLviewPSCUnitsItemActivate;

                _columnPSCUnitID = new ColumnHeader();
                _columnPSCUnitID.Text = _tpsRM.GetString("VIEWCPPSC_TXT_SAFETY_CONTROLLER");
                // Integer division splits the width into two quarters for the unit id and one
                // quarter each for status and PIN, for example a width of 402 gives 402 / 4 = 100,
                // so the columns are 200, 100 and 100.
                _columnPSCUnitID.Width = _lviewPSCUnits.Width / 4 * 2;

                _columnPSCStatus = new ColumnHeader();
                _columnPSCStatus.Text = _tpsRM.GetString("VIEWCPPSC_TXT_STATUS");
                _columnPSCStatus.Width = _lviewPSCUnits.Width / 4;

                _columnPIN = new ColumnHeader();
                _columnPIN.Text = _tpsRM.GetString("VIEWCPPSC_TXT_PIN");
                _columnPIN.Width = _lviewPSCUnits.Width / 4;

                _numSignLabel = new TpsLabel();
                // The signature caption sits 4 pixels below the list and its value 28 pixels below
                // it, both shifted by LISTVIEW_OFFSET like the list itself.
                _numSignLabel.Bounds = new Rectangle(8, (4 + _lviewPSCUnits.Height) + LISTVIEW_OFFSET, this.Width - _labelMargins, 20);
                _numSignLabel.Font = TpsFont.Font10b;
                _numSignLabel.Text = _tpsRM.GetString("VIEWCPPSC_TXT_NUMERICAL_SIGNATURE");

                _numSignValueLabel = new TpsLabel();
                _numSignValueLabel.Bounds = new Rectangle(8, (28 + _lviewPSCUnits.Height) + LISTVIEW_OFFSET, this.Width - _labelMargins, 20);
                _numSignValueLabel.Text = "-";
                _numSignValueLabel.Font = TpsFont.Font12b;

                this.MainPanel.Controls.Add(_numSignLabel);
                this.MainPanel.Controls.Add(_numSignValueLabel);

                _lviewPSCUnits.Columns.Add(_columnPSCUnitID);
                _lviewPSCUnits.Columns.Add(_columnPSCStatus);
                _lviewPSCUnits.Columns.Add(_columnPIN);

                _tbxChangeValue = new TextBox();
                _tbxChangeValue.Visible = false;
                _tbxChangeValue.Font = TpsFont.Font12b;
                _tbxChangeValue.Location = new Point(0, 0);
                _tbxChangeValue.Size = new Size(0, 0);
                // The hidden, zero-sized text box is the pad's target, so typed digits go there
                // and are read from it, not from a visible field.
                _NumPad.Target = _tbxChangeValue;

                _lblDescription = new TpsLabel();
                _lblDescription.WordWrap = true;
                _lblDescription.Bounds = new Rectangle(8, 8, 415, 60);
                _lblDescription.Font = TpsFont.Font12b;
                _lblDescription.Text = _tpsRM.GetString("VIEWCPPSC_TXT_DESCRIPTION");

                _lblAction = new TpsLabel();
                _lblAction.WordWrap = true;
                _lblAction.Bounds = new Rectangle(8, 72, 415, 40);
                _lblAction.Font = TpsFont.Font10b;
                _lblAction.Text = _tpsRM.GetString("VIEWCPPSC_TXT_ACTION");

                this.Icon = _tpsRM.GetImage("tpu-cpPosSafeCtrl16.png");

                // Menu index 0 is taken as the OK item and index 1 as Cancel; OK starts disabled.
                _ok = this.Menu.MenuItems[0];
                _ok.Enabled = false;

                _cancel = this.Menu.MenuItems[1];
                _cancel.Enabled = true;

                _cmdView = new MenuItem(_tpsRM.GetString("STBEVT_TXT_VIEW"));
                _cmdView.Click += OnCmdViewClick;
                // View starts disabled, so it cannot open a file before a unit has been listed.
                _cmdView.Enabled = false;

                this.Menu.MenuItems.Add(_cmdView);

                this.MainPanel.Controls.Add(_lviewPSCUnits);
                this.MainPanel.Controls.Add(_tbxChangeValue);
                this.MainPanel.Controls.Add(_lblDescription);
                this.MainPanel.Controls.Add(_lblAction);

                // UAS_SAFETY_CONFIG right
                if (_grantSafetyConfig == null)
                {
                    // view level hide
                    if (UASViewLevelTypes.Hide.ToString().Equals(_strUASViewLevel))
                    {
                        // Without the safety config right and with view level Hide, a white 640 by
                        // 390 panel with the not-authorized text covers the dialog content.
                        _pnlHide = new Panel();
                        _pnlHide.Size = new Size(640, 390);
                        _pnlHide.Location = new Point(0, 0);
                        _pnlHide.BackColor = Color.White;

                        _lblHide = new Label();
                        _lblHide.Size = new Size(540, 60);
                        _lblHide.Location = new Point(50, 50);
                        _lblHide.TextAlign = ContentAlignment.TopCenter;
                        _lblHide.Font = TpsFont.Font12b;
                        _lblHide.Text = _tpsRM.GetString("VIEWCPPSC_TXT_UAS_NOT_AUTHORIZED");

                        _pnlHide.Controls.Add(_lblHide);

                        this.Controls.Add(_pnlHide);
                        // Added to the form and brought to the front last, so it also covers the
                        // numeric pad added earlier.
                        _pnlHide.BringToFront();
                    }
                }
            }
            catch (GeneralException ex)
            {
                // GeneralException is passed on through ReThrowException, while every other
                // exception goes to GenerateException.
                ExceptionHelp.ReThrowException(this, "DRAVEVIOInit", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "DRAVEVIOInit", ex);
            }
        }

        /// <summary>
        /// The event handling method for the <see cref="DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem.Click"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnCmdViewClick(object sender, EventArgs e)
        {
            string configFilePath = null;

            // A SafeMove controller uses the single safety configuration file; otherwise the file
            // of the selected safety controller unit is shown.
            if (this.IsSafeMoveController)
            {
                // Returns null when the file is missing or could not be copied, which leads to the
                // warning below.
                configFilePath = GetConfigFilePath();

                if (string.IsNullOrEmpty(configFilePath))
                {
                    GTPUMessageBox.Show(
                            this,
                            null,
                            _tpsRM.GetString("VIEW_TXT_SAFETY_CONFIG_FILE_NOT_AVAILABLE"),
                            _tpsRM.GetString("COMMON_TXT_WARNING"),
                            MessageBoxIcon.Warning,
                            MessageBoxButtons.OK);

                    return;
                }
            }
            else
            {
                int selectedIndex = _lviewPSCUnits.SelectedIndex;
                // Unit numbers start at 1, so list row 0 maps to psc_user_1; copyPSC is false, so
                // only the path is built and no new copy is taken.
                configFilePath = GetPSCFile(selectedIndex + 1, false);

                // On Windows CE the path points to the local temp copy, which exists only if
                // GetPSCStatus has already copied it through GetPSCChecksum; on other platforms it
                // is the controller path itself.
                if (!File.Exists(configFilePath))
                {
                    GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEW_TXT_SAFETY_CONFIG_FILE_NOT_AVAILABLE"), _tpsRM.GetString("COMMON_TXT_WARNING"), MessageBoxIcon.Warning, MessageBoxButtons.OK);
                    return;
                }
            }

            // fix: 1200969
            if (_configFileViewer != null)
            {
                // Only one viewer is kept: an earlier one still open is disposed before a new one
                // replaces it.
                _configFileViewer.Dispose();
            }

            _configFileViewer = new ConfigFileCtrlViewer(configFilePath);
            _configFileViewer.Text = this.Text;
            // The close handler disposes the viewer and clears the field, so the next click starts
            // from null.
            _configFileViewer.Closed += OnConfigFileViewerClosed;
            _configFileViewer.ShowMe(this);
        }

        private void OnConfigFileViewerClosed(object sender, EventArgs e)
        {
            // Casts the sender to ConfigFileCtrlViewer, so this handler is meant only for the
            // viewer's Closed event.
            if (sender != null)
            {
                ((ConfigFileCtrlViewer)sender).Dispose();
                _configFileViewer = null;
                // Forces a collection right after the viewer is released, so its memory is freed
                // at once.
                GC.Collect();
            }
        }

        /// <summary>
        /// Gets the config file path.
        /// </summary>
        /// <returns>System.String.</returns>
        private string GetConfigFilePath()
        {
            string retVal = null;

            try
            {
                string configFileName = "sc_cfg";
                // For example with _systemPath "/hd0a/sys" this gives
                // "/hd0a/sys/internal/options/sc/sc_cfg.xml".
                string scfFile = string.Format("{0}/internal/options/sc/{1}.xml", _systemPath, configFileName);

                // Off Windows CE the controller path can be read directly; on Windows CE the file
                // is first copied into /temp.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    if (!File.Exists(scfFile))
                    {
                        // A missing file gives null, so callers can test with
                        // string.IsNullOrEmpty.
                        scfFile = null;
                    }

                    retVal = scfFile;
                }
                else
                {
                    string tempFile = string.Format(@"/temp/{0}.xml", configFileName);

                    // A stale copy is deleted first, so when the controller file is missing the
                    // method returns null instead of an old temp file.
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }

                    if (DclFilesystem.FileExists(scfFile))
                    {
                        // Copies the controller file to the local temp path and returns that local
                        // path.
                        DclFilesystem.GetFileUsingPath(scfFile, tempFile);
                        retVal = tempFile;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is only traced, and the method then returns whatever path was set
                // so far, usually null.
                ExceptionHelp.TraceHandledSystemExceptions(this, "GetConfigFilePath", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the PSC file from the controller.
        /// </summary>
        /// <param name="unitNo">Selected PSC unit number</param>
        /// <param name="copyPSC">if true will copy the file from the controller to the pc, if false will only get the path</param>
        /// <returns>Path to PSC file on current device</returns>
        private string GetPSCFile(int unitNo, bool copyPSC)
        {
            // Starts as the empty string, not null, so a failed copy returns "" to callers.
            string retVal = string.Empty;

            try
            {
                // For example unit 2 gives ".../internal/options/psc/psc_user_2.sxml" on the
                // controller.
                string pscFile = string.Format("{0}/internal/options/psc/psc_user_{1}.sxml", _systemPath, unitNo);

                // Off Windows CE the controller path is returned without checking that the file
                // exists.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    retVal = pscFile;
                }
                else
                {
                    // The local copy uses the .xml extension, for example /temp/psc_user_2.xml for
                    // unit 2.
                    string tempFile = string.Format(@"/temp/psc_user_{0}.xml", unitNo);

                    if (copyPSC)
                    {
                        // Deletes an old copy first, so a unit whose file is missing on the
                        // controller gives "" rather than an outdated checksum source.
                        if (File.Exists(tempFile))
                        {
                            File.Delete(tempFile);
                        }

                        // The file system object is disposed when the using block ends.
                        using (var fileSystem = _controller.FileSystem)
                        {
                            if (fileSystem.Exists(pscFile))
                            {
                                fileSystem.GetFile(pscFile, tempFile);
                                // The local path is returned only after a successful copy.
                                retVal = tempFile;
                            }
                        }
                    }
                    else
                    {
                        // Without copyPSC only the local temp path is returned; whether the file
                        // is there depends on an earlier copy.
                        retVal = tempFile;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.TraceHandledSystemExceptions(this, "GetPSCFile", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the PSC checksum.
        /// </summary>
        /// <param name="pscUnitNo">System.Int32.</param>
        /// <returns>System.String.</returns>
        private string GetPSCChecksum(int pscUnitNo)
        {
            string retVal = string.Empty;

            try
            {
                // Copies the file on Windows CE, so each call here refreshes the local copy used
                // later by the View command.
                string pscFile = this.GetPSCFile(pscUnitNo, true);

                // An empty path from GetPSCFile makes OpenRead throw; the catch below turns that
                // into an empty checksum.
                using (var fileStream = File.OpenRead(pscFile))
                {
                    using (XmlReader reader = XmlReader.Create(fileStream))
                    {
                        while (reader.Read())
                        {
                            // Stops at the first Seal element in document order; later Seal
                            // elements are ignored.
                            if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "Seal"))
                            {
                                // A Seal element without the CheckSumReadBack attribute also gives
                                // the empty string, never null.
                                retVal = reader.GetAttribute("CheckSumReadBack") ?? string.Empty;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing file, bad XML or a copy error is traced only, so the unit gets "" as
                // its checksum.
                ExceptionHelp.TraceHandledSystemExceptions(this, "GetPSCChecksum", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the PSC status from controller
        /// </summary>
        private void GetPSCStatus()
        {
            try
            {
                PSCUnit[] pscUnits;
                // The unit array from the controller drives the whole refresh; a null array would
                // throw and be handled by the catch blocks.
                _dclController.GetPSCUnits(out pscUnits);

                _lviewPSCUnits.Items.Clear();
                // Both collections are cleared together and filled in the same loop, so row i of
                // the list and _checksumList[i] always belong to the same unit.
                _checksumList.Clear();
                // With no units the list and checksum list stay empty.
                if (pscUnits.Length <= 0)
                {
                    return;
                }

                string pscID = null;
                string checksum = null;

                for (int i = 0; i < pscUnits.Length; i++)
                {
                    pscID = pscUnits[i].Id.ToString();
                    // The checksum is looked up by position plus one, not by the unit's Id, so the
                    // first listed unit reads psc_user_1.
                    checksum = this.GetPSCChecksum(i + 1);

                    _lviewPSCUnits.Items.Add(new ListViewItem(pscID));
                    // Two empty sub-items are added first, so SubItems[1] (status) and SubItems[2]
                    // (PIN) exist before they are set below.
                    _lviewPSCUnits.Items[i].SubItems.Add(new ListViewSubItem());
                    _lviewPSCUnits.Items[i].SubItems.Add(new ListViewSubItem());

                    _checksumList.Add(checksum);

                    // Tests the Error flag bit, so a status that has Error together with other
                    // flags still shows the unit as disabled.
                    if ((pscUnits[i].Status & PSCUnit.StatusType.Error) == PSCUnit.StatusType.Error)
                    {
                        _lviewPSCUnits.Items[i].SubItems[1].Text = _tpsRM.GetString("VIEWCPPSC_TXT_DISABLED");
                        _lviewPSCUnits.Items[i].SubItems[2].Text = string.Empty;
                        // The Tag text "NOT_OK" or "OK" records the state so the row's status can
                        // be read without the status column text.
                        _lviewPSCUnits.Items[i].Tag = "NOT_OK";
                    }
                    else
                    {
                        _lviewPSCUnits.Items[i].SubItems[1].Text = _tpsRM.GetString("VIEWCPPSC_TXT_ENABLED");
                        // An enabled unit shows the fixed text "xxxx" in the PIN column; a
                        // disabled unit shows nothing there.
                        _lviewPSCUnits.Items[i].SubItems[2].Text = "xxxx";
                        _lviewPSCUnits.Items[i].Tag = "OK";
                    }
                }
            }
            catch (GeneralException ex)
            {
                ExceptionHelp.ReThrowException(this, "GetPSCStatus", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "GetPSCStatus", ex);
            }
        }

        /// <summary>
        /// Warm starts the controller.
        /// </summary>
        private void WarmStartController(object sender, MessageBoxEventArgs e)
        {
            try
            {
                // Has the message box callback signature but does not read e, so it restarts the
                // controller whatever result the dialog returned.
                _dclController.Restart(Controller.RestartModeType.WarmStart);
            }
            catch (GeneralException ex)
            {
                ExceptionHelp.ReThrowException(this, "WarmStartController", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "WarmStartController", ex);
            }
        }

        /// <summary>
        /// Gets the safety configuration.
        /// </summary>
        /// <returns>an initialized safety configuration object</returns>
        private SafetyConfiguration GetSafetyConfiguration()
        {
            // Returns null when no configuration file can be found or copied; callers must check
            // before using it.
            SafetyConfiguration safetyConfiguration = null;

            // get the config file from the controller
            string systemConfigPath = GetConfigFilePath();

            // Builds the object only from a non-empty path, so a missing file never reaches the
            // SafetyConfiguration constructor.
            if (!string.IsNullOrEmpty(systemConfigPath))
            {
                // initialize the safety configuration
                safetyConfiguration = new SafetyConfiguration(systemConfigPath);
            }

            return safetyConfiguration;
        }

        /// <summary>
        /// Updates the the UI content and state depending on the current drive module info
        /// </summary>
        private void UpdateDriveModuleInfo()
        {
            // With no configuration loaded nothing is changed, including the menu.
            if (_safetyConfiguration != null)
            {
                // if not selected then select the first
                if (_safetyConfiguration.DriveModules.Count >= 1 && this.SelectedDriveModuleId == -1)
                {
                    // Picks the Id of the first listed module, for example 1, when none is
                    // selected yet and at least one exists.
                    this.SelectedDriveModuleId = _safetyConfiguration.DriveModules[0].Id;
                }

                if (CurrentTab() == Tabs.SYNC)
                {
                    // The selected-module caption is refreshed only while the sync tab is showing,
                    // and is hidden when there are no modules.
                    _tpsLabelCurrentDriveModuleSync.Visible = _safetyConfiguration.DriveModules.Count > 0;
                    _tpsLabelCurrentDriveModuleSync.Title = string.Format(
                        _tpsRM.GetString("VIEW_TXT_SYNC_SELECTED_DRIVE_MODULE").Trim(), this.SelectedDriveModuleId);
                }

                // configure the drive module menu
                if (_safetyConfiguration.DriveModules.Count > 1)
                {
                    // create the menu items once
                    if (_menuDriveModules.MenuItems.Count == 0)
                    {
                        // The items are created only while the menu is empty, so the item set
                        // reflects the modules seen on the first call and the check marks are then
                        // kept by the click handler.
                        foreach (DriveModule driveModule in _safetyConfiguration.DriveModules)
                        {
                            MenuItem item = new MenuItem(driveModule.Id.ToString());
                            item.Checked = driveModule.Id == this.SelectedDriveModuleId;
                            item.Click += OnDriveModuleMenuClick;
                            _menuDriveModules.MenuItems.Add(item);
                        }
                    }

                    // add the drive module menu
                    if (CurrentTab() == Tabs.SYNC)
                    {
                        // With more than one module the menu is shown only on the sync tab;
                        // Contains prevents adding the same menu twice.
                        if (!this.Menu.MenuItems.Contains(_menuDriveModules))
                        {
                            this.Menu.MenuItems.Add(_menuDriveModules);
                        }
                    }
                    else
                    {
                        // and remove the old one
                        if (this.Menu.MenuItems.Contains(_menuDriveModules))
                        {
                            // Removed again on any other tab so the menu never appears outside the
                            // sync page.
                            this.Menu.MenuItems.Remove(_menuDriveModules);
                        }
                    }
                }
                else
                {
                    // and remove the old one
                    if (this.Menu.MenuItems.Contains(_menuDriveModules))
                    {
                        // With one module or none there is nothing to choose, so the menu is
                        // removed on every tab.
                        this.Menu.MenuItems.Remove(_menuDriveModules);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the active mech unit according to the selected drive module
        /// </summary>
        private void SetActiveMechUnit()
        {
            // reset
            if (_safetyConfiguration == null)
            {
                // Without a configuration any earlier unit is dropped, by reference only.
                _activeMechUnit = null;
                return;
            }

            // Looks for the selected module; if none matches, the current _activeMechUnit is left
            // unchanged.
            foreach (DriveModule driveModule in _safetyConfiguration.DriveModules)
            {
                if (driveModule.Id == this.SelectedDriveModuleId)
                {
                    // create mechanical unit
                    try
                    {
                        // The mechanical unit is looked up by the robot name stored in the drive
                        // module.
                        MechUnitInfo mechunitInfo = MechUnitInfo.CreateFromName(driveModule.Robot.Name);

                        // The earlier unit is disposed before the new one is created, so only one
                        // is held at a time.
                        if (_activeMechUnit != null)
                        {
                            _activeMechUnit.Dispose();
                        }

                        _activeMechUnit = new MechUnit(mechunitInfo);
                    }
                    catch (Exception)
                    {
                        // If the lookup or the constructor fails, the field is null rather than
                        // pointing to the unit disposed above.
                        _activeMechUnit = null;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Called when the user clicks on one of the drive module menu items
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguemnets</param>
        private void OnDriveModuleMenuClick(object sender, EventArgs e)
        {
            // uncheck all menu items
            foreach (MenuItem item in _menuDriveModules.MenuItems)
            {
                // Clears every check mark first, so at most the clicked item ends up checked.
                item.Checked = false;
            }

            MenuItem menuItem;

            // check only the last selected menu item
            if (sender is MenuItem)
            {
                menuItem = (MenuItem)sender;
                try
                {
                    // The item text was made from driveModule.Id.ToString(), so parsing it gives
                    // back the module Id, for example "2" gives 2.
                    this.SelectedDriveModuleId = int.Parse(menuItem.Text);
                    menuItem.Checked = true;

                    // Update the UI
                    UpdateDriveModuleInfo();

                    // Only the open tab is refreshed: the sync list on SYNC, the brake check
                    // states on CBC, nothing on STOP.
                    if (CurrentTab() == Tabs.SYNC)
                    {
                        // init results
                        InitSyncInfo();
                    }
                    else if (CurrentTab() == Tabs.CBC)
                    {
                        UpdateCBCStates();
                    }
                }
                catch (Exception)
                {
                    // On failure the clicked item stays unchecked, and since all items were
                    // cleared above, no item is checked.
                    menuItem.Checked = false;
                }
            }
        }

        /// <summary>
        /// Checks the HResult from DCC call.
        /// </summary>
        /// <param name="hRes">System.Int32[].</param>
        /// <returns>System.Boolean.</returns>
        private bool CheckHResult(int[] hRes)
        {
            // An empty array has no entries to reject, so it counts as success.
            bool bResult = true;

            try
            {
                for (int i = 0; i < hRes.Length; i++)
                {
                    // Follows the HRESULT rule that any negative value is a failure, for example
                    // {0, 1, -2147467259} gives false at the third entry.
                    if (hRes[i] < 0)
                    {
                        bResult = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null array makes Length throw, which is caught here and reported as failure.
                bResult = false;
                ExceptionHelp.TraceHandledSystemExceptions(this, "CheckHResult", ex);
            }

            return bResult;
        }

        /// <summary>
        /// RadianToDegree.
        /// </summary>
        /// <param name="angle">Angle in radians</param>
        /// <returns>Angle in degrees</returns>
        private double RadianToDegree(double angle)
        {
            try
            {
                // Multiplies by 180/π, for example π/2 gives 90.0 and 1 rad about 57.2958.
                return angle * (180.0 / Math.PI);
            }
            catch (GeneralException ex)
            {
                ExceptionHelp.ReThrowException(this, "RadianToDegree", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "RadianToDegree", ex);
            }

            // Returned only when an exception was caught and not rethrown.
            return 0d;
        }

        /// <summary>
        /// Synchronize SW dialog result handling
        /// </summary>
        /// <param name="sender">message box sender</param>
        /// <param name="e">event args</param>
        private void ExecuteSyncConfirmDialogResult(object sender, MessageBoxEventArgs e)
        {
            try
            {
                // don't do anything if the result is not Yes
                if (e.DialogResult == DialogResult.Yes)
                {
                    // access parameters
                    int driveModuleId = this.GetCurrentDriveModule().Id - 1;
                    // Module Ids start at 1 while SyncSoftware takes a zero-based index, so module
                    // 1 is passed as 0; with no current module the Id access throws and goes to
                    // HandleException.
                    int status = this.DclSafetyController.SyncSoftware(driveModuleId);

                    // report the error
                    if (status < 0)
                    {
                        // Only a negative status is treated as an error and passed to
                        // ActOnErrorCode.
                        this.ActOnErrorCode(status);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including a missing drive module, goes to HandleException and
                // is not thrown on.
                ExceptionHelp.HandleException(this, "ExecuteSyncConfirmDialogResult", ex);
            }
        }

        /// <summary>
        /// CBC dialog result handling
        /// </summary>
        /// <param name="sender">message box sender</param>
        /// <param name="e">event args</param>
        private void ExecuteCBCConfirmDialogResult(object sender, MessageBoxEventArgs e)
        {
            // Declared outside the try so the finally block can dispose the task on every path,
            // including the early return.
            Task motionTask = null;

            try
            {
                // don't do anything if the result is not OK
                if (e.DialogResult == DialogResult.OK)
                {
                    // Get instance of motion task
                    motionTask = this.GetMotionTask(this.GetCurrentDriveModule().Robot.Name);

                    // no motion task
                    if (motionTask == null)
                    {
                        // Without a motion task for the robot nothing is started, and the finally
                        // block has nothing to dispose.
                        return;
                    }

                    // Create main() in system module if not exist
                    if (!this.RapidRoutineExists(motionTask, "main"))
                    {
                        // The main routine is created first when missing, before the task is
                        // stopped and the routine is called.
                        this.CreateMainModule();
                    }

                    // Stop the controller
                    if (motionTask.TaskType == TaskType.Normal)
                    {
                        if (motionTask.ExecutionType == ExecutionType.Cycle)
                        {
                            if (motionTask.ExecutionState == ExecutionState.Running)
                            {
                                // A running normal task in cycle mode is cancelled first, so the
                                // brake check routine does not start while a program is still
                                // executing.
                                motionTask.CancelRoutine();
                            }
                        }
                    }

                    // call the routine on the controller
                    motionTask.ResetProgramPointer();
                    // The program pointer is reset before the call, so the routine starts from a
                    // clean pointer.
                    motionTask.CallRoutine(_CBC_ROUTINE_NAME);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "ExecuteCBCConfirmDialogResult", ex);
            }
            finally
            {
                // fix: 1202029: Memory: TpsControlPanelPosSafeCtrl throws COM error with resume execution.
                if (motionTask != null)
                {
                    // Disposed in every case, including after an exception, so the task object is
                    // released each time the handler runs.
                    motionTask.Dispose();
                }
            }
        }

        /// <summary>
        /// Enables/disables the Timer for the Update.
        /// </summary>
        /// <param name="state">true if the timer should be enabled</param>
        private void EnableStopFunctionUpdateTimer(bool state)
        {
            // Turns the periodic stop function update on or off by enabling the timer.
            _timerStopFunction.Enabled = state;
        }

        /// <summary>
        /// Updates the tab page availability
        /// </summary>
        private void UpdateTabPageAvailability()
        {
            // check if sync tab should be added
            if ((SelectedDriveModuleId > 0) &&
                (_safetyConfiguration != null) &&
                (_safetyConfiguration.DriveModules != null) &&
                (_safetyConfiguration.DriveModules.Count > 0) &&
                (_safetyConfiguration.DriveModules[SelectedDriveModuleId - 1].SyncCheck != null))
            {
                // Indexes DriveModules by the selected Id minus one, so Id 1 reads entry 0; the
                // tab is shown only when that module has a SyncCheck.
                AddTabPage(Tabs.SYNC);
            }
            else
            {
                RemoveTabPage(Tabs.SYNC);
            }

            // check if the stop function tab should be added
            if ((SelectedDriveModuleId > 0) &&
                (_safetyConfiguration != null) &&
                (_safetyConfiguration.StopFunctions != null) &&
                (_safetyConfiguration.StopFunctions.Count > 0))
            {
                // The stop tab depends on the configuration as a whole, not on the selected
                // module, beyond requiring a selection.
                AddTabPage(Tabs.STOP);
            }
            else
            {
                RemoveTabPage(Tabs.STOP);
            }

            // check if the CBC should be added
            if ((SelectedDriveModuleId > 0) && IsCBCConfigured())
            {
                // Shown when any drive module has a brake check, not only the selected one.
                AddTabPage(Tabs.CBC);
            }
            else
            {
                RemoveTabPage(Tabs.CBC);
            }
        }

        /// <summary>
        /// Determines whether [is CBC configured].
        /// </summary>
        /// <returns><c>true</c> if [is CBC configured]; otherwise, <c>false</c>.</returns>
        private bool IsCBCConfigured()
        {
            // Returns false when the configuration or its module list is missing or empty.
            if (_safetyConfiguration != null &&
                _safetyConfiguration.DriveModules != null &&
                _safetyConfiguration.DriveModules.Count > 0)
            {
                foreach (DriveModule driveModule in _safetyConfiguration.DriveModules)
                {
                    // The first module with a CyclicBrakeCheck is enough to return true.
                    if (driveModule.CyclicBrakeCheck != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
