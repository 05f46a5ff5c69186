/*
 * Handles the action button and live status displays of a safety-controller panel. On a SafeMove
 * controller the action button either asks to confirm position synchronization or starts a cyclic
 * brake check, depending on the current tab. Otherwise it sends edited PSC configuration codes and
 * always ends by offering a controller restart. Editing works as a cycle: activating a list row
 * places a textbox over the third column and enables the numpad, and closing the numpad checks the
 * entry, writes it into the row and sets _bDirty. _bDirty enables the OK button and decides
 * whether the action button sends anything. Stop-function LEDs and per-drive-module brake-check
 * states are refreshed from _safetyConfiguration and DclMotion, and event-log messages with one id
 * are marshalled onto the UI thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.Robotics;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Base;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Safety;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Controls;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
	public partial class TpsControlPanelPosSafeCtrl : GTPUMasterDialog, ITacSetup 
	{
		protected override void ActionItem_Click(object sender, System.EventArgs e)
		{
			// Declared outside the try blocks so the catch can name the unit whose code was being
			// sent when the failure happened.
			string szId = string.Empty;

			if (IsSafeMoveController)
			{
				if (CurrentTab() == Tabs.SYNC)
				{
					try
					{
            // The dialog returns at once; the Yes/No answer is handled later by
            // ExecuteSyncConfirmDialogResult.
            GTPUMessageBox.Show( this, new MessageBoxEventHandler( ExecuteSyncConfirmDialogResult ), _tpsRM.GetString("VIEW_TXT_SYNC_ACK_POSITIONS"), _tpsRM.GetString("VIEW_TXT_SYNCHRONIZATION"), MessageBoxIcon.Question, MessageBoxButtons.YesNo );
					}
					catch (Exception ex)
					{
						ExceptionHelp.GenerateException(this, "SyncSoftware", ex);
					}
				}
				else if (CurrentTab() == Tabs.CBC)
				{
					try
					{
						ExecuteCBC();
					}
					catch (Exception ex)
					{
						ExceptionHelp.GenerateException(this, "CBC", ex);
					}
				}
			}
			else
			{
				// With no edits, a click on a non-SafeMove controller does nothing at all.
				if (_bDirty)
				{
					try
					{
						// One slot per list row, by row index; rows that are skipped keep the
						// default 0, the same value given to rows tagged OK.
						int[] result = new int[_lviewPSCUnits.Items.Count];
						string strFail = string.Empty;

						ListViewItem item = null;
						// Loop through the items in the list.
						for (int i=0; i < _lviewPSCUnits.Items.Count; i++)
						{
							item = _lviewPSCUnits.Items[i];
							// Only rows with text in the third column take part; an empty code is
							// never sent.
							if (item.SubItems[2].Text != string.Empty)
							{
                szId = item.SubItems[0].Text;
								// Rows tagged "OK" are never sent to the controller and count as
								// success.
								if ((string)item.Tag != "OK")
                {
									result[i] = _dclController.SetPSCConfigCode(System.Convert.ToInt32(item.SubItems[0].Text), item.SubItems[2].Text);
								}
								else
								{
									result[i] = 0;
								}
								// A negative return marks failure; ids are appended with a
								// trailing space, so failures on units 1 and 3 give "1 3 ".
								if (result[i] < 0)
								{
									strFail = strFail + item.SubItems[0].Text + " ";
								}
							}
						}

						string[] optButtons = new string[] { _tpsRM.GetString("VIEWCPPSC_TXT_RESTART") };

						// Both outcomes register WarmStartController with a single restart button,
						// so the dialog always leads to the same restart handler.
						if (CheckHResult(result))
						{
              GTPUMessageBox.Show(this, new MessageBoxEventHandler(WarmStartController), _tpsRM.GetString("VIEWCPPSC_TXT_PIN_CORRECT"),_tpsRM.GetString("VIEWCPPSC_TXT_SAFETY_CONTROLLER"),MessageBoxIcon.Information, optButtons);
						}
						else
						{
							GTPUMessageBox.Show(this, new MessageBoxEventHandler(WarmStartController), string.Format(_tpsRM.GetString("VIEWCPPSC_TXT_PIN_NOT_CORRECT"), strFail), _tpsRM.GetString("VIEWCPPSC_TXT_SAFETY_CONTROLLER"), _tpsRM.GetImage("tpu-error32.png"), optButtons);
						}
					}
					catch (System.Exception e2)
					{
						// szId holds the id of the last row reached with a non-empty code, or
						// stays empty if the failure came before any such row.
						ExceptionHelp.TraceHandledSystemExceptions(this, "OnActionItemClick", e2, 
              " Failed to set pincode for SC: " + szId);
			      string[] optButtons = new string[] { _tpsRM.GetString("VIEWCPPSC_TXT_RESTART") };
            GTPUMessageBox.Show(this, new MessageBoxEventHandler(WarmStartController), string.Format(_tpsRM.GetString("VIEWCPPSC_TXT_PIN_EXCEPTION"), szId), _tpsRM.GetString("VIEWCPPSC_TXT_SAFETY_CONTROLLER"), _tpsRM.GetImage("tpu-error32.png"), optButtons );
					}
				}
			}
		}

		/// <summary>
		/// Shows the checksum of the activated row and either keeps it read-only or opens the
		/// inline editor for its code.
		/// </summary>
		private void OnLviewPSCUnitsItemActivate( object sender, System.EventArgs e )
		{
			try
			{
				// _checksumList must line up with the list rows, since it is indexed by the
				// selected row index.
				string szNumberSign = _checksumList[((ListView)sender).SelectedIndex];
				
				if (string.IsNullOrEmpty(szNumberSign))
				{
          _numSignValueLabel.Text = "-";
        }
				else
				{
					_numSignValueLabel.Text = szNumberSign;
				}

				ListViewItem item = ((ListView)sender).SelectedItem;

				_cmdView.Enabled = true;

				// Rows tagged "OK" are read-only: the editor stays hidden and OK reflects whether
				// other rows were edited.
				if (System.Convert.ToString(item.Tag) == "OK")
				{
					_tbxChangeValue.Visible = false;
					_NumPad.Enabled = false;
					_ok.Enabled = _bDirty;
					_cancel.Enabled = true;
				}
				else
				{
          // Returning here leaves the checksum label and _cmdView already updated, but the editor
          // is not opened.
          if (_grantSafetyConfig == null) // UAS is NOT allowed to change settings
          {
            GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWCPPSC_TXT_UAS_NOT_ALLOWED"), _tpsRM.GetString("VIEWCPPSC_TXT_UAS_INFO"), MessageBoxIcon.Information, MessageBoxButtons.OK);
            return;
          }
					Rectangle rect = item.Bounds;
					// Places the editor over the third column: x is the first two column widths
					// plus 10, so widths 60 and 80 give x = 150; y adds LISTVIEW_OFFSET + 3 to the
					// row top.
					_tbxChangeValue.Location = new Point( _lviewPSCUnits.Columns[0].Width + _lviewPSCUnits.Columns[1].Width + 10, rect.Top + LISTVIEW_OFFSET + 3);
					_tbxChangeValue.Size = new Size(_lviewPSCUnits.Columns[2].Width - 10, rect.Height);
					_tbxChangeValue.Text = item.SubItems[2].Text;
					_tbxChangeValue.Visible = true;
					_tbxChangeValue.BringToFront();
					_tbxChangeValue.SelectAll();
					_tbxChangeValue.Focus();
					_NumPad.Enabled = true;
					_ok.Enabled = false;
					_cancel.Enabled = false;
					// List, OK and Cancel stay disabled while editing; only OnNumPadClosed enables
					// them again.
					_lviewPSCUnits.Enabled = false;
				}
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.HandleException(this, "OnLviewPSCUnitsItemActivate", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnLviewPSCUnitsItemActivate", ex);
			}
		}
  
		/// <summary>
		/// Accepts a numpad entry into the selected row if it is exactly four characters long, then
		/// closes the editor.
		/// </summary>
		private void OnNumPadClosed( object sender, System.EventArgs e )
		{
			bool bValidNumber = true;
			try
			{
				// Only if OK
				if ( _NumPad.DialogResult == DialogResult.OK )
				{
					// Check if the number of digits enterd is 4
					if ( 4 != _NumPad.Target.Text.Length )
					{
						// Clearing this flag makes the finally block skip its restore, so the
						// editor and numpad stay open for a corrected entry.
						bValidNumber = false;
						GTPUMessageBox.Show( this, null,_tpsRM.GetString("VIEWCPPSC_TXT_WRONG_NB_DIGITS"), _tpsRM.GetString("VIEWCPPSC_TXT_SAFETY_CONTROLLER"), _tpsRM.GetImage("tpu-error32.png"), MessageBoxButtons.OK );
					}
					else
					{
						// The value goes into the third column of the selected row, which
						// ActionItem_Click later sends; setting _bDirty also enables OK below.
						_bDirty = true;
						_lviewPSCUnits.SelectedItem.SubItems[2].Text = _NumPad.Target.Text;
					}
				}
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.HandleException(this, "OnNumPadClosed", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnNumPadClosed", ex);
			}
			finally
			{
				// The flag is still true on Cancel and after a caught exception, so those paths
				// close the editor without marking anything dirty.
				if (bValidNumber)
				{
					_lviewPSCUnits.Enabled = true;
					_NumPad.Enabled = false;
					_tbxChangeValue.Visible = false;
					_ok.Enabled = _bDirty;
					_cancel.Enabled = true;
				}
			}
		}

		public void Uninstall()
		{
		}

    /// <summary>
    /// Always reports success; no setup is done here.
    /// </summary>
    public bool Install(Object tafSite, Object initData)
    {
      return true;
    }

    /// <summary>
    /// Refreshes eight fixed stop-function slots; it returns early when there is no configuration
    /// or no stop functions.
    /// </summary>
    private void UpdateStopStatus()
    {
      if (_safetyConfiguration == null || _safetyConfiguration.StopFunctions == null || _safetyConfiguration.StopFunctions.Count == 0)
      {
        return;
      }

      // Load the images and cache them in local variables
      Image imgLedRed = _tpsRM.GetImage(_LED_RED);
      Image imgLedGreen = _tpsRM.GetImage(_LED_GREEN);

      // All eight slots are queried whatever the count of StopFunctions; a slot whose state is
      // Invalid is hidden, with its label.
      StopFunctionState sf1State = GetStopFunctionState(1);
      StopFunctionState sf2State = GetStopFunctionState(2);
      StopFunctionState sf3State = GetStopFunctionState(3);
      StopFunctionState sf4State = GetStopFunctionState(4);
      StopFunctionState sf5State = GetStopFunctionState(5);
      StopFunctionState sf6State = GetStopFunctionState(6);
      StopFunctionState sf7State = GetStopFunctionState(7);
      StopFunctionState sf8State = GetStopFunctionState(8);
      // Show LEDs if state is not uknown/invalid

      _picLED_Status1.Visible = sf1State != StopFunctionState.Invalid;
      _lblStopFunctionName1.Visible = sf1State != StopFunctionState.Invalid;
      _picLED_Status2.Visible = sf2State != StopFunctionState.Invalid;
      _lblStopFunctionName2.Visible = sf2State != StopFunctionState.Invalid;
      _picLED_Status3.Visible = sf3State != StopFunctionState.Invalid;
      _lblStopFunctionName3.Visible = sf3State != StopFunctionState.Invalid;
      _picLED_Status4.Visible = sf4State != StopFunctionState.Invalid;
      _lblStopFunctionName4.Visible = sf4State != StopFunctionState.Invalid;
      _picLED_Status5.Visible = sf5State != StopFunctionState.Invalid;
      _lblStopFunctionName5.Visible = sf5State != StopFunctionState.Invalid;
      _picLED_Status6.Visible = sf6State != StopFunctionState.Invalid;
      _lblStopFunctionName6.Visible = sf6State != StopFunctionState.Invalid;
      _picLED_Status7.Visible = sf7State != StopFunctionState.Invalid;
      _lblStopFunctionName7.Visible = sf7State != StopFunctionState.Invalid;
      _picLED_Status8.Visible = sf8State != StopFunctionState.Invalid;
      _lblStopFunctionName8.Visible = sf8State != StopFunctionState.Invalid;

      // Low shows red and High shows green; any other state leaves the image the slot already had.
      if (sf1State == StopFunctionState.Low) _picLED_Status1.Image = imgLedRed;
      else if (sf1State == StopFunctionState.High) _picLED_Status1.Image = imgLedGreen;

      if (sf2State == StopFunctionState.Low) _picLED_Status2.Image = imgLedRed;
      else if (sf2State == StopFunctionState.High) _picLED_Status2.Image = imgLedGreen;

      if (sf3State == StopFunctionState.Low) _picLED_Status3.Image = imgLedRed;
      else if (sf3State == StopFunctionState.High) _picLED_Status3.Image = imgLedGreen;

      if (sf4State == StopFunctionState.Low) _picLED_Status4.Image = imgLedRed;
      else if (sf4State == StopFunctionState.High) _picLED_Status4.Image = imgLedGreen;

      if (sf5State == StopFunctionState.Low) _picLED_Status5.Image = imgLedRed;
      else if (sf5State == StopFunctionState.High) _picLED_Status5.Image = imgLedGreen;

      if (sf6State == StopFunctionState.Low) _picLED_Status6.Image = imgLedRed;
      else if (sf6State == StopFunctionState.High) _picLED_Status6.Image = imgLedGreen;

      if (sf7State == StopFunctionState.Low) _picLED_Status7.Image = imgLedRed;
      else if (sf7State == StopFunctionState.High) _picLED_Status7.Image = imgLedGreen;

      if (sf8State == StopFunctionState.Low) _picLED_Status8.Image = imgLedRed;
      else if (sf8State == StopFunctionState.High) _picLED_Status8.Image = imgLedGreen;

    }

    /// <summary>
    /// Starts or stops _timerCBC.
    /// </summary>
    private void EnableCBCStateUpdateTimer(bool state)
    {
      _timerCBC.Enabled = state;
    }

    /// <summary>
    /// Builds the brake-check result and status for each drive module and writes them into the
    /// first two display slots.
    /// </summary>
    private void UpdateCBCStates()
    {
      try
      {
        for (int i = 0; i < _safetyConfiguration.DriveModules.Count; i++)
        {
          // Defaults are gray LEDs with "undefined" text and blank times, and they remain whenever
          // a module, its CyclicBrakeCheck or the state query is missing.
          Image imgDriveModuleResult = _tpsRM.GetImage(_LED_GRAY);
          Image imgDriveModuleStatus = _tpsRM.GetImage(_LED_GRAY);
          string szResult = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");
          string szStatus = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");
          string szBnextCBC = string.Empty;
          string szBinterval = string.Empty;

          DriveModule driveModule = _safetyConfiguration.DriveModules[i];
          if (driveModule != null)
          {
            if (driveModule.CyclicBrakeCheck != null)
            {
              // The interval comes from the configuration, so it is shown even when the state
              // query below fails.
              szBinterval = string.Format(_tpsRM.GetString("VIEW_TXT_CBC_HOURS"), driveModule.CyclicBrakeCheck.TestInterval);
              CBCState cbcState = new CBCState();
              int iRetVal = DclMotion.GetCBCState(i, ref cbcState);
              // A negative return leaves every default in place, including a blank next-check
              // time.
              if (iRetVal >= 0)
              {
                // A positive NextCBC is formatted as hours (12 gives the hours text with 12); zero
                // or less shows the "now" text instead.
                szBnextCBC = (cbcState.NextCBC > 0 ? string.Format(_tpsRM.GetString("VIEW_TXT_CBC_HOURS"), cbcState.NextCBC) : _tpsRM.GetString("VIEW_TXT_CBC_NOW"));
                switch (cbcState.TestResult)
                {
                  case CBCTestResult.Ok:
                    imgDriveModuleResult = _tpsRM.GetImage(_LED_GREEN);
                    szResult = _tpsRM.GetString("VIEW_TXT_CBC_TEST_OK");
                    break;
                  case CBCTestResult.Warning:
                    imgDriveModuleResult = _tpsRM.GetImage(_LED_YELLOW);
                    szResult = _tpsRM.GetString("VIEW_TXT_CBC_TEST_WARNING");
                    break;
                  case CBCTestResult.Error:
                    imgDriveModuleResult = _tpsRM.GetImage(_LED_RED);
                    szResult = _tpsRM.GetString("VIEW_TXT_CBC_TEST_ERROR");
                    break;
                  case CBCTestResult.NotTested:
                    imgDriveModuleResult = _tpsRM.GetImage(_LED_GRAY);
                    szResult = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");
                    break;
                  case CBCTestResult.Unknown:
                    imgDriveModuleResult = _tpsRM.GetImage(_LED_GRAY);
                    szResult = _tpsRM.GetString("VIEW_TXT_CBC_INVALID_STATE");
                    break;
                }
                switch (cbcState.Status)
                {
                  case CBCStatus.Ok:
                    imgDriveModuleStatus = _tpsRM.GetImage(_LED_GREEN);
                    szStatus = _tpsRM.GetString("VIEW_TXT_CBC_STATUS_OK");
                    break;
                  case CBCStatus.PreWarning:
                    imgDriveModuleStatus = _tpsRM.GetImage(_LED_YELLOW);
                    szStatus = _tpsRM.GetString("VIEW_TXT_CBC_STATUS_PREWARNING");
                    break;
                  case CBCStatus.RequireCBC:
                    imgDriveModuleStatus = _tpsRM.GetImage(_LED_RED);
                    szStatus = _tpsRM.GetString("VIEW_TXT_CBC_STATUS_REQCBC");
                    break;
                  case CBCStatus.NotInitialized:
                    imgDriveModuleStatus = _tpsRM.GetImage(_LED_GRAY);
                    szStatus = _tpsRM.GetString("VIEW_TXT_CBC_UNDEFINED_STATE");
                    break;
                  case CBCStatus.Unknown:
                    imgDriveModuleStatus = _tpsRM.GetImage(_LED_GRAY);
                    szStatus = _tpsRM.GetString("VIEW_TXT_CBC_INVALID_STATE");
                    break;
                }
              }
            }
          }
          // Only indexes 0 and 1 have display slots; any further modules are read but not shown.
          if (i == 0)
          {
            _picLED_BrakeResult1.Image = imgDriveModuleResult;
            _picLED_BrakeStatus1.Image = imgDriveModuleStatus;
            _txtResultLastCheck1.Title = szResult;
            _txtStatusBrakeCheck1.Title = szStatus;
            _txtNextCBC1.Title = szBnextCBC;
            _txtBrakeInterval1.Title = szBinterval;
          }
          // Only on dual drive system
          else if (i == 1)
          {
            _picLED_BrakeResult2.Image = imgDriveModuleResult;
            _picLED_BrakeStatus2.Image = imgDriveModuleStatus;
            _txtResultLastCheck2.Title = szResult;
            _txtStatusBrakeCheck2.Title = szStatus;
            _txtNextCBC2.Title = szBnextCBC;
            _txtBrakeInterval2.Title = szBinterval;
          }
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Asks for confirmation only when the motors are on, with ExecuteCBCConfirmDialogResult
    /// handling the answer; otherwise it shows a warning that motors must be on.
    /// </summary>
    private void ExecuteCBC()
    {
      try
      {
        if (DclSafetyController.State == Controller.StateType.MotorOn)
        {
          GTPUMessageBox.Show(this, new MessageBoxEventHandler(ExecuteCBCConfirmDialogResult), _tpsRM.GetString("VIEW_TXT_CBC_EXECUTE_CONFIRM2"), _tpsRM.GetString("VIEW_TXT_CBC"), MessageBoxIcon.Information, MessageBoxButtons.OKCancel);
        }
        else
        {
          GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEW_TXT_CBC_EXECUTE_MOTORS_ON"), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Warning, MessageBoxButtons.OK);
        }
      }
      catch (Exception ex)
      {
        ExceptionHelp.GenerateException(this, "ExecuteCBC", ex);
      }
    }

		/// <summary>
		/// Filters event-log messages and passes matching ones to the UI thread through a
		/// synchronous Invoke.
		/// </summary>
		private void OnEventLogNewMsg(object sender, EventArgs e)
		{
			try
			{
				// A direct cast, so EventArgs of any other type throws and ends in the catch
				// below.
				EventMessage eventMessage = (EventMessage)e;

				if (eventMessage != null)
				{
					if (eventMessage.Id == "90507") // PSC SW is out of sync
					{
            Invoke(new EventHandler(OnEventLogNewMsgUI), new object[] {sender, e});
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "OnEventLogNewMsg", ex);
			}
		}

		/// <summary>
		/// Runs on the UI thread through Invoke and shows the message title and consequences,
		/// separated by a blank line.
		/// </summary>
		void OnEventLogNewMsgUI(object sender, EventArgs e)
		{
			try
			{
				EventMessage eventMessage = (EventMessage)e;

				if (eventMessage != null)
				{
					// The id is checked again, so calling this directly with another message shows
					// nothing.
					if (eventMessage.Id == "90507") // PSC SW is out of sync
					{
						GTPUMessageBox.Show(this, null, String.Format("{0}\n\n{1}", eventMessage.Title, eventMessage.Consequences), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Information, MessageBoxButtons.OK);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "OnEventLogNewMsgUI", ex);
			}
		}
	}
}
