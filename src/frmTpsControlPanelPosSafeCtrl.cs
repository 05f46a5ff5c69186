/*
 * Drives the tab pages and commands of a safety controller panel: which pages are shown, what each
 * page enables when selected, and the confirmation dialogs for mode, lock and validation changes.
 * Selecting a tab runs the selected-index handler, which refreshes that page's data, sets the menu
 * and action item, and turns on at most one of the sync, stop-function and CBC update timers.
 * Operating-mode events from the controller are marshalled onto the UI thread, where they
 * re-evaluate which controls are enabled. Confirmed requests go to DclSafetyController, and
 * negative result codes become warnings through ActOnErrorCode. A loaded configuration file is
 * followed by a restart message, and CopyFile moves a file into the sc options folder next to the
 * controller's current directory.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Dcl;

using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.IOSystemDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Taf.Base;

using Controller = DRAVEVIO.Robotics.Controllers.Controller;
using TabPage = DRAVEVIO.Robotics.Tps.Windows.Forms.TabPage;
using RadioButton = System.Windows.Forms.RadioButton;
using OperatingModeType = DRAVEVIO.Robotics.Dcl.Controller.OperatingModeType;
using OperatingModeTypeArgs = DRAVEVIO.Robotics.Dcl.Controller.OperatingModeTypeArgs;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
	public partial class TpsControlPanelPosSafeCtrl : GTPUMasterDialog, ITacSetup
	{
		#region  TAB PAGES

		/// <summary>
		/// Adds the page for tabType only when it is not already in the tab control, so repeated
		/// calls never duplicate a page. UNKNOWN returns at once; a value with no case adds nothing
		/// but still reaches Refresh.
		/// </summary>
		private void AddTabPage(Tabs tabType)
		{
            if (tabType == Tabs.UNKNOWN)
			{
				return;
			}

            switch(tabType)
			{
				case Tabs.SYNC:
					if (!_tabControlSafetyController.TabPages.Contains(_tabPageSyncPositions))
				{
					_tabControlSafetyController.AddTabPage(_tabPageSyncPositions);
				}
					break;
				case Tabs.SSC:					
					if (!_tabControlSafetyController.TabPages.Contains(_tabPageSafetyConfigurationInfo))
					{
						_tabControlSafetyController.AddTabPage(_tabPageSafetyConfigurationInfo);
					}
					break;
				case Tabs.MODE:
					if (!_tabControlSafetyController.TabPages.Contains(_tabPageSafetyMode))
					{
						_tabControlSafetyController.AddTabPage(_tabPageSafetyMode);
					}
					break;
				case Tabs.STOP:
					if (!_tabControlSafetyController.TabPages.Contains(_tabPageStopStatus))
				{
					_tabControlSafetyController.AddTabPage(_tabPageStopStatus);
				}
					break;
				case Tabs.CBC:
					if (!_tabControlSafetyController.TabPages.Contains(_tabPageCBC))
				{
					_tabControlSafetyController.AddTabPage(_tabPageCBC);
				}
					break;
			}
			
			Refresh();
		}

		private void RemoveTabPage(Tabs tabType)
		{
            if (tabType == Tabs.UNKNOWN)
			{
				return;
			}

			// The selection is captured before removal because removing a page shifts the indexes
			// of every later page.
			int currentIndex = _tabControlSafetyController.SelectedIndex;
			// Stays -1 when the requested page is not present, so the adjustment below leaves a
			// valid selection alone.
			int index = -1;

			switch(tabType)
			{
				case Tabs.SYNC:
					if (_tabControlSafetyController.TabPages.Contains(_tabPageSyncPositions))
				{
					index = _tabControlSafetyController.TabPages.IndexOf(_tabPageSyncPositions);
					_tabControlSafetyController.RemoveTabPage(index);
				}
					break;

				case Tabs.SSC:
					if (_tabControlSafetyController.TabPages.Contains(_tabPageSafetyConfigurationInfo))
					{
						index = _tabControlSafetyController.TabPages.IndexOf(_tabPageSafetyConfigurationInfo);
						_tabControlSafetyController.RemoveTabPage(index);					
					}					
					break;
				case Tabs.MODE:
					if (_tabControlSafetyController.TabPages.Contains(_tabPageSafetyMode))
					{
						index = _tabControlSafetyController.TabPages.IndexOf(_tabPageSafetyMode);
						_tabControlSafetyController.RemoveTabPage(index);
					}					
					break;
				case Tabs.STOP:
					if (_tabControlSafetyController.TabPages.Contains(_tabPageStopStatus))
				{
					index = _tabControlSafetyController.TabPages.IndexOf(_tabPageStopStatus);
					_tabControlSafetyController.RemoveTabPage(index);
				}
					break;
				case Tabs.CBC:
					if (_tabControlSafetyController.TabPages.Contains(_tabPageCBC))
				{
					index = _tabControlSafetyController.TabPages.IndexOf(_tabPageCBC);
					_tabControlSafetyController.RemoveTabPage(index);
				}
					break;
			  }

			// Example with pages SSC, MODE, SYNC, STOP and STOP selected at 3: removing SYNC at
			// index 2 gives 3 > 2, so the selection becomes 2 and STOP stays selected. Removing
			// the selected page itself falls back to the first page, index 0.
			if (currentIndex == index)
			{
				currentIndex = 0;
			}
			else if (index >= 0 && currentIndex > index)
			{
				currentIndex--;
			}

			_tabControlSafetyController.SelectedIndex = currentIndex;
			Refresh();
		}
		#endregion

        /// <summary>
        /// Yields consecutive pieces of str of length maxChunkSize, with a shorter last piece:
        /// "ABCDEFG" with size 3 gives "ABC", "DEF", "G", and an empty string yields nothing.
        /// maxChunkSize must be positive, otherwise i never advances.
        /// </summary>
        private static IEnumerable<string> Split(string str, int maxChunkSize)
        {
            for (int i = 0; i < str.Length; i += maxChunkSize)
            {
                if (i == str.Length)
                {
                    break;
                }
                else if (i + maxChunkSize <= str.Length)
                {
                    yield return str.Substring(i, maxChunkSize);
                }
                else
                {
                    yield return str.Substring(i, str.Length - i);
                }
            }
        }
		
		/// <summary>
		/// Shows the configuration checksum in a message box, one line for each piece that Chunk
		/// returns for size 20. Nothing is shown when the joined text is empty.
		/// </summary>
		private void OnSafetyCheckSumValueClick(object sender, System.EventArgs e)
		{
			String checkSum = "";
            // The null-conditional passes null to Chunk when no configuration information has been
            // read yet.
            foreach(string line in Chunk(_dclSafetyConfiguration?.SafetyCheckSum, 20))
            {
                // The first null or empty piece ends the loop, so later pieces are not added.
                if (String.IsNullOrEmpty(line))
                {
                    break;
                }
                // A newline goes only between pieces, so the text has no leading or trailing
                // break.
                if(checkSum.Length>0)
                    checkSum += "\n";
                checkSum += line;
            }
            if(String.IsNullOrEmpty(checkSum))
                return;
            GTPUMessageBox.Show(this, null, checkSum, _txtSafetyCheckSumHeader.Text,
                    MessageBoxIcon.Asterisk, MessageBoxButtons.OK);
		}

		#region Safety Mode

		/// <summary>
		/// Works out the requested mode by comparing the trimmed text of the clicked radio button
		/// with the trimmed resource strings, so surrounding spaces in either do not break the
		/// match. A confirmation appears only when the requested mode differs from
		/// _modePreviousStatus, and each mode has its own acknowledgement handler that receives the
		/// Yes or No answer.
		/// </summary>
		private void OnModeClick(object sender, System.EventArgs e)
		{
			try
			{
				// A sender that is not a RadioButton throws InvalidCastException, which the
				// general catch below hands to ExceptionHelp.
				if (((RadioButton)sender).Text.Trim().Equals(_tpsRM.GetString("VIEW_TXT_SERVICE_MODE").Trim()))
				{
					// _modePresentStatus is set even when no dialog follows, so it holds the last
					// recognised mode that was clicked.
					_modePresentStatus = _tpsRM.GetString("VIEW_TXT_SERVICE_MODE");
					if (_modePreviousStatus.Trim() != _modePresentStatus.Trim())
					{
						GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnServiceModeAck), 
						ModeStatusMsg(), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Warning, MessageBoxButtons.YesNo);
					}
				}
				else if (((RadioButton)sender).Text.Trim().Equals(_tpsRM.GetString("VIEW_TXT_SUPERVISION_MODE").Trim()))
				{
					_modePresentStatus = _tpsRM.GetString("VIEW_TXT_SUPERVISION_MODE");
					if (_modePreviousStatus.Trim() != _modePresentStatus.Trim())
					{
						GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnSupervisionModeAck), 
							ModeStatusMsg(), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Warning, MessageBoxButtons.YesNo);
					}
				}
				else if (((RadioButton)sender).Text.Trim().Equals(_tpsRM.GetString("VIEW_TXT_COMMISSIONING_MODE").Trim()))
				{
					_modePresentStatus = _tpsRM.GetString("VIEW_TXT_COMMISSIONING_MODE");
					if (_modePreviousStatus.Trim() != _modePresentStatus.Trim())
					{
						GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnCommissioningModeAck), 
							ModeStatusMsg(), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), MessageBoxIcon.Warning, MessageBoxButtons.YesNo);
					}
				}
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnModeClick", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnModeClick", exc);
			}
		}
		#endregion

		#region Safety Lock
		/// <summary>
		/// Only asks for confirmation; the lock or unlock is done in OnSafetyLockedAck after the
		/// user answers.
		/// </summary>
		private void OnSafetyLockClick(object sender, System.EventArgs e)
		{
			try
			{
				GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnSafetyLockedAck), 
					_tpsRM.GetString("VIEW_TXT_CONFIRM_LOCK_STATE_CHANGE"), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), 
					MessageBoxIcon.Warning, MessageBoxButtons.YesNo);
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnSafetyLockClick", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnSafetyLockClick", exc);
			}
		}
		#endregion

		#region Validate Safety

		/// <summary>
		/// Only asks for confirmation; the answer is passed to OnSafetyValidatedAck.
		/// </summary>
		private void OnSafetyValidateClick(object sender, System.EventArgs e)
		{
			try
			{
				GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnSafetyValidatedAck), 
					_tpsRM.GetString("VIEW_TXT_CONFIRM_VALIDATION_STATE_CHANGE"), _tpsRM.GetString("VIEWRDA_TXT_WARNING"), 
					MessageBoxIcon.Warning, MessageBoxButtons.YesNo);
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnSafetyValidateClick", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnSafetyValidateClick", exc);
			}
		}
		#endregion
		#region Safety Operating Mode
		/// <summary>
		/// Maps the selected page back to its Tabs value by reference comparison. A null page, or a
		/// page that matches none of the five page fields, gives UNKNOWN.
		/// </summary>
		private Tabs CurrentTab()
		{
			TabPage selectedTabPage = _tabControlSafetyController.TabPages[_tabControlSafetyController.SelectedIndex];

            Tabs result = Tabs.UNKNOWN;
			if(selectedTabPage == null)
			{
                result = Tabs.UNKNOWN;
			}
			else if(selectedTabPage == _tabPageSafetyConfigurationInfo)
			{
                result = Tabs.SSC;
			}
			else if(selectedTabPage == _tabPageSafetyMode)
			{
                result = Tabs.MODE;
			}
			else if(selectedTabPage == _tabPageSyncPositions)
			{
                result = Tabs.SYNC;
			}
			else if(selectedTabPage == _tabPageCBC)
			{
                result = Tabs.CBC;
			}
			else if(selectedTabPage == _tabPageStopStatus)
			{
                result = Tabs.STOP;
			}

			return result;
		}

		/// <summary>
		/// Control.Invoke runs OnOperatingModeChangeUI on the UI thread and waits for it to finish,
		/// because controls may only be changed on that thread. The mode argument is passed along,
		/// but the UI handler does not read it.
		/// </summary>
		private void OnOperatingModeChange(object sender, OperatingModeTypeArgs mode)
		{
			try
			{
				Invoke(new System.EventHandler(OnOperatingModeChangeUI), new object[] {sender, mode});
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnOperatingModeChange", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnOperatingModeChange", exc);
			}
		}

		/// <summary>
		/// Ignores its arguments; SetEnableStates reads the current operating mode from
		/// DclSafetyController instead.
		/// </summary>
		private void OnOperatingModeChangeUI(object sender, System.EventArgs e)
		{
			try
			{
				SetEnableStates();
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnOperatingModeChangeUI", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnOperatingModeChangeUI", exc);
			}
		}

		/// <summary>
		/// Only the SYNC and MODE pages have controls that depend on the operating mode; on other
		/// tabs nothing is changed. In any mode other than Auto and ManualFull, supervision and
		/// commissioning can be enabled but service mode cannot.
		/// </summary>
		private void SetEnableStates()
		{
			try
			{
				OperatingModeType currentOperatingMode = DclSafetyController.OperatingMode;

				if (CurrentTab() == Tabs.SYNC)
				{
					// Synchronization needs both the grant and Auto mode.
					ActionItem.Enabled = (IsSafetySynchronizationGranted) && 
						(currentOperatingMode == OperatingModeType.Auto);
				}
				else if (CurrentTab() == Tabs.MODE)
				{
					_radioButtonSafetySupervisionMode.Enabled = (IsSafetyServicesGranted) && 
						(currentOperatingMode != OperatingModeType.ManualFull);

					// Commissioning needs its own grant on top of the safety services grant.
					_radioButtonCommissioningMode.Enabled = (IsSafetyServicesGranted) && (IsCommissioningModeGranted) && 
						(currentOperatingMode != OperatingModeType.ManualFull);

					_radioButtonServiceMode.Enabled = (IsSafetyServicesGranted) && 
						(currentOperatingMode == OperatingModeType.Auto);
				}
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "SetEnableStates", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "SetEnableStates", exc);
			}
		}
		#endregion
		#region Tab Control Handlers

		/// <summary>
		/// Each branch refreshes the data of the newly selected page, sets up the menu and action
		/// item, and sets the three update timers so that only the timer for the visible page can
		/// run. CurrentTab is evaluated again for each branch test.
		/// </summary>
		private void OnTabControlSafetyControllerSelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (CurrentTab() == Tabs.SSC)
				{
					GetSafetyControllerStatus();

					// Configuration information is read again on each visit and kept in
					// _dclSafetyConfiguration, which the checksum click handler reads later.
					_dclSafetyConfiguration = DclSafetyController.GetSafetyConfigurationInformation();
					if (_dclSafetyConfiguration != null)
					{
						ShowSafetyConfigurationDetails(_dclSafetyConfiguration);
					}

					// The load and view menu items are left in place here; every other branch
					// removes them, and OnLoadItemClick acts only while this tab is selected.
					ActionItemEnabled = false;
					ActionItem.Enabled = false;

					if (Menu.MenuItems.Contains(_menuDriveModules))
					{
						Menu.MenuItems.Remove(_menuDriveModules);
					}

					EnableUpdateSyncInfoTimer(false);
					EnableStopFunctionUpdateTimer(false);
                    EnableCBCStateUpdateTimer(false);
				}
				else if (CurrentTab() == Tabs.MODE)
				{
					GetSafetyControllerStatus();

					Menu.MenuItems.Remove(_cmdBarLoadItem);
					Menu.MenuItems.Remove(_cmdView);					

					ActionItemEnabled = false;
					ActionItem.Enabled = false;

					if (Menu.MenuItems.Contains(_menuDriveModules))
					{
						Menu.MenuItems.Remove(_menuDriveModules);
					}					

					EnableUpdateSyncInfoTimer(false);
					EnableStopFunctionUpdateTimer(false);
                    EnableCBCStateUpdateTimer(false);
				}
				else if (CurrentTab() == Tabs.SYNC)
				{
					// This branch does not remove _menuDriveModules, unlike every other branch.
					UpdateDriveModuleInfo();

					Menu.MenuItems.Remove(_cmdBarLoadItem);
					Menu.MenuItems.Remove(_cmdView);					

					ActionItemEnabled = true;
					ActionItem.Text = _tpsRM.GetString("VIEW_TXT_SYNCHRONIZE");                    
                    // When InitSyncInfo fails, the action stays disabled and the sync timer is not
                    // started.
                    bool bInit = InitSyncInfo();

                    if (bInit)
                    {
                        ActionItem.Enabled = (IsSafetySynchronizationGranted) &&
                        (DclSafetyController.OperatingMode == OperatingModeType.Auto);
                    }
                    else
                    {
                        ActionItem.Enabled = false;
                    }

					EnableUpdateSyncInfoTimer(bInit);
					EnableStopFunctionUpdateTimer(false);
                    EnableCBCStateUpdateTimer(false);
				}
                else if (CurrentTab() == Tabs.CBC)
                {
                    UpdateCBCStates();

                    Menu.MenuItems.Remove(_cmdBarLoadItem);
					Menu.MenuItems.Remove(_cmdView);

                    ActionItemEnabled = true;
					ActionItem.Text = _tpsRM.GetString("VIEW_TXT_CBC_EXECUTE");

                    // Execute is offered only when CBC is configured and no program is running.
                    // The CBC timer runs only when CBC is configured and checks the running state
                    // again on each tick.
                    bool programRunning = GetRapidExecutionStatus() == ExecutionStatus.Running;
                    bool cbcConfigured = IsCBCConfigured();
                    ActionItem.Enabled = cbcConfigured && !programRunning;

                    if (Menu.MenuItems.Contains(_menuDriveModules))
					{
						Menu.MenuItems.Remove(_menuDriveModules);
					}

                    EnableUpdateSyncInfoTimer(false);
                    EnableCBCStateUpdateTimer(cbcConfigured);
                    EnableStopFunctionUpdateTimer(false);
                }
				else if (CurrentTab() == Tabs.STOP)
				{
                    UpdateStopStatus();

					Menu.MenuItems.Remove(_cmdBarLoadItem);
					Menu.MenuItems.Remove(_cmdView);					

					ActionItemEnabled = false;
					ActionItem.Enabled = false;

					if (Menu.MenuItems.Contains(_menuDriveModules))
					{
						Menu.MenuItems.Remove(_menuDriveModules);
					}
                    // A null configuration or a null stop-function list counts as none, and the
                    // timer then stays off.
                    bool stopFunctionsConfigured = _safetyConfiguration != null && _safetyConfiguration.StopFunctions != null && _safetyConfiguration.StopFunctions.Count > 0;
                    EnableUpdateSyncInfoTimer(false);
                    EnableStopFunctionUpdateTimer(stopFunctionsConfigured);
                    EnableCBCStateUpdateTimer(false);
				}
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnTabControlSafetyControllerSelectedIndexChanged", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnTabControlSafetyControllerSelectedIndexChanged", exc);
			}
		}
		#endregion

		#region Stop Function Controls
        /// <summary>
        /// Opens a new Controller for each call and disposes it on return; the CBC timer calls this
        /// on every tick.
        /// </summary>
        private ExecutionStatus GetRapidExecutionStatus()
        {
            using (Controller controller = new Controller())
            {
                return controller.Rapid.ExecutionStatus;
            }
        }

        /// <summary>
        /// Searches every module of task for routineName and returns true at the first hit. It
        /// returns false for a null task or when no module has the routine. The finally block
        /// disposes all fetched modules and the found routine, including on the early return.
        /// </summary>
        private bool RapidRoutineExists(Task task, string routineName)
        {
            Module[] modules = null;
            Routine routine = null;
            try
            {
                if (task == null)
                {
                    return false;
                }

                modules = task.GetModules();

                foreach (Module module in modules)
                {
                    routine = module.GetRoutine(routineName);
                    if (routine != null)
                    {
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                if (modules != null)
                {
                    foreach (Module module in modules)
                    {
                        module.Dispose();
                    }
                }
                
                if (routine != null)
                {
                    routine.Dispose();
                }
            }
        }

		private void OnStopFunctionTimerTick(object sender, System.EventArgs e)
		{
			try
			{
				// The timer is stopped while the page updates so that a slow update cannot overlap
				// the next tick.
				EnableStopFunctionUpdateTimer(false);				
				if (CurrentTab() == Tabs.STOP)
				{
                    UpdateStopStatus();
				}

				// Restarted even when another tab is selected, in which case later ticks do
				// nothing. After an exception the timer stays stopped, so the error is reported
				// once.
				EnableStopFunctionUpdateTimer(true);
			}
			catch(Exception exc)
			{
				EnableStopFunctionUpdateTimer(false);
				ExceptionHelp.HandleException(this, "OnStopFunctionTimerTick", exc);
			}
		}
        private void OnCBCTimerTick(object sender, System.EventArgs e)
        {
            try
            {
                // Uses the same stop, work and restart pattern as the stop-function tick, so an
                // exception leaves this timer stopped.
                EnableCBCStateUpdateTimer(false);

                if (CurrentTab() == Tabs.CBC)
                {
                    // Execute is re-evaluated on every tick, so it turns off while a program runs
                    // and returns, if CBC is configured, once the program stops.
                    bool programRunning = GetRapidExecutionStatus() == ExecutionStatus.Running;
                    if (programRunning)
                    {
                        ActionItem.Enabled = false;
                    }
                    else
                    {
                        ActionItem.Enabled = IsCBCConfigured();
                    }

                    UpdateCBCStates();
                }

                EnableCBCStateUpdateTimer(true);
            }
            catch (Exception exc)
            {
                EnableCBCStateUpdateTimer(false);
                ExceptionHelp.HandleException(this, "OnCBCTimerTick", exc);
            }
        }

		#endregion

		#region Menu Controls

		private void OnLoadItemClick(object sender, EventArgs e)
		{
			try
			{
				if (CurrentTab() == Tabs.SSC)
				{
					// The filter is the trimmed resource label followed by "(*.xml)| *.xml", so
					// only XML files are listed.
					LaunchFileDlg(_tpsRM.GetString("VIEW_TXT_SAFETY_CONFIG_FILE").Trim() + "(*.xml)| *.xml");
				}
			}            
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnLoadItemClick", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnLoadItemClick", exc);
			}
		}

		private void LaunchFileDlg(string filter)
		{
			try
			{
				//Create OpenFileDialog															
				GTPUOpenFileDialog dlg = new GTPUOpenFileDialog();
				dlg.Filter = filter;
				dlg.InitialDirectory = "";
				// The chosen file is processed in OnLoadConfigFileClosing, which is wired to the
				// dialog's Closing event before the dialog is shown.
				dlg.Closing += new System.ComponentModel.CancelEventHandler(this.OnLoadConfigFileClosing);
				dlg.ShowMe(this);						
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "LaunchFileDlg", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "LaunchFileDlg", exc);
			}            
		}
		
		/// <summary>
		/// Acts only when the dialog closed with OK and the SSC tab is still selected. A result of
		/// 0 or more counts as success and is followed by the restart message; a negative result
		/// shows a general load warning rather than going through ActOnErrorCode.
		/// </summary>
		private void OnLoadConfigFileClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				GTPUOpenFileDialog dlg = (GTPUOpenFileDialog)sender;

				if (dlg.DialogResult == DialogResult.OK)
				{
					if (CurrentTab() == Tabs.SSC)
					{

                        int result = DclSafetyController.LoadSafetyConfigurationFile(dlg.FileName);
						if (result >= 0)
						{
							RestartControllerMessage();
						}
						else
						{
							GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEW_TXT_LOAD_SAFETY_XML_FILE_ERROR_MSG"), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Warning, MessageBoxButtons.OK);
						}
					}
				}
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "OnLoadConfigFileClosing", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnLoadConfigFileClosing", exc);
			}
		}

		/// <summary>
		/// Created on first use and reused for all later file operations.
		/// </summary>
		private DRAVEVIO.Robotics.Dcl.FileSystem DclFilesystem
		{
			get
			{
				if (_dclFilesystem == null)
				{
					_dclFilesystem = new DRAVEVIO.Robotics.Dcl.FileSystem();
				}
				return _dclFilesystem;
			}
		}
		/// <summary>
		/// Puts the content of the controller file at srcPath into sc_cfg.xml under
		/// internal/options/sc, one folder above the current directory, and leaves a file at
		/// srcPath again. Trace: srcPath "/a/b/cfg.xml" gives folder "/Temp/cfg.xml", and current
		/// directory "/a/HOME" gives _destPath "/a/internal/options/sc/sc_cfg.xml". Returns false
		/// when the source is missing or any step throws.
		/// </summary>
		public bool CopyFile(string srcPath)
		{
			string  currentDir = String.Empty;
			string filename = String.Empty;
			string folder = String.Empty;
			
			try
			{
                _srcPath = srcPath;
                filename = @"/sc_cfg.xml";   //We want to save the file with the same name
                //we gave, after it is overwritten
                folder = @"/Temp" + srcPath.Substring(srcPath.LastIndexOf('/'),srcPath.Length - srcPath.LastIndexOf('/'));
                _destPath = @"/internal/options/sc";
                currentDir = DclFilesystem.CurrentDirectory;
                _destPath = currentDir.Substring(0, currentDir.LastIndexOf('/')) + _destPath;
				_destPath += filename;
				
				//If the predefined file already exists, then it should be deleted, otherwise we cannot rename a file
				//by its own name.
				if (DclFilesystem.FileExists(_destPath) && DclFilesystem.FileExists(_srcPath))
				{
					DclFilesystem.RemoveFile(_destPath);
				}
                //Copying the file.          
                if (DclFilesystem.FileExists(_srcPath))
                {
                    // Order matters: a local copy is fetched into folder, the rename moves the
                    // source to the destination, and the local copy is saved back to srcPath and
                    // then deleted. Fetching after the rename would find no source.
                    DclFilesystem.GetFileUsingPath(_srcPath, folder);
                    DclFilesystem.RenameFile(_srcPath,_destPath);
                    DclFilesystem.SaveFile(folder, _srcPath);
                    System.IO.File.Delete(folder);
                    return true;
                }
                else
                {
                    return false;
                }
			}
			catch(GeneralException exc)
			{
				ExceptionHelp.HandleException(this, "CopyFile", exc);
				// On failure any file at the destination is removed, so a failed copy leaves no
				// sc_cfg.xml behind.
				if (DclFilesystem.FileExists(_destPath))
				{
					DclFilesystem.RemoveFile(_destPath);
				}
				return false;
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "CopyFile", exc);
				if (DclFilesystem.FileExists(_destPath))
				{
					DclFilesystem.RemoveFile(_destPath);
				}
				return false;
			}
		}
		#endregion
		
		#region Message Handling

        /// <summary>
        /// Positive codes are treated as success and ignored. Zero and negative codes are matched
        /// on their low 16 bits, so the high bits of a negative code do not affect which text is
        /// chosen. For example, a code whose low 16 bits are 0xAB09 selects the not-in-manual-mode
        /// text. Any unlisted value, 0 included, falls to the default branch, which formats the
        /// full code into the unknown-error text.
        /// </summary>
        protected void ActOnErrorCode(int code)
        {
            if (code > 0)
            {
                return;                
            }            
            string s = null;
            switch (code & 0x0000ffff) {
                case 0xAB03: //43779
                   s = _tpsRM.GetString("VIEW_TXT_OPTION_MISSING");
                   break;
                case 0xAB09: //43785
                   s = _tpsRM.GetString("VIEW_TXT_NOT_IN_MANUAL_MODE");
                   break;
                case 0xAB0A: //43786
                   s = _tpsRM.GetString("VIEW_TXT_NOT_IN_MOTORS_OFF_STATE");
                   break;
                case 0xAB08: //43784 
                   s = _tpsRM.GetString("VIEW_TXT_FAILED_BECAUSE_CONFIG_LOCKED");
                   break;
                case 0x820D: //33293
                   s = _tpsRM.GetString("VIEW_TXT_FAILED_BECAUSE_UAS_GRANT_MISSING");
                   break;
                case 0xAB07: //43783
                   s = _tpsRM.GetString("VIEW_TXT_NO_SYNCCHECK_DEFINED");
                   break;
                case 0xAB06: //43782
                   s = _tpsRM.GetString("VIEW_TXT_FAULTY_CONFIG_FILE");
                   break;
                case 0xAB05: //43781
                   s = _tpsRM.GetString("VIEW_TXT_CONFIG_NEEDS_VALIDATE_BEFORE_LOCK");
                   break;                
                case 0xA01C: //40988
                   s = _tpsRM.GetString("VIEW_TXT_REQ_FILE_NOT_FOUND");
                   break;
                case 0xAB04: //43780 
                   s = _tpsRM.GetString("VIEW_TXT_INVALID_USER_ID");
                   break;
                default:
                   s = string.Format(_tpsRM.GetString("VIEW_TXT_UNKNOWN_ERROR_CODE"), code);
                   break;
            }

            if (s != null)
            {
                GTPUMessageBox.Show(this, null, s, _tpsRM.GetString("COMMON_TXT_WARNING"), MessageBoxIcon.Warning, MessageBoxButtons.OK);                
            }
        }

		/// <summary>
		/// On Yes, a checked lock box unlocks the configuration; otherwise the configuration is
		/// locked in the name of the current user.
		/// </summary>
		protected void OnSafetyLockedAck(object sender, MessageBoxEventArgs e)
		{
			try
			{
				if (e.DialogResult == DialogResult.Yes)
				{
                    string currentUser;
                    DclSafetyController.GetCurrentUser(out currentUser);

                    int result = _checkBoxSafetyLock.Checked ? DclSafetyController.SetSafetyConfigurationUnLocked() :
                                                        DclSafetyController.SetSafetyConfigurationLocked(currentUser);

					// Status and details are read again even when the call failed, so the page
					// shows the controller's actual state before any error message.
					GetSafetyControllerStatus();

					_dclSafetyConfiguration = DclSafetyController.GetSafetyConfigurationInformation();
					if (_dclSafetyConfiguration != null)
					{
						ShowSafetyConfigurationDetails(_dclSafetyConfiguration);
					}
					else
					{
						// This note appears when no configuration information can be read after
						// the change, in addition to any error-code warning below.
						GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEW_TXT_LOCK_STATE_CHANGE_FAILED"), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Warning, MessageBoxButtons.OK);
					}
                    // Only negative results are passed on; ActOnErrorCode would also ignore
                    // positive ones.
                    if (result < 0)
                    {
                        ActOnErrorCode(result);                        
                    }
				}
			}
			catch(GeneralException exc)
			{
                ExceptionHelp.HandleException(this, "OnSafetyLockedAck", exc);
			}
			catch(Exception exc)
			{
				ExceptionHelp.HandleException(this, "OnSafetyLockedAck", exc);
			}
		}
		#endregion		
	}
}
