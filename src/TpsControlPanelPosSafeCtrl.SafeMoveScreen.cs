/*
 * Builds the safety controller dialog in one initialization pass. It reads the system path,
 * subscribes to operating mode changes and loads the safety configuration. It then creates,
 * positions and captions the controls of five tab pages: configuration info and status, mode
 * selection, per-drive-module CBC, stop status LEDs and sync positions. It also sets up the menu
 * items. Captions and LED images all come from the resource manager created at the start, and the
 * loaded configuration decides which CBC group boxes are visible. Layout stays suspended while
 * controls are added and is resumed in one block at the end, after which the tab selection handler
 * runs once by hand.
 */
using DRAVEVIO.Robotics.Dcl;
using static DRAVEVIO.Robotics.Dcl.Controller;
using DRAVEVIO.Robotics.Safety;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using System;
using System.Drawing;
using BorderStyle = System.Windows.Forms.BorderStyle;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using PictureBoxSizeMode = System.Windows.Forms.PictureBoxSizeMode;
using ColumnHeaderStyle = System.Windows.Forms.ColumnHeaderStyle;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
  public partial class TpsControlPanelPosSafeCtrl : GTPUMasterDialog, ITacSetup
  {
    #region Initialisation
    /// <summary>
    /// Initializes the user interface.
    /// </summary>
    private void DRAVEVIOSafetyInit()
    {
      // A single try block covers the whole build. An exception from any step skips all remaining
      // steps and leaves the dialog holding only the controls created up to that point. The two
      // catch clauses at the end receive it.
      try
      {
        // get the system path
        string errorMessage = null;
        // Both arguments are passed by ref, so the call can write the path into _systemPath and a
        // message into errorMessage. errorMessage starts as null and is not read again in this
        // method.
        DclSafetyController.GetSystemPath(ref _systemPath, ref errorMessage);

        // Initialize an event handler to catch changes in operating mode
        DclSafetyController.OperatingModeChange += new OperatingModeChangeHandler(OnOperatingModeChange);

        // The resource manager has to exist before any GetString or GetImage call below. Every
        // caption, title and LED image in this method is looked up through _tpsRM.
        _tpsRM = new TpsResourceManager();

        // Loading the configuration is wrapped in its own try so that a failure here does not
        // abort the outer try, and the rest of the UI is still built.
        try
        {
          _safetyConfiguration = GetSafetyConfiguration();
        }
        catch (Exception)
        {
          // Any exception leaves _safetyConfiguration null. Both CBC group box visibility checks
          // further down test for null before reading DriveModules, so with no configuration both
          // drive module boxes are simply hidden.
          _safetyConfiguration = null;
        }

        // This MainMenu is the dialog's menu only for now. Menu is assigned a new MainMenu with
        // the Load and View items near the end, and _mainMenu keeps pointing at this first
        // instance.
        _mainMenu = new MainMenu();
        Menu = _mainMenu;
        ActionItemEnabled = true;

        // The tab control and the five tab pages are created up front. The pages are filled with
        // their controls and attached to the tab control in the section that begins by suspending
        // layout on all of them.
        _tabControlSafetyController = new TabControl();

        _tabPageSafetyMode = new TabPage();

        _tabPageSafetyConfigurationInfo = new TabPage();

        _tabPageCBC = new TabPage();

        _tabPageStopStatus = new TabPage();


        _menuDriveModules = new MenuItem();
        // The caption comes from the resources and Toggle is switched off; nothing else is set on
        // this menu item here.
        _menuDriveModules.Text = _tpsRM.GetString("VIEW_TXT_SYNC_MENU_DRIVE_MODULE");
        _menuDriveModules.Toggle = false;

        //Sync Position
        _tpsLabelCurrentDriveModuleSync = new TpsLabel();
        _tpsLabelCurrentDriveModuleSync.BorderStyle = BorderStyle.None;
        _tpsLabelCurrentDriveModuleSync.Font = TpsFont.Font10b;
        // The x position is taken from the dialog's Width at this moment, before Size is set to
        // 640 by 390 near the end. With Width 640 the label spans x 528 to 628, directly right of
        // the sync status LED at Width - 133 (x 507 to 528).
        _tpsLabelCurrentDriveModuleSync.Location = new Point(Width - 112, 3);
        _tpsLabelCurrentDriveModuleSync.Multiline = false;
        _tpsLabelCurrentDriveModuleSync.Name = "tpsLabelCurrentDriveModule";
        // The same RGB 0, 172, 182 selection color is applied to most controls in this method.
        // Change every occurrence together to keep the dialog consistent.
        _tpsLabelCurrentDriveModuleSync.SelectionColor = Color.FromArgb(0, 172, 182);
        _tpsLabelCurrentDriveModuleSync.Size = new Size(100, 22);
        _tpsLabelCurrentDriveModuleSync.TabIndex = 26;
        _tpsLabelCurrentDriveModuleSync.TextAlignment = ContentAlignment.TopRight;
        _tpsLabelCurrentDriveModuleSync.Title = "";


        // GroupBox _groupBoxSafetyConfigurationInformation
        _groupBoxSafetyConfigurationInformation = new GroupBox();
        // TextBoxes value of _groupBoxSafetyConfigurationInformation object
        // Texbox value Safety configurationUniquename
        _txtSafetyUniqueNameValue = new TextBox();
        // texbox header value Safety configurationUniquename
        _txtSafetyUniqueNameHeader = new TextBox();
        // Texbox value Safety configuration DateandTime
        _txtSafetyConfigDateAndTimeValue = new TextBox();
        // texbox headevalue Safety configuration DateandTime
        _txtSafetyConfigDateAndTimeHeader = new TextBox();
        // Texbox value Safety configuration Version
        _txtSafetyVersionValue = new TextBox();
        // texbox header value Safety configuration Version
        _txtSafetyVersionHeader = new TextBox();
        // Texbox value Safety configuration Createdby
        _txtSafetyCreatedByValue = new TextBox();
        // Texbox value Safety ConfigurationChecksum
        _txtSafetyCheckSumValue = new TextBox();
        // texbox header value Safety configurationCreatedby
        _txtSafetyCreatedByHeader = new TextBox();
        // texbox header value Safety configuration ChecksumService
        _txtSafetyCheckSumHeader = new TextBox();

        // Each group box has its layout suspended before its children are added. It is resumed in
        // the block at the end of the method, so keep every SuspendLayout here paired with one
        // ResumeLayout there.
        _groupBoxSafetyConfigurationInformation.SuspendLayout();
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyUniqueNameValue);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyUniqueNameHeader);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyConfigDateAndTimeValue);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyConfigDateAndTimeHeader);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyVersionValue);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyVersionHeader);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyCreatedByValue);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyCheckSumValue);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyCreatedByHeader);
        _groupBoxSafetyConfigurationInformation.Controls.Add(_txtSafetyCheckSumHeader);

        // Group box titles use Font8b. Every child below sets its own font explicitly, Font12b for
        // the text boxes, so changing this value affects only the title.
        _groupBoxSafetyConfigurationInformation.Font = TpsFont.Font8b;
        _groupBoxSafetyConfigurationInformation.HorizontalAlign = HorAlign.Left;
        _groupBoxSafetyConfigurationInformation.LineStyle = LineStyle.Minus;
        // The four group boxes tile the 630 by 278 configuration page. This one spans y 3 to 125,
        // the validation box y 128 to 193 and the locked box y 194 to 275, each 461 wide. The
        // status box sits to their right at x 473 to 625, y 3 to 275.
        _groupBoxSafetyConfigurationInformation.Location = new Point(5, 3);
        _groupBoxSafetyConfigurationInformation.Name = "_groupBoxSafetyConfigurationInformation";
        _groupBoxSafetyConfigurationInformation.Size = new Size(461, 122);
        // Trim strips leading and trailing whitespace from the resource text before it becomes the
        // title. Most captions in this method are trimmed the same way.
        _groupBoxSafetyConfigurationInformation.Title = _tpsRM.GetString("VIEW_TXT_CONFIG_INFO").Trim();
        _groupBoxSafetyConfigurationInformation.VerticalAlign = VerAlign.Middle;


        // TextBoxes of _groupBoxSafetyConfigurationInformation object
        // Value of Safety Conofiguration Unique Name
        _txtSafetyUniqueNameValue.BorderStyle = BorderStyle.None;
        _txtSafetyUniqueNameValue.CaretVisible = false;
        _txtSafetyUniqueNameValue.Font = TpsFont.Font12b;
        // Each row pairs a header at x 9 (150 wide) with a value at x 174 (277 wide, ending at 451
        // of the box's 461). By y the rows are unique name 13, checksum 33, created by 53, version
        // 73 and date and time 94. The on-screen order therefore differs from the order in which
        // the boxes are created and added.
        _txtSafetyUniqueNameValue.Location = new Point(174, 13);
        _txtSafetyUniqueNameValue.Multiline = true;
        _txtSafetyUniqueNameValue.Name = "txtSafetyUniqueNameValue";
        _txtSafetyUniqueNameValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyUniqueNameValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyUniqueNameValue.SelectionLength = 0;
        _txtSafetyUniqueNameValue.SelectionStart = 0;
        _txtSafetyUniqueNameValue.SelectionVisible = false;
        _txtSafetyUniqueNameValue.Size = new Size(277, 20);
        _txtSafetyUniqueNameValue.TabIndex = 27;
        // Value boxes start with empty text. Only their headers receive resource captions in this
        // method.
        _txtSafetyUniqueNameValue.Text = string.Empty;
        _txtSafetyUniqueNameValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyUniqueNameValue.WordWrap = true;

        // Header of Safety Conofiguration Unique Name
        _txtSafetyUniqueNameHeader.BorderStyle = BorderStyle.None;
        _txtSafetyUniqueNameHeader.CaretVisible = false;
        _txtSafetyUniqueNameHeader.Font = TpsFont.Font12b;
        // Headers end at x 159 (9 + 150), leaving 15 pixels before the value column at x 174.
        _txtSafetyUniqueNameHeader.Location = new Point(9, 13);
        _txtSafetyUniqueNameHeader.Multiline = true;
        _txtSafetyUniqueNameHeader.Name = "txtSafetyUniqueNameHeader";
        _txtSafetyUniqueNameHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyUniqueNameHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyUniqueNameHeader.SelectionLength = 0;
        _txtSafetyUniqueNameHeader.SelectionStart = 0;
        _txtSafetyUniqueNameHeader.SelectionVisible = false;
        _txtSafetyUniqueNameHeader.Size = new Size(150, 20);
        _txtSafetyUniqueNameHeader.TabIndex = 26;
        // The header caption is read from the resources and trimmed, just like the group box
        // title.
        _txtSafetyUniqueNameHeader.Text = _tpsRM.GetString("VIEW_TXT_UNIQUE_NAME").Trim();
        _txtSafetyUniqueNameHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyUniqueNameHeader.WordWrap = true;

        // Value of Safety Configuration date and time
        _txtSafetyConfigDateAndTimeValue.BorderStyle = BorderStyle.None;
        _txtSafetyConfigDateAndTimeValue.CaretVisible = false;
        _txtSafetyConfigDateAndTimeValue.Font = TpsFont.Font12b;
        _txtSafetyConfigDateAndTimeValue.Location = new Point(174, 94);
        _txtSafetyConfigDateAndTimeValue.Multiline = true;
        _txtSafetyConfigDateAndTimeValue.Name = "txtSafetyCongDateAndTimeValue";
        _txtSafetyConfigDateAndTimeValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyConfigDateAndTimeValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyConfigDateAndTimeValue.SelectionLength = 0;
        _txtSafetyConfigDateAndTimeValue.SelectionStart = 0;
        _txtSafetyConfigDateAndTimeValue.SelectionVisible = false;
        _txtSafetyConfigDateAndTimeValue.Size = new Size(277, 20);
        _txtSafetyConfigDateAndTimeValue.TabIndex = 25;
        _txtSafetyConfigDateAndTimeValue.Text = string.Empty;
        _txtSafetyConfigDateAndTimeValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyConfigDateAndTimeValue.WordWrap = true;

        // Header of Safety Configuration date and time
        _txtSafetyConfigDateAndTimeHeader.BorderStyle = BorderStyle.None;
        _txtSafetyConfigDateAndTimeHeader.CaretVisible = false;
        _txtSafetyConfigDateAndTimeHeader.Font = TpsFont.Font12b;
        _txtSafetyConfigDateAndTimeHeader.Location = new Point(9, 95);
        _txtSafetyConfigDateAndTimeHeader.Multiline = true;
        _txtSafetyConfigDateAndTimeHeader.Name = "txtSafetyCongDateAndTimeHeader";
        _txtSafetyConfigDateAndTimeHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyConfigDateAndTimeHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyConfigDateAndTimeHeader.SelectionLength = 0;
        _txtSafetyConfigDateAndTimeHeader.SelectionStart = 0;
        _txtSafetyConfigDateAndTimeHeader.SelectionVisible = false;
        _txtSafetyConfigDateAndTimeHeader.Size = new Size(150, 20);
        _txtSafetyConfigDateAndTimeHeader.TabIndex = 24;
        _txtSafetyConfigDateAndTimeHeader.Text = _tpsRM.GetString("VIEW_TXT_DATETIME").Trim();
        _txtSafetyConfigDateAndTimeHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyConfigDateAndTimeHeader.WordWrap = true;

        // Value of Safety Configuration Version
        _txtSafetyVersionValue.BorderStyle = BorderStyle.None;
        _txtSafetyVersionValue.CaretVisible = false;
        _txtSafetyVersionValue.Font = TpsFont.Font12b;
        _txtSafetyVersionValue.Location = new Point(174, 73);
        _txtSafetyVersionValue.Multiline = true;
        _txtSafetyVersionValue.Name = "txtSafetyVersionValue";
        _txtSafetyVersionValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyVersionValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyVersionValue.SelectionLength = 0;
        _txtSafetyVersionValue.SelectionStart = 0;
        _txtSafetyVersionValue.SelectionVisible = false;
        _txtSafetyVersionValue.Size = new Size(277, 20);
        _txtSafetyVersionValue.TabIndex = 23;
        _txtSafetyVersionValue.Text = string.Empty;
        _txtSafetyVersionValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyVersionValue.WordWrap = true;

        // Header of Safety Configuration Version
        _txtSafetyVersionHeader.BorderStyle = BorderStyle.None;
        _txtSafetyVersionHeader.CaretVisible = false;
        _txtSafetyVersionHeader.Font = TpsFont.Font12b;
        _txtSafetyVersionHeader.Location = new Point(9, 73);
        _txtSafetyVersionHeader.Multiline = true;
        _txtSafetyVersionHeader.Name = "txtSafetyVersionHeader";
        _txtSafetyVersionHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyVersionHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyVersionHeader.SelectionLength = 0;
        _txtSafetyVersionHeader.SelectionStart = 0;
        _txtSafetyVersionHeader.SelectionVisible = false;
        _txtSafetyVersionHeader.Size = new Size(150, 20);
        _txtSafetyVersionHeader.TabIndex = 22;
        _txtSafetyVersionHeader.Text = _tpsRM.GetString("VIEW_TXT_CONFIG_VERSION").Trim();
        _txtSafetyVersionHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyVersionHeader.WordWrap = true;

        // Value of Safety Configuration Createdby
        _txtSafetyCreatedByValue.BorderStyle = BorderStyle.None;
        _txtSafetyCreatedByValue.CaretVisible = false;
        _txtSafetyCreatedByValue.Font = TpsFont.Font12b;
        _txtSafetyCreatedByValue.Location = new Point(174, 53);
        _txtSafetyCreatedByValue.Multiline = true;
        _txtSafetyCreatedByValue.Name = "txtSafetyCreatedByValue";
        _txtSafetyCreatedByValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyCreatedByValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyCreatedByValue.SelectionLength = 0;
        _txtSafetyCreatedByValue.SelectionStart = 0;
        _txtSafetyCreatedByValue.SelectionVisible = false;
        _txtSafetyCreatedByValue.Size = new Size(277, 20);
        _txtSafetyCreatedByValue.TabIndex = 21;
        _txtSafetyCreatedByValue.Text = string.Empty;
        _txtSafetyCreatedByValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyCreatedByValue.WordWrap = true;

        // Value of Safety Configuration checksum
        _txtSafetyCheckSumValue.BorderStyle = BorderStyle.None;
        _txtSafetyCheckSumValue.CaretVisible = false;
        _txtSafetyCheckSumValue.Font = TpsFont.Font12b;
        // The checksum row is second from the top at y 33, directly under the unique name row at y
        // 13.
        _txtSafetyCheckSumValue.Location = new Point(174, 33);
        _txtSafetyCheckSumValue.Multiline = true;
        _txtSafetyCheckSumValue.Name = "txtSafetyCheckSumValue";
        _txtSafetyCheckSumValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyCheckSumValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyCheckSumValue.SelectionLength = 0;
        _txtSafetyCheckSumValue.SelectionStart = 0;
        _txtSafetyCheckSumValue.SelectionVisible = false;
        _txtSafetyCheckSumValue.Size = new Size(277, 20);
        _txtSafetyCheckSumValue.TabIndex = 20;
        _txtSafetyCheckSumValue.Text = string.Empty;
        _txtSafetyCheckSumValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyCheckSumValue.WordWrap = true;
        // The checksum value is the only text box in this method with a Click handler. Tapping the
        // checksum runs OnSafetyCheckSumValueClick.
        _txtSafetyCheckSumValue.Click += new EventHandler(OnSafetyCheckSumValueClick);

        // Header of Safety Configuration Createdby
        _txtSafetyCreatedByHeader.BorderStyle = BorderStyle.None;
        _txtSafetyCreatedByHeader.CaretVisible = false;
        _txtSafetyCreatedByHeader.Font = TpsFont.Font12b;
        _txtSafetyCreatedByHeader.Location = new Point(9, 53);
        _txtSafetyCreatedByHeader.Multiline = true;
        _txtSafetyCreatedByHeader.Name = "txtSafetyCreatedByHeader";
        _txtSafetyCreatedByHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyCreatedByHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyCreatedByHeader.SelectionLength = 0;
        _txtSafetyCreatedByHeader.SelectionStart = 0;
        _txtSafetyCreatedByHeader.SelectionVisible = false;
        _txtSafetyCreatedByHeader.Size = new Size(150, 20);
        _txtSafetyCreatedByHeader.TabIndex = 19;
        _txtSafetyCreatedByHeader.Text = _tpsRM.GetString("VIEW_TXT_CREATED_BY").Trim();
        _txtSafetyCreatedByHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyCreatedByHeader.WordWrap = true;

        // Header of Safety Configuration checksum
        _txtSafetyCheckSumHeader.BorderStyle = BorderStyle.None;
        _txtSafetyCheckSumHeader.CaretVisible = false;
        _txtSafetyCheckSumHeader.Font = TpsFont.Font12b;
        _txtSafetyCheckSumHeader.Location = new Point(9, 33);
        _txtSafetyCheckSumHeader.Multiline = true;
        _txtSafetyCheckSumHeader.Name = "txtSafetyCheckSumHeader";
        _txtSafetyCheckSumHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyCheckSumHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyCheckSumHeader.SelectionLength = 0;
        _txtSafetyCheckSumHeader.SelectionStart = 0;
        _txtSafetyCheckSumHeader.SelectionVisible = false;
        _txtSafetyCheckSumHeader.Size = new Size(150, 20);
        _txtSafetyCheckSumHeader.TabIndex = 18;
        _txtSafetyCheckSumHeader.Text = _tpsRM.GetString("VIEW_TXT_CHECKSUM").Trim();
        _txtSafetyCheckSumHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyCheckSumHeader.WordWrap = true;


        // GroupBox _groupBoxSafetyStatus
        _groupBoxSafetyStatus = new GroupBox();
        // CheckBox's of _groupBoxSafetyStatus object
        _checkBoxSafetyValidate = new System.Windows.Forms.CheckBox();
        // The two check boxes are the standard Windows Forms type, named with its full namespace,
        // and are the only children of the status group box.
        _checkBoxSafetyLock = new System.Windows.Forms.CheckBox();

        _groupBoxSafetyStatus.SuspendLayout();
        _groupBoxSafetyStatus.Controls.Add(_checkBoxSafetyValidate);
        _groupBoxSafetyStatus.Controls.Add(_checkBoxSafetyLock);

        _groupBoxSafetyStatus.Font = TpsFont.Font8b;
        _groupBoxSafetyStatus.HorizontalAlign = HorAlign.Left;
        _groupBoxSafetyStatus.LineStyle = LineStyle.Minus;
        // The status box starts at x 473, 7 pixels right of the 461-wide boxes that start at x 5,
        // and runs the full 272-pixel height of the left column.
        _groupBoxSafetyStatus.Location = new Point(473, 3);
        _groupBoxSafetyStatus.Name = "_groupBoxSafetyStatus";
        _groupBoxSafetyStatus.Size = new Size(152, 272);
        _groupBoxSafetyStatus.Title = _tpsRM.GetString("VIEW_TXT_SAFETY_CONFIG_STATUS").Trim();
        _groupBoxSafetyStatus.VerticalAlign = VerAlign.Middle;

        // Lock CheckBox of object _groupBoxSafetyStatus
        _checkBoxSafetyLock.Font = TpsFont.Font12b;
        // Lock is placed at y 80, below Validate at y 30. It is still configured first, so that
        // its state exists when Validate's Enabled value is computed.
        _checkBoxSafetyLock.Location = new Point(11, 80);
        _checkBoxSafetyLock.Name = "checkBoxSafetyLock";
        // The width is the LISTVIEW_OFFSET constant, shared with the Validate check box.
        _checkBoxSafetyLock.Size = new Size(LISTVIEW_OFFSET, 20);
        _checkBoxSafetyLock.TabIndex = 20;
        _checkBoxSafetyLock.Text = _tpsRM.GetString("VIEW_TXT_SAFETY_LOCKED").Trim();
        // With AutoCheck off, a click does not flip Checked by itself. OnSafetyLockClick receives
        // the click, and the check mark only changes when code sets Checked.
        _checkBoxSafetyLock.Click += new EventHandler(OnSafetyLockClick);
        // Lock is clickable only if IsSafetyLockGranted is true when this line runs. This method
        // does not recompute Enabled afterwards.
        _checkBoxSafetyLock.Enabled = IsSafetyLockGranted;
        _checkBoxSafetyLock.AutoCheck = false;

        // Validate CheckBox of object _groupBoxSafetyStatus
        _checkBoxSafetyValidate.Font = TpsFont.Font12b;
        _checkBoxSafetyValidate.Location = new Point(11, 30);
        _checkBoxSafetyValidate.Name = "checkBoxSafetyValidate";
        _checkBoxSafetyValidate.Size = new Size(LISTVIEW_OFFSET, 20);
        _checkBoxSafetyValidate.TabIndex = 20;
        _checkBoxSafetyValidate.Text = _tpsRM.GetString("VIEW_TXT_SAFETY_VALIDATED").Trim();
        _checkBoxSafetyValidate.Click += new EventHandler(OnSafetyValidateClick);
        // Validate needs IsSafetyServicesGranted and an unchecked Lock. Nothing above sets Lock's
        // Checked, so it still holds the Windows Forms default of false. At start-up this
        // expression therefore equals IsSafetyServicesGranted alone.
        _checkBoxSafetyValidate.Enabled = IsSafetyServicesGranted && !_checkBoxSafetyLock.Checked;
        // Validate uses the same manual checking as Lock. OnSafetyValidateClick gets the click,
        // and Checked changes only when code assigns it.
        _checkBoxSafetyValidate.AutoCheck = false;

        // GroupBox _groupBoxSafetyLockedInformation
        _groupBoxSafetyLockedInformation = new GroupBox();
        // TextBox's value of _groupBoxSafetyLockedInformation object
        _txtSafetyLockedByValue = new TextBox();
        _txtSafetyLockedByHeader = new TextBox();
        _txtSafetyLockedDateAndTimeValue = new TextBox();
        _txtSafetyLockedDateAndTimeHeader = new TextBox();

        // The locked info group box follows the same suspend, add children, then configure pattern
        // as the other group boxes.
        _groupBoxSafetyLockedInformation.SuspendLayout();
        _groupBoxSafetyLockedInformation.Controls.Add(_txtSafetyLockedByValue);
        _groupBoxSafetyLockedInformation.Controls.Add(_txtSafetyLockedByHeader);
        _groupBoxSafetyLockedInformation.Controls.Add(_txtSafetyLockedDateAndTimeValue);
        _groupBoxSafetyLockedInformation.Controls.Add(_txtSafetyLockedDateAndTimeHeader);

        _groupBoxSafetyLockedInformation.Font = TpsFont.Font8b;
        _groupBoxSafetyLockedInformation.HorizontalAlign = HorAlign.Left;
        _groupBoxSafetyLockedInformation.LineStyle = LineStyle.Minus;
        // The locked box starts at x 6, one pixel right of the other left-column boxes, and its
        // bottom edge at y 275 lines up with the status box.
        _groupBoxSafetyLockedInformation.Location = new Point(6, 194);
        _groupBoxSafetyLockedInformation.Name = "_groupBoxSafetyLockedInformation";
        _groupBoxSafetyLockedInformation.Size = new Size(461, 81);
        _groupBoxSafetyLockedInformation.Title = _tpsRM.GetString("VIEW_TXT_LOCKED_INFO").Trim();
        _groupBoxSafetyLockedInformation.VerticalAlign = VerAlign.Middle;

        // TextBoxes of _groupBoxSafetyLockedInformation object
        // Value of Safety locked by
        _txtSafetyLockedByValue.BorderStyle = BorderStyle.None;
        _txtSafetyLockedByValue.CaretVisible = false;
        _txtSafetyLockedByValue.Font = TpsFont.Font12b;
        // The locked box has two rows: locked by at y 15 and date and time at y 36. Its headers
        // sit at x 8 instead of the x 9 used in the other boxes.
        _txtSafetyLockedByValue.Location = new Point(174, 15);
        _txtSafetyLockedByValue.Multiline = true;
        _txtSafetyLockedByValue.Name = "txtSafetyLockedByValue";
        _txtSafetyLockedByValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyLockedByValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyLockedByValue.SelectionLength = 0;
        _txtSafetyLockedByValue.SelectionStart = 0;
        _txtSafetyLockedByValue.SelectionVisible = false;
        _txtSafetyLockedByValue.Size = new Size(277, 20);
        _txtSafetyLockedByValue.TabIndex = 27;
        _txtSafetyLockedByValue.Text = string.Empty;
        _txtSafetyLockedByValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyLockedByValue.WordWrap = true;

        // Header of Safety Locked by
        _txtSafetyLockedByHeader.BorderStyle = BorderStyle.None;
        _txtSafetyLockedByHeader.CaretVisible = false;
        _txtSafetyLockedByHeader.Font = TpsFont.Font12b;
        _txtSafetyLockedByHeader.Location = new Point(8, 15);
        _txtSafetyLockedByHeader.Multiline = true;
        _txtSafetyLockedByHeader.Name = "txtSafetyLockedByHeader";
        _txtSafetyLockedByHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyLockedByHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyLockedByHeader.SelectionLength = 0;
        _txtSafetyLockedByHeader.SelectionStart = 0;
        _txtSafetyLockedByHeader.SelectionVisible = false;
        _txtSafetyLockedByHeader.Size = new Size(150, 20);
        _txtSafetyLockedByHeader.TabIndex = 20;
        _txtSafetyLockedByHeader.Text = _tpsRM.GetString("VIEW_TXT_LOCKED_BY").Trim();
        _txtSafetyLockedByHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyLockedByHeader.WordWrap = true;

        // Value of Date and Time of _groupBoxSafetyLockedInformation object
        _txtSafetyLockedDateAndTimeValue.BorderStyle = BorderStyle.None;
        _txtSafetyLockedDateAndTimeValue.CaretVisible = false;
        _txtSafetyLockedDateAndTimeValue.Font = TpsFont.Font12b;
        _txtSafetyLockedDateAndTimeValue.Location = new Point(174, 36);
        _txtSafetyLockedDateAndTimeValue.Multiline = true;
        _txtSafetyLockedDateAndTimeValue.Name = "txtSafetyLockedDateAndTimeValue";
        _txtSafetyLockedDateAndTimeValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyLockedDateAndTimeValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyLockedDateAndTimeValue.SelectionLength = 0;
        _txtSafetyLockedDateAndTimeValue.SelectionStart = 0;
        _txtSafetyLockedDateAndTimeValue.SelectionVisible = false;
        _txtSafetyLockedDateAndTimeValue.Size = new Size(277, 20);
        _txtSafetyLockedDateAndTimeValue.TabIndex = 26;
        _txtSafetyLockedDateAndTimeValue.Text = string.Empty;
        _txtSafetyLockedDateAndTimeValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyLockedDateAndTimeValue.WordWrap = true;

        // Header of Date and Time of _groupBoxSafetyLockedInformation object
        _txtSafetyLockedDateAndTimeHeader.BorderStyle = BorderStyle.None;
        _txtSafetyLockedDateAndTimeHeader.CaretVisible = false;
        _txtSafetyLockedDateAndTimeHeader.Font = TpsFont.Font12b;
        _txtSafetyLockedDateAndTimeHeader.Location = new Point(8, 36);
        _txtSafetyLockedDateAndTimeHeader.Multiline = true;
        _txtSafetyLockedDateAndTimeHeader.Name = "txtSafetyLockedDateAndTimeHeader";
        _txtSafetyLockedDateAndTimeHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyLockedDateAndTimeHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyLockedDateAndTimeHeader.SelectionLength = 0;
        _txtSafetyLockedDateAndTimeHeader.SelectionStart = 0;
        _txtSafetyLockedDateAndTimeHeader.SelectionVisible = false;
        _txtSafetyLockedDateAndTimeHeader.Size = new Size(150, 20);
        _txtSafetyLockedDateAndTimeHeader.TabIndex = 25;
        // All three date and time headers on this page share the VIEW_TXT_DATETIME resource; only
        // the enclosing group box title tells them apart.
        _txtSafetyLockedDateAndTimeHeader.Text = _tpsRM.GetString("VIEW_TXT_DATETIME").Trim();
        _txtSafetyLockedDateAndTimeHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyLockedDateAndTimeHeader.WordWrap = true;


        // GroupBox _groupBoxSafetyValidatedInformation
        _groupBoxSafetyValidatedInformation = new GroupBox();
        // TextBox's value of _groupBoxSafetyValidatedInformation object
        _txtSafetyValidatedByValue = new TextBox();
        _txtSafetyValidatedByHeader = new TextBox();
        _txtSafetyValidatedDateAndTimeValue = new TextBox();
        _txtSafetyValidatedDateAndTimeHeader = new TextBox();

        // The validation info box is laid out like the locked box: two header and value rows,
        // suspended here and resumed at the end.
        _groupBoxSafetyValidatedInformation.SuspendLayout();
        _groupBoxSafetyValidatedInformation.Controls.Add(_txtSafetyValidatedByValue);
        _groupBoxSafetyValidatedInformation.Controls.Add(_txtSafetyValidatedByHeader);
        _groupBoxSafetyValidatedInformation.Controls.Add(_txtSafetyValidatedDateAndTimeValue);
        _groupBoxSafetyValidatedInformation.Controls.Add(_txtSafetyValidatedDateAndTimeHeader);

        _groupBoxSafetyValidatedInformation.Font = TpsFont.Font8b;
        _groupBoxSafetyValidatedInformation.HorizontalAlign = HorAlign.Left;
        _groupBoxSafetyValidatedInformation.LineStyle = LineStyle.Minus;
        // At y 128 with height 65, the validation box ends at 193, directly above the locked box
        // at y 194.
        _groupBoxSafetyValidatedInformation.Location = new Point(5, 128);
        _groupBoxSafetyValidatedInformation.Name = "_groupBoxSafetyValidatedInformation";
        _groupBoxSafetyValidatedInformation.Size = new Size(461, 65);
        _groupBoxSafetyValidatedInformation.Title = _tpsRM.GetString("VIEW_TXT_VALIDATION_INFO").Trim();
        _groupBoxSafetyValidatedInformation.VerticalAlign = VerAlign.Middle;

        // TextBox's of _groupBoxSafetyValidatedInformation object
        // Value of "Validated by" of _groupBoxSafetyValidatedInformation object
        _txtSafetyValidatedByValue.BorderStyle = BorderStyle.None;
        _txtSafetyValidatedByValue.CaretVisible = false;
        _txtSafetyValidatedByValue.Font = TpsFont.Font12b;
        // The validation rows are at y 18 (validated by) and y 40 (date and time), with headers at
        // x 9 and values at x 174.
        _txtSafetyValidatedByValue.Location = new Point(174, 18);
        _txtSafetyValidatedByValue.Multiline = true;
        _txtSafetyValidatedByValue.Name = "txtSafetyValidatedByValue";
        _txtSafetyValidatedByValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyValidatedByValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyValidatedByValue.SelectionLength = 0;
        _txtSafetyValidatedByValue.SelectionStart = 0;
        _txtSafetyValidatedByValue.SelectionVisible = false;
        _txtSafetyValidatedByValue.Size = new Size(277, 20);
        _txtSafetyValidatedByValue.TabIndex = 27;
        _txtSafetyValidatedByValue.Text = string.Empty;
        _txtSafetyValidatedByValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyValidatedByValue.WordWrap = true;

        // Header of header "Validated by" of _groupBoxSafetyValidatedInformation object
        _txtSafetyValidatedByHeader.BorderStyle = BorderStyle.None;
        _txtSafetyValidatedByHeader.CaretVisible = false;
        _txtSafetyValidatedByHeader.Font = TpsFont.Font12b;
        _txtSafetyValidatedByHeader.Location = new Point(9, 18);
        _txtSafetyValidatedByHeader.Multiline = true;
        _txtSafetyValidatedByHeader.Name = "txtSafetyValidatedByHeader";
        _txtSafetyValidatedByHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyValidatedByHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyValidatedByHeader.SelectionLength = 0;
        _txtSafetyValidatedByHeader.SelectionStart = 0;
        _txtSafetyValidatedByHeader.SelectionVisible = false;
        _txtSafetyValidatedByHeader.Size = new Size(150, 20);
        _txtSafetyValidatedByHeader.TabIndex = 26;
        _txtSafetyValidatedByHeader.Text = _tpsRM.GetString("VIEW_TXT_VALIDATED_BY").Trim();
        _txtSafetyValidatedByHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyValidatedByHeader.WordWrap = true;

        // Value of Date and Time of _groupBoxSafetyValidatedInformation object
        _txtSafetyValidatedDateAndTimeValue.BorderStyle = BorderStyle.None;
        _txtSafetyValidatedDateAndTimeValue.CaretVisible = false;
        _txtSafetyValidatedDateAndTimeValue.Font = TpsFont.Font12b;
        _txtSafetyValidatedDateAndTimeValue.Location = new Point(174, 40);
        _txtSafetyValidatedDateAndTimeValue.Multiline = true;
        _txtSafetyValidatedDateAndTimeValue.Name = "txtSafetyValidatedDateAndTimeValue";
        _txtSafetyValidatedDateAndTimeValue.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyValidatedDateAndTimeValue.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyValidatedDateAndTimeValue.SelectionLength = 0;
        _txtSafetyValidatedDateAndTimeValue.SelectionStart = 0;
        _txtSafetyValidatedDateAndTimeValue.SelectionVisible = false;
        _txtSafetyValidatedDateAndTimeValue.Size = new Size(277, 20);
        _txtSafetyValidatedDateAndTimeValue.TabIndex = 26;
        _txtSafetyValidatedDateAndTimeValue.Text = string.Empty;
        _txtSafetyValidatedDateAndTimeValue.TextAlign = HorizontalAlignment.Left;
        _txtSafetyValidatedDateAndTimeValue.WordWrap = true;

        // Header of Date and Time of _groupBoxSafetyValidatedInformation object
        _txtSafetyValidatedDateAndTimeHeader.BorderStyle = BorderStyle.None;
        _txtSafetyValidatedDateAndTimeHeader.CaretVisible = false;
        _txtSafetyValidatedDateAndTimeHeader.Font = TpsFont.Font12b;
        _txtSafetyValidatedDateAndTimeHeader.Location = new Point(9, 40);
        _txtSafetyValidatedDateAndTimeHeader.Multiline = true;
        _txtSafetyValidatedDateAndTimeHeader.Name = "txtSafetyValidatedDateAndTimeHeader";
        _txtSafetyValidatedDateAndTimeHeader.ScrollBars = System.Windows.Forms.ScrollBars.None;
        _txtSafetyValidatedDateAndTimeHeader.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtSafetyValidatedDateAndTimeHeader.SelectionLength = 0;
        _txtSafetyValidatedDateAndTimeHeader.SelectionStart = 0;
        _txtSafetyValidatedDateAndTimeHeader.SelectionVisible = false;
        _txtSafetyValidatedDateAndTimeHeader.Size = new Size(150, 20);
        _txtSafetyValidatedDateAndTimeHeader.TabIndex = 26;
        _txtSafetyValidatedDateAndTimeHeader.Text = _tpsRM.GetString("VIEW_TXT_DATETIME").Trim();
        _txtSafetyValidatedDateAndTimeHeader.TextAlign = HorizontalAlignment.Left;
        _txtSafetyValidatedDateAndTimeHeader.WordWrap = true;

        // GroupBox _groupBoxMode
        _tpsLabelModeDetails = new TpsLabel();
        // The three mode radio buttons, the description label and the error box go straight onto
        // the mode tab page, with no group box around them.
        _radioButtonServiceMode = new System.Windows.Forms.RadioButton();
        _radioButtonCommissioningMode = new System.Windows.Forms.RadioButton();
        _radioButtonSafetySupervisionMode = new System.Windows.Forms.RadioButton();
        _txtModeError = new TextBox();

        _txtModeError.Font = TpsFont.Font12b;
        // The error box sits at y 200, below the last radio button at y 150. It starts hidden,
        // with red text from VIEW_TXT_SAFETY_MODE_ERROR, and appears only when code sets Visible
        // to true.
        _txtModeError.Location = new Point(18, 200);
        _txtModeError.Name = "txtModeError";
        _txtModeError.Size = new Size(449, 22);
        _txtModeError.TabIndex = 32;
        // The error text is loaded now while the box is hidden, so showing the message needs
        // nothing more than a change of Visible.
        _txtModeError.Text = _tpsRM.GetString("VIEW_TXT_SAFETY_MODE_ERROR").Trim();
        _txtModeError.Visible = false;
        _txtModeError.ForeColor = Color.Red;

        // Radiobutton service mode
        _radioButtonServiceMode.Font = TpsFont.Font12b;
        // Top to bottom the options are supervision (y 50), commissioning (y 100) and service (y
        // 150), 50 pixels apart and each 550 wide on the 630-wide page.
        _radioButtonServiceMode.Location = new Point(18, 150);
        _radioButtonServiceMode.Name = "radioButtonServiceMode";
        _radioButtonServiceMode.Size = new Size(550, 20);
        _radioButtonServiceMode.TabIndex = 32;
        _radioButtonServiceMode.Text = _tpsRM.GetString("VIEW_TXT_SERVICE_MODE").Trim();
        // All three radio buttons feed the same OnModeClick handler, which receives the clicked
        // button as sender. As standard Windows Forms radio buttons with the same parent, they are
        // mutually exclusive when clicked.
        _radioButtonServiceMode.Click += new EventHandler(OnModeClick);

        // Radiobutton Commissioning mode
        _radioButtonCommissioningMode.Font = TpsFont.Font12b;
        _radioButtonCommissioningMode.Location = new Point(18, 100);
        _radioButtonCommissioningMode.Name = "radioButtonCommissioningMode";
        _radioButtonCommissioningMode.Size = new Size(550, 20);
        _radioButtonCommissioningMode.TabIndex = 31;
        _radioButtonCommissioningMode.Text = _tpsRM.GetString("VIEW_TXT_COMMISSIONING_MODE").Trim();
        _radioButtonCommissioningMode.Click += new EventHandler(OnModeClick);

        // Radiobutton safety supervision
        _radioButtonSafetySupervisionMode.Font = TpsFont.Font12b;
        _radioButtonSafetySupervisionMode.Location = new Point(18, 50);
        _radioButtonSafetySupervisionMode.Name = "radioButtonSafetySupervisionMode";
        _radioButtonSafetySupervisionMode.Size = new Size(550, 20);
        _radioButtonSafetySupervisionMode.TabIndex = 30;
        _radioButtonSafetySupervisionMode.Text = _tpsRM.GetString("VIEW_TXT_SUPERVISION_MODE").Trim();
        _radioButtonSafetySupervisionMode.Click += new EventHandler(OnModeClick);

        // Label of _groupBoxMode
        _tpsLabelModeDetails.BorderStyle = BorderStyle.None;
        _tpsLabelModeDetails.Font = TpsFont.Font10b;
        // The description label sits at the top of the mode page at y 10, above the first radio
        // button at y 50.
        _tpsLabelModeDetails.Location = new Point(18, 10);
        _tpsLabelModeDetails.Multiline = true;
        _tpsLabelModeDetails.Name = "tpsLabelModeDetails";
        _tpsLabelModeDetails.SelectionColor = Color.FromArgb(0, 172, 182);
        _tpsLabelModeDetails.Size = new Size(449, 22);
        _tpsLabelModeDetails.TabIndex = 24;
        _tpsLabelModeDetails.TextAlignment = ContentAlignment.TopLeft;
        _tpsLabelModeDetails.Title = _tpsRM.GetString("VIEW_TXT_MODE_DESCRIPTIONS").Trim();



        //Sync Status

        _tabPageSyncPositions = new TabPage();

        // The sync page controls are a details list of joint positions, a description label, a
        // status label with its LED, and the drive module label created earlier.
        _listViewSyncPositionDetails = new ListView();
        _tpsLabelSyncDetails = new TpsLabel();
        _tpsLabelSyncStatus = new TpsLabel();
        _picLED_SyncStatus = new PictureBox();
        _columnHeaderJointIds = new ColumnHeader();
        _columnHeaderSyncPositions = new ColumnHeader();
        _columnHeaderActualPositions = new ColumnHeader();

        //Sync Status
        _tpsLabelSyncStatus.BorderStyle = BorderStyle.None;
        _tpsLabelSyncStatus.Font = TpsFont.Font10b;
        // Like the drive module label, this position is derived from the current Width. With Width
        // 640 the label covers x 426 to 506, the LED covers 507 to 528 and the drive module label
        // starts at 528. From left to right along the top this gives status text, LED, drive
        // module.
        _tpsLabelSyncStatus.Location = new Point(Width - 214, 3);
        _tpsLabelSyncStatus.Multiline = false;
        _tpsLabelSyncStatus.Name = "_tpsLabelSyncStatus";
        _tpsLabelSyncStatus.SelectionColor = Color.FromArgb(0, 172, 182);
        _tpsLabelSyncStatus.Size = new Size(80, 22);
        _tpsLabelSyncStatus.TabIndex = 26;
        _tpsLabelSyncStatus.TextAlignment = ContentAlignment.TopRight;
        // This title is not trimmed, unlike most captions here, so any surrounding whitespace in
        // the resource text is kept.
        _tpsLabelSyncStatus.Title = _tpsRM.GetString("VIEW_TXT_SYNC_STATUS");

        //Sync Status LED
        _picLED_SyncStatus.AllowMultipleStates = true;
        _picLED_SyncStatus.BorderStyle = BorderStyle.None;
        _picLED_SyncStatus.Font = TpsFont.Font12b;
        // Every status LED in this method starts with the _LED_GRAY image from the resources.
        _picLED_SyncStatus.Image = _tpsRM.GetImage(_LED_GRAY);
        _picLED_SyncStatus.Location = new Point(Width - 133, 3);
        _picLED_SyncStatus.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_SyncStatus.Size = new Size(21, 21);
        _picLED_SyncStatus.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_SyncStatus.TabIndex = 4;

        #region List view
        // _listViewSyncPositionDetails
        _listViewSyncPositionDetails.BorderStyle = BorderStyle.None;
        _listViewSyncPositionDetails.Font = TpsFont.Font12b;
        _listViewSyncPositionDetails.HeaderStyle = ColumnHeaderStyle.Clickable;
        _listViewSyncPositionDetails.ListViewItemFont = 12;
        _listViewSyncPositionDetails.listviewLoactionWidth = 0;
        _listViewSyncPositionDetails.Location = new Point(7, 29);
        _listViewSyncPositionDetails.Name = "listViewSyncPositionDetails";
        _listViewSyncPositionDetails.Scrollable = true;
        _listViewSyncPositionDetails.ScrollButtonSize = ScrollImageSize.Big;
        _listViewSyncPositionDetails.ShowSelection = false;
        // Size must be set before the column widths below are computed, because those widths are
        // derived from _listViewSyncPositionDetails.Width.
        _listViewSyncPositionDetails.Size = new Size(614, 244);
        _listViewSyncPositionDetails.Sorting = SortOrder.None;
        _listViewSyncPositionDetails.TabIndex = 26;
        _listViewSyncPositionDetails.TopItemIndex = 0;
        _listViewSyncPositionDetails.View = System.Windows.Forms.View.Details;
        // column
        _columnHeaderJointIds.HeaderSorter = null;
        // The joint id column has a fixed width of 100; the two position columns scale with the
        // list width.
        _columnHeaderJointIds.Text = _tpsRM.GetString("VIEW_TXT_JOINTID").Trim();
        _columnHeaderJointIds.TextAlign = HorizontalAlignment.Center;
        _columnHeaderJointIds.Width = 100;

        _columnHeaderSyncPositions.HeaderSorter = null;
        _columnHeaderSyncPositions.Text = _tpsRM.GetString("VIEW_TXT_SYNC_POSITIONS").Trim();
        _columnHeaderSyncPositions.TextAlign = HorizontalAlignment.Center;
        // Integer division applies here. With the 614-pixel width set above, 614 / 3 = 204, so
        // sync positions is 244 wide and actual positions 254. Together with the 100-pixel joint
        // id column the three total 598, leaving 16 pixels of the list width unused.
        _columnHeaderSyncPositions.Width = _listViewSyncPositionDetails.Width / 3 + 40;

        _columnHeaderActualPositions.HeaderSorter = null;
        _columnHeaderActualPositions.Text = _tpsRM.GetString("VIEW_TXT_ACTUAL_POSITIONS").Trim();
        _columnHeaderActualPositions.TextAlign = HorizontalAlignment.Center;
        _columnHeaderActualPositions.Width = _listViewSyncPositionDetails.Width / 3 + 50;

        // Columns are added in display order: joint id, sync positions, actual positions. The list
        // starts at y 29, below the description label at y 3.
        _listViewSyncPositionDetails.Columns.Add(_columnHeaderJointIds);
        _listViewSyncPositionDetails.Columns.Add(_columnHeaderSyncPositions);
        _listViewSyncPositionDetails.Columns.Add(_columnHeaderActualPositions);
        #endregion

        //Safety Details
        _tpsLabelSyncDetails.BorderStyle = BorderStyle.None;
        // The description label spans x 13 to 413, ending before the status label, which starts at
        // x 426 when Width is 640.
        _tpsLabelSyncDetails.Font = TpsFont.Font10b;
        _tpsLabelSyncDetails.Location = new Point(13, 3);
        _tpsLabelSyncDetails.Multiline = true;
        _tpsLabelSyncDetails.Name = "tpsLabelSyncDetails";
        _tpsLabelSyncDetails.SelectionColor = Color.FromArgb(0, 172, 182);
        _tpsLabelSyncDetails.Size = new Size(400, 22);
        _tpsLabelSyncDetails.TabIndex = 25;
        _tpsLabelSyncDetails.TextAlignment = ContentAlignment.TopLeft;
        _tpsLabelSyncDetails.Title = _tpsRM.GetString("VIEW_TXT_SYNC_DESCRIPTIONS").Trim();

        // The CBC page holds two identical group boxes, one per drive module, each with ten labels
        // and LEDs created below.
        _groupBoxCBCDrive1 = new GroupBox();

        _txtStatusBrakeCheck1 = new TpsLabel();
        _txtResultLastCheck1 = new TpsLabel();
        _lblStatusBrakeCheck1 = new TpsLabel();
        _lblResultLastCheck1 = new TpsLabel();
        _picLED_BrakeStatus1 = new PictureBox();
        _picLED_BrakeResult1 = new PictureBox();
        _txtNextCBC1 = new TpsLabel();
        _lblNextCBC1 = new TpsLabel();
        _txtBrakeInterval1 = new TpsLabel();
        _lblBrakeInterval1 = new TpsLabel();

        // Group box 1 has its layout suspended right after its children are created and before
        // group box 2 exists. Its children are added only after group box 2 is also suspended.
        _groupBoxCBCDrive1.SuspendLayout();

        _groupBoxCBCDrive2 = new GroupBox();

        _txtStatusBrakeCheck2 = new TpsLabel();
        _txtResultLastCheck2 = new TpsLabel();
        _lblStatusBrakeCheck2 = new TpsLabel();
        _lblResultLastCheck2 = new TpsLabel();
        _picLED_BrakeStatus2 = new PictureBox();
        _picLED_BrakeResult2 = new PictureBox();
        _txtNextCBC2 = new TpsLabel();
        _lblNextCBC2 = new TpsLabel();
        _txtBrakeInterval2 = new TpsLabel();
        _lblBrakeInterval2 = new TpsLabel();

        _groupBoxCBCDrive2.SuspendLayout();
        // The children are added in creation order; their positions come from the Location values
        // set below, not from this order.
        _groupBoxCBCDrive1.Controls.Add(_txtStatusBrakeCheck1);
        _groupBoxCBCDrive1.Controls.Add(_txtResultLastCheck1);
        _groupBoxCBCDrive1.Controls.Add(_lblStatusBrakeCheck1);
        _groupBoxCBCDrive1.Controls.Add(_lblResultLastCheck1);
        _groupBoxCBCDrive1.Controls.Add(_picLED_BrakeStatus1);
        _groupBoxCBCDrive1.Controls.Add(_picLED_BrakeResult1);
        _groupBoxCBCDrive1.Controls.Add(_txtNextCBC1);
        _groupBoxCBCDrive1.Controls.Add(_lblNextCBC1);
        _groupBoxCBCDrive1.Controls.Add(_txtBrakeInterval1);
        _groupBoxCBCDrive1.Controls.Add(_lblBrakeInterval1);

        _groupBoxCBCDrive1.Font = TpsFont.Font8b;
        _groupBoxCBCDrive1.HorizontalAlign = HorAlign.Left;
        _groupBoxCBCDrive1.LineStyle = LineStyle.Minus;
        _groupBoxCBCDrive1.Location = new Point(5, 3);
        _groupBoxCBCDrive1.Name = "_groupBoxCBCDrive1";
        // Each drive module box is 305 by 270. Box 1 at x 5 ends at 310 and box 2 at x 320 ends at
        // 625, leaving a 10-pixel gap between them.
        _groupBoxCBCDrive1.Size = new Size(305, 270);
        // The resource text is used as a format string, and the drive module number 1 replaces its
        // {0} placeholder. A placeholder with an index above 0 would make string.Format throw a
        // FormatException, which the outer catch would then handle.
        _groupBoxCBCDrive1.Title = string.Format(_tpsRM.GetString("VIEW_TXT_CBC_DRIVEMODULE").Trim(), 1);
        _groupBoxCBCDrive1.VerticalAlign = VerAlign.Middle;
        // Visibility depends only on the configuration loaded at the start: box 1 shows when there
        // are one or more drive modules. Trace with box 2's rule: null or 0 modules hides both
        // boxes, 1 shows box 1, 2 shows both, and 3 shows box 1 only.
        _groupBoxCBCDrive1.Visible = (_safetyConfiguration != null) && (_safetyConfiguration.DriveModules.Count > 0);

        // _txtStatusBrakeCheck1
        _txtStatusBrakeCheck1.BorderStyle = BorderStyle.None;
        _txtStatusBrakeCheck1.Font = TpsFont.Font10;
        // Top to bottom in each CBC box: interval label y 30 and value y 51, next-check label y 86
        // and value y 107. Then last result label y 141 with LED and text at y 165 and 167, and
        // status label y 197 with LED and text at y 220 and 222. The LEDs sit at x 20 and end at
        // 41; their texts start at x 54.
        _txtStatusBrakeCheck1.Location = new Point(54, 222);
        _txtStatusBrakeCheck1.Multiline = true;
        _txtStatusBrakeCheck1.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtStatusBrakeCheck1.Size = new Size(109, 20);
        _txtStatusBrakeCheck1.TabIndex = 8;
        _txtStatusBrakeCheck1.TextAlignment = ContentAlignment.TopLeft;
        // The result and status texts start with the untrimmed undefined-state resource, shown
        // beside a gray LED.
        _txtStatusBrakeCheck1.Title = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");

        // _txtResultLastCheck1
        _txtResultLastCheck1.BorderStyle = BorderStyle.None;
        _txtResultLastCheck1.Font = TpsFont.Font10;
        _txtResultLastCheck1.Location = new Point(54, 167);
        _txtResultLastCheck1.Multiline = true;
        _txtResultLastCheck1.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtResultLastCheck1.Size = new Size(106, 16);
        _txtResultLastCheck1.TabIndex = 9;
        _txtResultLastCheck1.TextAlignment = ContentAlignment.TopLeft;
        _txtResultLastCheck1.Title = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");

        // _lblStatusBrakeCheck1
        _lblStatusBrakeCheck1.BorderStyle = BorderStyle.None;
        _lblStatusBrakeCheck1.Font = TpsFont.Font10b;
        _lblStatusBrakeCheck1.Location = new Point(20, 197);
        _lblStatusBrakeCheck1.Multiline = true;
        _lblStatusBrakeCheck1.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStatusBrakeCheck1.Size = new Size(109, 18);
        _lblStatusBrakeCheck1.TabIndex = 8;
        _lblStatusBrakeCheck1.TextAlignment = ContentAlignment.TopLeft;
        _lblStatusBrakeCheck1.Title = _tpsRM.GetString("VIEW_TXT_CBC_STATUS").Trim();
        _lblStatusBrakeCheck1.WordWrap = true;

        // _lblResultLastCheck1
        _lblResultLastCheck1.BorderStyle = BorderStyle.None;
        _lblResultLastCheck1.Font = TpsFont.Font10b;
        _lblResultLastCheck1.Location = new Point(20, 141);
        _lblResultLastCheck1.Multiline = true;
        _lblResultLastCheck1.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblResultLastCheck1.Size = new Size(140, 18);
        _lblResultLastCheck1.TabIndex = 7;
        _lblResultLastCheck1.TextAlignment = ContentAlignment.TopLeft;
        _lblResultLastCheck1.Title = _tpsRM.GetString("VIEW_TXT_CBC_LASTCBC").Trim();
        _lblResultLastCheck1.WordWrap = true;

        // _picLED_BrakeStatus1
        _picLED_BrakeStatus1.AllowMultipleStates = true;
        _picLED_BrakeStatus1.BorderStyle = BorderStyle.None;
        _picLED_BrakeStatus1.Font = TpsFont.Font12b;
        _picLED_BrakeStatus1.Image = _tpsRM.GetImage(_LED_GRAY);
        _picLED_BrakeStatus1.Location = new Point(20, 220);
        _picLED_BrakeStatus1.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_BrakeStatus1.Size = new Size(21, 21);
        _picLED_BrakeStatus1.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_BrakeStatus1.TabIndex = 6;

        // _picLED_BrakeResult1
        _picLED_BrakeResult1.AllowMultipleStates = true;
        _picLED_BrakeResult1.BorderStyle = BorderStyle.None;
        _picLED_BrakeResult1.Font = TpsFont.Font12b;
        _picLED_BrakeResult1.Image = _tpsRM.GetImage(_LED_GRAY);
        _picLED_BrakeResult1.Location = new Point(20, 165);
        _picLED_BrakeResult1.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_BrakeResult1.Size = new Size(21, 21);
        _picLED_BrakeResult1.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_BrakeResult1.TabIndex = 4;

        // _txtNextCBC1
        _txtNextCBC1.BackColor = Color.Silver;
        _txtNextCBC1.BorderStyle = BorderStyle.None;
        _txtNextCBC1.Font = TpsFont.Font11;
        _txtNextCBC1.Location = new Point(20, 107);
        _txtNextCBC1.Multiline = true;
        _txtNextCBC1.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtNextCBC1.Size = new Size(140, 22);
        _txtNextCBC1.TabIndex = 3;
        _txtNextCBC1.TextAlignment = ContentAlignment.TopCenter;
        _txtNextCBC1.Title = "";

        // _lblNextCBC1
        _lblNextCBC1.BorderStyle = BorderStyle.None;
        _lblNextCBC1.Font = TpsFont.Font10b;
        _lblNextCBC1.Location = new Point(20, 86);
        _lblNextCBC1.Multiline = true;
        _lblNextCBC1.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblNextCBC1.Size = new Size(143, 18);
        _lblNextCBC1.TabIndex = 2;
        _lblNextCBC1.TextAlignment = ContentAlignment.TopLeft;
        _lblNextCBC1.Title = _tpsRM.GetString("VIEW_TXT_CBC_NEXT").Trim();

        // _txtBrakeInterval1
        _txtBrakeInterval1.BackColor = Color.Silver;
        _txtBrakeInterval1.BorderStyle = BorderStyle.None;
        _txtBrakeInterval1.Font = TpsFont.Font11;
        _txtBrakeInterval1.Location = new Point(20, 51);
        _txtBrakeInterval1.Multiline = true;
        _txtBrakeInterval1.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtBrakeInterval1.Size = new Size(140, 22);
        _txtBrakeInterval1.TabIndex = 1;
        _txtBrakeInterval1.TextAlignment = ContentAlignment.TopCenter;
        _txtBrakeInterval1.Title = "";

        // _lblBrakeInterval1
        _lblBrakeInterval1.BorderStyle = BorderStyle.None;
        _lblBrakeInterval1.Font = TpsFont.Font10b;
        _lblBrakeInterval1.Location = new Point(20, 30);
        _lblBrakeInterval1.Multiline = true;
        _lblBrakeInterval1.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblBrakeInterval1.Size = new Size(143, 18);
        _lblBrakeInterval1.TabIndex = 0;
        _lblBrakeInterval1.TextAlignment = ContentAlignment.TopLeft;
        _lblBrakeInterval1.Title = _tpsRM.GetString("VIEW_TXT_CBC_INTERVAL").Trim();



        // Group box 2 is built the same way as box 1, with identical child positions. A layout
        // change to one box has to be repeated in the other.
        _groupBoxCBCDrive2.Controls.Add(_txtStatusBrakeCheck2);
        _groupBoxCBCDrive2.Controls.Add(_txtResultLastCheck2);
        _groupBoxCBCDrive2.Controls.Add(_lblStatusBrakeCheck2);
        _groupBoxCBCDrive2.Controls.Add(_lblResultLastCheck2);
        _groupBoxCBCDrive2.Controls.Add(_picLED_BrakeStatus2);
        _groupBoxCBCDrive2.Controls.Add(_picLED_BrakeResult2);
        _groupBoxCBCDrive2.Controls.Add(_txtNextCBC2);
        _groupBoxCBCDrive2.Controls.Add(_lblNextCBC2);
        _groupBoxCBCDrive2.Controls.Add(_txtBrakeInterval2);
        _groupBoxCBCDrive2.Controls.Add(_lblBrakeInterval2);

        _groupBoxCBCDrive2.Font = TpsFont.Font8b;
        _groupBoxCBCDrive2.HorizontalAlign = HorAlign.Left;
        _groupBoxCBCDrive2.LineStyle = LineStyle.Minus;
        _groupBoxCBCDrive2.Location = new Point(320, 3);
        _groupBoxCBCDrive2.Name = "_groupBoxCBCDrive2";
        _groupBoxCBCDrive2.Size = new Size(305, 270);
        // The same format string is used as for box 1, with module number 2 in its placeholder.
        _groupBoxCBCDrive2.Title = string.Format(_tpsRM.GetString("VIEW_TXT_CBC_DRIVEMODULE").Trim(), 2);
        _groupBoxCBCDrive2.VerticalAlign = VerAlign.Middle;
        // Box 2 needs exactly two drive modules: this test uses == 2, whereas box 1 uses > 0.
        _groupBoxCBCDrive2.Visible = (_safetyConfiguration != null) && (_safetyConfiguration.DriveModules.Count == 2);

        // _txtStatusBrakeCheck2
        _txtStatusBrakeCheck2.BorderStyle = BorderStyle.None;
        _txtStatusBrakeCheck2.Font = TpsFont.Font10;
        _txtStatusBrakeCheck2.Location = new Point(54, 222);
        _txtStatusBrakeCheck2.Multiline = true;
        _txtStatusBrakeCheck2.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtStatusBrakeCheck2.Size = new Size(109, 20);
        _txtStatusBrakeCheck2.TabIndex = 8;
        _txtStatusBrakeCheck2.TextAlignment = ContentAlignment.TopLeft;
        _txtStatusBrakeCheck2.Title = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");

        // _txtResultLastCheck2
        _txtResultLastCheck2.BorderStyle = BorderStyle.None;
        _txtResultLastCheck2.Font = TpsFont.Font10;
        _txtResultLastCheck2.Location = new Point(54, 167);
        _txtResultLastCheck2.Multiline = true;
        _txtResultLastCheck2.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtResultLastCheck2.Size = new Size(106, 16);
        _txtResultLastCheck2.TabIndex = 9;
        _txtResultLastCheck2.TextAlignment = ContentAlignment.TopLeft;
        _txtResultLastCheck2.Title = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");

        // _lblStatusBrakeCheck2
        _lblStatusBrakeCheck2.BorderStyle = BorderStyle.None;
        _lblStatusBrakeCheck2.Font = TpsFont.Font10b;
        _lblStatusBrakeCheck2.Location = new Point(20, 197);
        _lblStatusBrakeCheck2.Multiline = true;
        _lblStatusBrakeCheck2.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStatusBrakeCheck2.Size = new Size(109, 18);
        _lblStatusBrakeCheck2.TabIndex = 8;
        _lblStatusBrakeCheck2.TextAlignment = ContentAlignment.TopLeft;
        _lblStatusBrakeCheck2.Title = _tpsRM.GetString("VIEW_TXT_CBC_STATUS").Trim();
        _lblStatusBrakeCheck2.WordWrap = true;

        // _lblResultLastCheck2
        _lblResultLastCheck2.BorderStyle = BorderStyle.None;
        _lblResultLastCheck2.Font = TpsFont.Font10b;
        _lblResultLastCheck2.Location = new Point(20, 141);
        _lblResultLastCheck2.Multiline = true;
        _lblResultLastCheck2.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblResultLastCheck2.Size = new Size(140, 18);
        _lblResultLastCheck2.TabIndex = 7;
        _lblResultLastCheck2.TextAlignment = ContentAlignment.TopLeft;
        _lblResultLastCheck2.Title = _tpsRM.GetString("VIEW_TXT_CBC_LASTCBC").Trim();
        _lblResultLastCheck2.WordWrap = true;

        // _picLED_BrakeStatus2
        _picLED_BrakeStatus2.AllowMultipleStates = true;
        _picLED_BrakeStatus2.BorderStyle = BorderStyle.None;
        _picLED_BrakeStatus2.Font = TpsFont.Font12b;
        _picLED_BrakeStatus2.Image = _tpsRM.GetImage(_LED_GRAY);
        _picLED_BrakeStatus2.Location = new Point(20, 220);
        _picLED_BrakeStatus2.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_BrakeStatus2.Size = new Size(21, 21);
        _picLED_BrakeStatus2.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_BrakeStatus2.TabIndex = 6;

        // _picLED_BrakeResult2
        _picLED_BrakeResult2.AllowMultipleStates = true;
        _picLED_BrakeResult2.BorderStyle = BorderStyle.None;
        _picLED_BrakeResult2.Font = TpsFont.Font12b;
        _picLED_BrakeResult2.Image = _tpsRM.GetImage(_LED_GRAY);
        _picLED_BrakeResult2.Location = new Point(20, 165);
        _picLED_BrakeResult2.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_BrakeResult2.Size = new Size(21, 21);
        _picLED_BrakeResult2.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_BrakeResult2.TabIndex = 4;

        // _txtNextCBC2
        _txtNextCBC2.BackColor = Color.Silver;
        _txtNextCBC2.BorderStyle = BorderStyle.None;
        _txtNextCBC2.Font = TpsFont.Font11;
        _txtNextCBC2.Location = new Point(20, 107);
        _txtNextCBC2.Multiline = true;
        _txtNextCBC2.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtNextCBC2.Size = new Size(140, 22);
        _txtNextCBC2.TabIndex = 3;
        _txtNextCBC2.TextAlignment = ContentAlignment.TopCenter;
        _txtNextCBC2.Title = "";

        // _lblNextCBC2
        _lblNextCBC2.BorderStyle = BorderStyle.None;
        _lblNextCBC2.Font = TpsFont.Font10b;
        _lblNextCBC2.Location = new Point(20, 86);
        _lblNextCBC2.Multiline = true;
        _lblNextCBC2.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblNextCBC2.Size = new Size(143, 18);
        _lblNextCBC2.TabIndex = 2;
        _lblNextCBC2.TextAlignment = ContentAlignment.TopLeft;
        _lblNextCBC2.Title = _tpsRM.GetString("VIEW_TXT_CBC_NEXT").Trim();

        // _txtBrakeInterval2
        _txtBrakeInterval2.BackColor = Color.Silver;
        _txtBrakeInterval2.BorderStyle = BorderStyle.None;
        _txtBrakeInterval2.Font = TpsFont.Font11;
        _txtBrakeInterval2.Location = new Point(20, 51);
        _txtBrakeInterval2.Multiline = true;
        _txtBrakeInterval2.SelectionColor = Color.FromArgb(0, 172, 182);
        _txtBrakeInterval2.Size = new Size(140, 22);
        _txtBrakeInterval2.TabIndex = 1;
        _txtBrakeInterval2.TextAlignment = ContentAlignment.TopCenter;
        _txtBrakeInterval2.Title = "";

        // _lblBrakeInterval2
        _lblBrakeInterval2.BorderStyle = BorderStyle.None;
        _lblBrakeInterval2.Font = TpsFont.Font10b;
        _lblBrakeInterval2.Location = new Point(20, 30);
        _lblBrakeInterval2.Multiline = true;
        _lblBrakeInterval2.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblBrakeInterval2.Size = new Size(143, 18);
        _lblBrakeInterval2.TabIndex = 0;
        _lblBrakeInterval2.TextAlignment = ContentAlignment.TopLeft;
        _lblBrakeInterval2.Title = _tpsRM.GetString("VIEW_TXT_CBC_INTERVAL").Trim();

        // The stop status page is built from eight hand-written rows, each pairing a name label
        // with a status LED.
        _lblStopFunctionName1 = new TpsLabel();
        _lblStopFunctionName2 = new TpsLabel();
        _lblStopFunctionName3 = new TpsLabel();
        _lblStopFunctionName4 = new TpsLabel();
        _lblStopFunctionName5 = new TpsLabel();
        _lblStopFunctionName6 = new TpsLabel();
        _lblStopFunctionName7 = new TpsLabel();
        _lblStopFunctionName8 = new TpsLabel();

        _picLED_Status1 = new PictureBox();
        _picLED_Status2 = new PictureBox();
        _picLED_Status3 = new PictureBox();
        _picLED_Status4 = new PictureBox();
        _picLED_Status5 = new PictureBox();
        _picLED_Status6 = new PictureBox();
        _picLED_Status7 = new PictureBox();
        _picLED_Status8 = new PictureBox();
        //
        // tpsLabelStopFunction1
        //
        _lblStopFunctionName1.BorderStyle = BorderStyle.None;
        _lblStopFunctionName1.Font = TpsFont.Font10b;
        // Rows are 25 pixels apart: label n is at x 270, y 52 + 25 × (n − 1), so row 8 lands at y
        // 227. Each label is 240 wide and 18 high.
        _lblStopFunctionName1.Location = new Point(270, 52);
        _lblStopFunctionName1.Multiline = false;
        _lblStopFunctionName1.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName1.Size = new Size(240, 18);
        _lblStopFunctionName1.TextAlignment = ContentAlignment.TopLeft;
        // GetStopFunctionName is called with the 1-based row numbers 1 through 8 to get each
        // label's text.
        _lblStopFunctionName1.Title = GetStopFunctionName(1);

        //
        // tpsLabelStopFunction2
        //
        _lblStopFunctionName2.BorderStyle = BorderStyle.None;
        _lblStopFunctionName2.Font = TpsFont.Font10b;
        _lblStopFunctionName2.Location = new Point(270, 77);
        _lblStopFunctionName2.Multiline = false;
        _lblStopFunctionName2.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName2.Size = new Size(240, 18);
        _lblStopFunctionName2.TextAlignment = ContentAlignment.TopLeft;
        _lblStopFunctionName2.Title = GetStopFunctionName(2);

        //
        // tpsLabelStopFunction3
        //
        _lblStopFunctionName3.BorderStyle = BorderStyle.None;
        _lblStopFunctionName3.Font = TpsFont.Font10b;
        _lblStopFunctionName3.Location = new Point(270, 102);
        _lblStopFunctionName3.Multiline = false;
        _lblStopFunctionName3.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName3.Size = new Size(240, 18);
        _lblStopFunctionName3.TextAlignment = ContentAlignment.TopLeft;
        _lblStopFunctionName3.Title = GetStopFunctionName(3);

        //
        // tpsLabelStopFunction4
        //
        _lblStopFunctionName4.BorderStyle = BorderStyle.None;
        _lblStopFunctionName4.Font = TpsFont.Font10b;
        _lblStopFunctionName4.Location = new Point(270, 127);
        _lblStopFunctionName4.Multiline = false;
        _lblStopFunctionName4.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName4.Size = new Size(240, 18);
        _lblStopFunctionName4.TextAlignment = ContentAlignment.TopLeft;
        _lblStopFunctionName4.Title = GetStopFunctionName(4);

        //
        // tpsLabelStopFunction5
        //
        _lblStopFunctionName5.BorderStyle = BorderStyle.None;
        _lblStopFunctionName5.Font = TpsFont.Font10b;
        _lblStopFunctionName5.Location = new Point(270, 152);
        _lblStopFunctionName5.Multiline = false;
        _lblStopFunctionName5.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName5.Size = new Size(240, 18);
        _lblStopFunctionName5.TextAlignment = ContentAlignment.TopLeft;
        _lblStopFunctionName5.Title = GetStopFunctionName(5);

        //
        // tpsLabelStopFunction6
        //
        _lblStopFunctionName6.BorderStyle = BorderStyle.None;
        _lblStopFunctionName6.Font = TpsFont.Font10b;
        _lblStopFunctionName6.Location = new Point(270, 177);
        _lblStopFunctionName6.Multiline = false;
        _lblStopFunctionName6.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName6.Size = new Size(240, 18);
        _lblStopFunctionName6.TextAlignment = ContentAlignment.TopLeft;
        _lblStopFunctionName6.Title = GetStopFunctionName(6);

        //
        // tpsLabelStopFunction7
        //
        _lblStopFunctionName7.BorderStyle = BorderStyle.None;
        _lblStopFunctionName7.Font = TpsFont.Font10b;
        _lblStopFunctionName7.Location = new Point(270, 202);
        _lblStopFunctionName7.Multiline = false;
        _lblStopFunctionName7.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName7.Size = new Size(240, 18);
        _lblStopFunctionName7.TextAlignment = ContentAlignment.TopLeft;
        _lblStopFunctionName7.Title = GetStopFunctionName(7);

        //
        // tpsLabelStopFunction8
        //
        _lblStopFunctionName8.BorderStyle = BorderStyle.None;
        _lblStopFunctionName8.Font = TpsFont.Font10b;
        _lblStopFunctionName8.Location = new Point(270, 227);
        _lblStopFunctionName8.Multiline = false;
        _lblStopFunctionName8.SelectionColor = Color.FromArgb(0, 172, 182);
        _lblStopFunctionName8.Size = new Size(240, 18);
        _lblStopFunctionName8.TextAlignment = ContentAlignment.TopLeft;
        _lblStopFunctionName8.Title = GetStopFunctionName(8);

        // picLED_Status1
        //
        _picLED_Status1.AllowMultipleStates = true;
        _picLED_Status1.BorderStyle = BorderStyle.None;
        _picLED_Status1.Font = TpsFont.Font12b;
        // Each LED sits at x 245, ending at 266, four pixels before its label. It sits two pixels
        // above the label: for row 1 the LED covers y 50 to 71 and the label y 52 to 70, so their
        // centers (about 60.5 and 61) line up.
        _picLED_Status1.Location = new Point(245, 50);
        _picLED_Status1.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status1.Size = new Size(21, 21);
        _picLED_Status1.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_Status1.Image = _tpsRM.GetImage(_LED_GRAY);

        // picLED_Status2
        //
        _picLED_Status2.AllowMultipleStates = true;
        _picLED_Status2.BorderStyle = BorderStyle.None;
        _picLED_Status2.Font = TpsFont.Font12b;
        _picLED_Status2.Location = new Point(245, 75);
        _picLED_Status2.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status2.Size = new Size(21, 21);
        _picLED_Status2.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_Status2.Image = _tpsRM.GetImage(_LED_GRAY);

        // picLED_Status3
        //
        _picLED_Status3.AllowMultipleStates = true;
        _picLED_Status3.BorderStyle = BorderStyle.None;
        _picLED_Status3.Font = TpsFont.Font12b;
        _picLED_Status3.Location = new Point(245, 100);
        _picLED_Status3.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status3.Size = new Size(21, 21);
        _picLED_Status3.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_Status3.Image = _tpsRM.GetImage(_LED_GRAY);

        // picLED_Status4
        //
        _picLED_Status4.AllowMultipleStates = true;
        _picLED_Status4.BorderStyle = BorderStyle.None;
        _picLED_Status4.Font = TpsFont.Font12b;
        _picLED_Status4.Location = new Point(245, 125);
        _picLED_Status4.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status4.Size = new Size(21, 21);
        _picLED_Status4.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_Status4.Image = _tpsRM.GetImage(_LED_GRAY);

        // picLED_Status5
        //
        _picLED_Status5.AllowMultipleStates = true;
        _picLED_Status5.BorderStyle = BorderStyle.None;
        _picLED_Status5.Font = TpsFont.Font12b;
        _picLED_Status5.Location = new Point(245, 150);
        _picLED_Status5.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status5.Size = new Size(21, 21);
        _picLED_Status5.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_Status5.Image = _tpsRM.GetImage(_LED_GRAY);

        // picLED_Status6
        //
        _picLED_Status6.AllowMultipleStates = true;
        _picLED_Status6.BorderStyle = BorderStyle.None;
        _picLED_Status6.Font = TpsFont.Font12b;
        _picLED_Status6.Location = new Point(245, 175);
        _picLED_Status6.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status6.Size = new Size(21, 21);
        _picLED_Status6.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_Status6.Image = _tpsRM.GetImage(_LED_GRAY);

        // picLED_Status7
        //
        _picLED_Status7.AllowMultipleStates = true;
        _picLED_Status7.BorderStyle = BorderStyle.None;
        _picLED_Status7.Font = TpsFont.Font12b;
        _picLED_Status7.Location = new Point(245, 200);
        _picLED_Status7.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status7.Size = new Size(21, 21);
        _picLED_Status7.SizeMode = PictureBoxSizeMode.StretchImage;
        _picLED_Status7.Image = _tpsRM.GetImage(_LED_GRAY);

        // picLED_Status8
        //
        _picLED_Status8.AllowMultipleStates = true;
        _picLED_Status8.BorderStyle = BorderStyle.None;
        _picLED_Status8.Font = TpsFont.Font12b;
        _picLED_Status8.Location = new Point(245, 225);
        _picLED_Status8.SelectionColor = Color.FromArgb(0, 172, 182);
        _picLED_Status8.Size = new Size(21, 21);
        _picLED_Status8.SizeMode = PictureBoxSizeMode.StretchImage;
        // Row 8's LED at y 225 follows the same 25-pixel step and pairs with the label at y 227.
        _picLED_Status8.Image = _tpsRM.GetImage(_LED_GRAY);


        // TabControl _tabControlSafetyController
        _tabControlSafetyController.SuspendLayout();
        // All five tab pages and the dialog itself have their layout suspended while they are
        // filled. The matching ResumeLayout(false) calls come after the dialog size is set.
        _tabPageSafetyConfigurationInfo.SuspendLayout();
        _tabPageSyncPositions.SuspendLayout();
        _tabPageSafetyMode.SuspendLayout();
        _tabPageCBC.SuspendLayout();
        _tabPageStopStatus.SuspendLayout();
        // With no target, SuspendLayout applies to the dialog itself; it is matched by
        // this.ResumeLayout(false) at the end.
        SuspendLayout();
        _tabControlSafetyController.BorderStyle = BorderStyle.None;
        // All five pages go into the tab control's Controls collection. Only the configuration
        // info and mode pages are added to TabPages below.
        _tabControlSafetyController.Controls.Add(_tabPageSafetyConfigurationInfo);
        _tabControlSafetyController.Controls.Add(_tabPageSafetyMode);
        _tabControlSafetyController.Controls.Add(_tabPageCBC);
        _tabControlSafetyController.Controls.Add(_tabPageStopStatus);
        _tabControlSafetyController.Controls.Add(_tabPageSyncPositions);
        // The configuration page is added to TabPages first and the mode page second, so index 0
        // refers to the configuration page.
        _tabControlSafetyController.TabPages.Add(_tabPageSafetyConfigurationInfo);
        _tabControlSafetyController.TabPages.Add(_tabPageSafetyMode);

        _tabControlSafetyController.Font = TpsFont.Font11b;
        _tabControlSafetyController.ImageList = null;
        _tabControlSafetyController.Location = new Point(5, 0);
        _tabControlSafetyController.Name = "_tabControlSafetyController";
        // SelectedIndex is set before SelectedIndexChanged is hooked up, so this assignment cannot
        // reach the handler. The handler is instead run once explicitly at the end of the method.
        _tabControlSafetyController.SelectedIndex = 0;
        _tabControlSafetyController.SelectionColor = Color.FromArgb(0, 172, 182);
        // Tab pages are placed at y 40 and are 278 high, so together they fill the control's
        // 318-pixel height (40 + 278) and its full 630-pixel width.
        _tabControlSafetyController.Size = new Size(630, 318);
        _tabControlSafetyController.TabIndex = 2;
        _tabControlSafetyController.SelectedIndexChanged += new EventHandler(OnTabControlSafetyControllerSelectedIndexChanged);
        // 
        // tabPageSafetyConfigurationInfo
        // 
        _tabPageSafetyConfigurationInfo.Controls.Add(_groupBoxSafetyConfigurationInformation);
        _tabPageSafetyConfigurationInfo.Controls.Add(_groupBoxSafetyStatus);
        _tabPageSafetyConfigurationInfo.Controls.Add(_groupBoxSafetyLockedInformation);
        _tabPageSafetyConfigurationInfo.Controls.Add(_groupBoxSafetyValidatedInformation);
        _tabPageSafetyConfigurationInfo.ImageIndex = -1;
        _tabPageSafetyConfigurationInfo.Location = new Point(0, 40);
        _tabPageSafetyConfigurationInfo.Name = "tabPage1";
        _tabPageSafetyConfigurationInfo.SelectionColor = Color.FromArgb(0, 172, 182);
        _tabPageSafetyConfigurationInfo.Size = new Size(630, 278);
        _tabPageSafetyConfigurationInfo.TabIndex = 1;
        _tabPageSafetyConfigurationInfo.Text = _tpsRM.GetString("VIEW_TXT_SUPERVISION_CONFIGURATION").Trim();

        // tabPageSyncPositions
        _tabPageSyncPositions.Controls.Add(_listViewSyncPositionDetails);
        _tabPageSyncPositions.Controls.Add(_tpsLabelSyncDetails);
        _tabPageSyncPositions.Controls.Add(_tpsLabelSyncStatus);
        _tabPageSyncPositions.Controls.Add(_picLED_SyncStatus);
        _tabPageSyncPositions.Controls.Add(_tpsLabelCurrentDriveModuleSync);
        _tabPageSyncPositions.ImageIndex = -1;
        _tabPageSyncPositions.Location = new Point(0, 40);
        _tabPageSyncPositions.Name = "tabPage4";
        _tabPageSyncPositions.SelectionColor = Color.FromArgb(0, 172, 182);
        _tabPageSyncPositions.Size = new Size(630, 278);
        _tabPageSyncPositions.TabIndex = 4;
        _tabPageSyncPositions.Text = _tpsRM.GetString("VIEW_TXT_SYNCHRONIZATION").Trim();

        // 
        // tabPageCBC
        // 
        _tabPageCBC.Controls.Add(_groupBoxCBCDrive1);
        _tabPageCBC.Controls.Add(_groupBoxCBCDrive2);
        _tabPageCBC.ImageIndex = -1;
        _tabPageCBC.Location = new Point(0, 40);
        _tabPageCBC.Name = "_tabPageCBC";
        _tabPageCBC.SelectionColor = Color.FromArgb(0, 172, 182);
        _tabPageCBC.Size = new Size(630, 278);
        _tabPageCBC.TabIndex = 5;
        _tabPageCBC.Text = _tpsRM.GetString("VIEW_TXT_CBC").Trim();
        // 
        // tabPageStopStatus
        // 
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName1);
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName2);
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName3);
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName4);
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName5);
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName6);
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName7);
        _tabPageStopStatus.Controls.Add(_lblStopFunctionName8);
        _tabPageStopStatus.Controls.Add(_picLED_Status1);
        _tabPageStopStatus.Controls.Add(_picLED_Status2);
        _tabPageStopStatus.Controls.Add(_picLED_Status3);
        _tabPageStopStatus.Controls.Add(_picLED_Status4);
        _tabPageStopStatus.Controls.Add(_picLED_Status5);
        _tabPageStopStatus.Controls.Add(_picLED_Status6);
        _tabPageStopStatus.Controls.Add(_picLED_Status7);
        _tabPageStopStatus.Controls.Add(_picLED_Status8);
        // The stop status page gets location, size and caption, but no ImageIndex or TabIndex,
        // unlike the other pages.
        _tabPageStopStatus.Location = new Point(0, 40);
        _tabPageStopStatus.Name = "_tabPageStopStatus";
        _tabPageStopStatus.SelectionColor = Color.FromArgb(0, 172, 182);
        _tabPageStopStatus.Size = new Size(630, 278);
        _tabPageStopStatus.Text = _tpsRM.GetString("VIEW_TXT_STOP_STATUS").Trim();
        // 
        // tabPageModeList
        // 
        _tabPageSafetyMode.Controls.Add(_radioButtonServiceMode);
        _tabPageSafetyMode.Controls.Add(_radioButtonCommissioningMode);
        _tabPageSafetyMode.Controls.Add(_radioButtonSafetySupervisionMode);
        _tabPageSafetyMode.Controls.Add(_tpsLabelModeDetails);
        _tabPageSafetyMode.Controls.Add(_txtModeError);
        _tabPageSafetyMode.ImageIndex = -1;
        _tabPageSafetyMode.Location = new Point(0, 40);
        _tabPageSafetyMode.Name = "tabPage3";
        _tabPageSafetyMode.SelectionColor = Color.FromArgb(0, 172, 182);
        _tabPageSafetyMode.Size = new Size(630, 278);
        _tabPageSafetyMode.TabIndex = 3;
        _tabPageSafetyMode.Text = _tpsRM.GetString("VIEW_TXT_MODE").Trim();

        // The Load item starts disabled and runs OnLoadItemClick once it is enabled and clicked.
        _cmdBarLoadItem = new MenuItem();
        _cmdBarLoadItem.Text = _tpsRM.GetString("VIEWCAL_TXT_LOAD").Trim();
        _cmdBarLoadItem.Click += new EventHandler(OnLoadItemClick);
        _cmdBarLoadItem.Enabled = false;
        // Prepare the MenuItems
        Menu = new MainMenu();
        Menu.MenuItems.Add(_cmdBarLoadItem);
        // The View caption is passed to the constructor without Trim, and the item starts enabled
        // with OnCmdViewClick attached.
        _cmdView = new MenuItem(_tpsRM.GetString("STBEVT_TXT_VIEW"));
        _cmdView.Click += new EventHandler(OnCmdViewClick);
        _cmdView.Enabled = true;
        Menu.MenuItems.Add(_cmdView);

        // Cancel button
        CancelItemEnabled = true;
        CancelItem.Text = _tpsRM.GetString("COMMON_TXT_CLOSE").Trim();

        // Only the tab control is added to MainPanel; every other control reaches the screen
        // through it.
        MainPanel.Controls.Add(_tabControlSafetyController);

        // Inherit makes the dialog follow the scaling of its parent container instead of scaling
        // by font or DPI itself.
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        // The size is set after the Width-based positions above were computed. Those positions
        // therefore used whatever Width the dialog had before this assignment.
        Size = new Size(640, 390);

        // Resumes layout in one batch: the tab control, the configuration page and its four group
        // boxes, both CBC boxes, the remaining pages and finally the dialog, each with false.
        _tabControlSafetyController.ResumeLayout(false);
        _tabPageSafetyConfigurationInfo.ResumeLayout(false);
        _groupBoxSafetyConfigurationInformation.ResumeLayout(false);
        _groupBoxSafetyStatus.ResumeLayout(false);
        _groupBoxSafetyLockedInformation.ResumeLayout(false);
        _groupBoxSafetyValidatedInformation.ResumeLayout(false);
        _groupBoxCBCDrive1.ResumeLayout(false);
        _groupBoxCBCDrive2.ResumeLayout(false);
        _tabPageSyncPositions.ResumeLayout(false);
        _tabPageSafetyMode.ResumeLayout(false);
        _tabPageCBC.ResumeLayout(false);
        _tabPageStopStatus.ResumeLayout(false);
        this.ResumeLayout(false);

        // Runs the selection handler once with a null sender and null arguments, so the initially
        // selected tab is processed as if the user had picked it. The handler must therefore keep
        // working when sender and e are null.
        OnTabControlSafetyControllerSelectedIndexChanged(null, null);
      }
      catch (GeneralException ex)
      {
        // GeneralException is caught before the general Exception. Both are passed to
        // ExceptionHelp.HandleException together with this dialog and the method name.
        ExceptionHelp.HandleException(this, "DRAVEVIOSafetyInit", ex);
      }
      catch (Exception ex)
      {
        // Every other exception lands here, including a FormatException from string.Format and any
        // failure while creating or configuring controls.
        ExceptionHelp.HandleException(this, "DRAVEVIOSafetyInit", ex);
      }
    }
    #endregion
  }
}
