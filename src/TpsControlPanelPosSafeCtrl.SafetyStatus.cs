/*
 * Backs the safety pages of a control panel dialog by reading and changing safety controller state
 * through DclSafetyController and mirroring it in checkboxes, radio buttons, group boxes, menu
 * items and a sync list. Message-box callbacks change validation, safety mode or lock state, then
 * refresh the dialog through GetSafetyControllerStatus or UpdateSafetyModeStatus. A timer tick
 * reads joint positions from the motion tasks into the sync position list, and on every fifth tick
 * it also updates the sync supervision LED. The mode callbacks, UpdateSafetyModeStatus and
 * ModeStatusMsg share the _modePreviousStatus and _modePresentStatus texts, and GetSignalValue
 * keeps found signals in _stopSignals. Most methods hand exceptions to
 * ExceptionHelp.HandleException, while the restart and force-unlock path uses ReThrowException and
 * GenerateException instead.
 */
using System;
using System.Resources;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Safety;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.IOSystemDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps;
using Controller = DRAVEVIO.Robotics.Controllers.Controller;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
	public partial class TpsControlPanelPosSafeCtrl : GTPUMasterDialog, ITacSetup
	{
		/// <summary>
		/// Runs when the user answers the validation question, and does nothing unless the answer
		/// is Yes. The validate checkbox is read at answer time: when it is checked, validation is
		/// cleared, and when it is unchecked, the configuration is validated under the name from
		/// GetCurrentUser.
		/// </summary>
		protected void OnSafetyValidatedAck(object sender, MessageBoxEventArgs e)
		{
			if (e.DialogResult == DialogResult.Yes)
			{
				try
				{
					#region Get user
					string user;
					DclSafetyController.GetCurrentUser(out user);
					#endregion

					#region Set the correct mode
					int retVal;
					if (_checkBoxSafetyValidate.Checked)
						retVal = DclSafetyController.SetSafetyConfigurationNotValidated();
					else
						retVal = DclSafetyController.SetSafetyConfigurationValidated(user);
					#endregion

					// The status is refreshed before anything else, so the checkboxes and group
					// boxes follow the controller's real state even when the set call failed.
					GetSafetyControllerStatus();

					#region Show safety configuratoion details
					// The details are kept in _dclSafetyConfiguration. A null result means they
					// could not be read, and the user gets a warning instead.
					_dclSafetyConfiguration = DclSafetyController.GetSafetyConfigurationInformation();
					if (_dclSafetyConfiguration != null)
					{
						ShowSafetyConfigurationDetails(_dclSafetyConfiguration);
					}
					else
					{
						GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEW_TXT_VALIDATION_STATE_CHANGE_FAILED"), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Warning, MessageBoxButtons.OK);
					}
					#endregion

					// Zero and positive return codes count as success. A negative code is reported
					// only after the dialog has been refreshed and the details shown.
					if (retVal < 0)
					{
						ActOnErrorCode(retVal);
					}
				}
				catch (GeneralException gEx)
				{
					ExceptionHelp.HandleException(this, "OnSafetyValidatedAck", gEx);
				}
				catch (Exception ex)
				{
					ExceptionHelp.HandleException(this, "OnSafetyValidatedAck", ex);
				}
			}
		}
		/// <summary>
		/// Runs when the user answers the supervision mode question. On Yes and a non-negative
		/// return, the present mode text is copied into _modePreviousStatus. UpdateSafetyModeStatus
		/// runs after the try for every answer and after exceptions too, so the radio buttons go
		/// back to the mode the controller reports. When that read succeeds, it also overwrites
		/// _modePreviousStatus.
		/// </summary>
		protected void OnSupervisionModeAck(object sender, MessageBoxEventArgs e)
		{
			try 
			{
				if (e.DialogResult == DialogResult.Yes)
				{
					//try to set the mode
					int retval = DclSafetyController.SetSafetySupervisionMode();
					if (retval >= 0)
					{
						//save preview mode 
						_modePreviousStatus = _modePresentStatus;
					}
					else
					{
						ActOnErrorCode(retval);
					}	// if (retval >= 0)
				}	//if (e.DialogResult == DialogResult.Yes
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "OnSupervisionModeAck", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnSupervisionModeAck", ex);
			}
			//Update status anyway	
			UpdateSafetyModeStatus();
		}

		/// <summary>
		/// Works the same way as OnSupervisionModeAck, but requests commissioning mode.
		/// </summary>
		protected void OnCommissioningModeAck(object sender, MessageBoxEventArgs e)
		{
			try 
			{
				if (e.DialogResult == DialogResult.Yes)
				{
					//try to set the mode
					int retval = DclSafetyController.SetCommissioningMode();
					if (retval >= 0)
					{
						//save preview mode 
						_modePreviousStatus = _modePresentStatus;
					}
					else
					{
						//show error message
						ActOnErrorCode(retval);
					}	// if (retval >= 0)
				}	//if (e.DialogResult == DialogResult.Yes
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "OnCommissioningModeAck", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnCommissioningModeAck", ex);
			}
			//Update status anyway	
			UpdateSafetyModeStatus();
		}

		/// <summary>
		/// Works the same way as OnSupervisionModeAck, but requests service mode.
		/// </summary>
		protected void OnServiceModeAck(object sender, MessageBoxEventArgs e)
		{
			try 
			{
				if (e.DialogResult == DialogResult.Yes)
				{
					//try to set the mode
					int retval = DclSafetyController.SetServiceMode();
					if (retval >= 0)
					{
						//save preview mode 
						_modePreviousStatus = _modePresentStatus;
					}
					else
					{
						//show error message
						ActOnErrorCode(retval);
					}	// if (retval >= 0)
				}	//if (e.DialogResult == DialogResult.Yes
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "OnServiceModeAck", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnServiceModeAck", ex);
			}
			//Update status anyway	
			UpdateSafetyModeStatus();
		}

		//Validate the date and time format
		private string ValidateDateAndTime(string dateAndTime)
		{
			// Turns a T-separated date-time into the date, a space, hh:mm:ss and the offset. For a
			// time part of 12:30:45.123+02:00, the result keeps 12:30:45 and then +02:00. The date
			// part is never split on signs, so its dashes do not matter.
			string date = string.Empty;
			string time = string.Empty;
			string[] utc = null;
			string completeDateTime = string.Empty;
			try
			{
				string[] data = dateAndTime.Split('T');
				date = data[0];
				//Split the date and time to remove milli seconds
				time = data[1].Substring(0, 8);
				// The offset is taken only when the time part splits into exactly two pieces on +
				// or -, and it includes the sign. A time part with no sign, such as 12:30:45Z,
				// gets +00:00 instead.
				utc = data[1].Split('+', '-');
				//Combine and display date and time
				completeDateTime = string.Format("{0} {1}{2}", date, time, utc.Length == 2 ? data[1].Substring(utc[0].Length) : "+00:00");
			}
			catch (GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "ValidateDateAndTime", gEx);
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "ValidateDateAndTime", ex);
			}
			// Input without a T, or with a time part shorter than eight characters, throws inside
			// the try. The exception is handled, and the empty string set at the start is
			// returned.
			return completeDateTime;
		}

		//Validate the string length
		private string ValidateString(string data)
		{
			// Text longer than 24 characters is cut to its first 22 characters plus "...", which
			// gives 25 characters. A 30-character name ends up as 22 characters plus the dots, and
			// a name of exactly 24 characters is kept whole. A null argument throws, which is
			// handled, and the empty string is returned.
			const int maximumStringLength = 24;
			const int indexLength = 22;
			try
			{
				if (data.Length > maximumStringLength)
					return data.Substring(0, indexLength) + "...";
				else
					return data;
			}
			catch (GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "ValidateString", gEx);
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "ValidateString", ex);
			}
			return string.Empty;
		}


		/// <summary>
		/// This function updates all the Supervision mode buttons
		/// </summary>
		public void UpdateSafetyModeStatus()
		{
			// The error text is hidden first and shown again only by SetSafetyModeErrorState. A
			// successful read checks the matching radio button and stores that mode's localized
			// name as the previous mode.
			try 
			{
				//hide error text
				_txtModeError.Visible = false;

				SafetyModeStatus modeStatus = SafetyModeStatus.None;
				int retval = DclSafetyController.GetSafetyModeStatus(ref modeStatus);
				// Only a strictly positive return counts as success here, unlike the set calls
				// above, where zero is also accepted. A zero return lands in the error state.
				if ( retval > 0 )
				{
					if ( modeStatus == SafetyModeStatus.Supervision )
					{
						_radioButtonSafetySupervisionMode.Checked = true;
						_modePreviousStatus = _tpsRM.GetString("VIEW_TXT_SUPERVISION_MODE");
					}
					else if ( modeStatus == SafetyModeStatus.Commissioning )
					{
						_radioButtonCommissioningMode.Checked = true;
						_modePreviousStatus = _tpsRM.GetString("VIEW_TXT_COMMISSIONING_MODE");
					}
					else if ( modeStatus == SafetyModeStatus.Service )
					{
						_radioButtonServiceMode.Checked = true;
						_modePreviousStatus = _tpsRM.GetString("VIEW_TXT_SERVICE_MODE");
					}
					else
					{
						//wrong/unknown safety mode
						SetSafetyModeErrorState();
					}
				}
				else
				{
					//wrong onfiguration
					SetSafetyModeErrorState();

				}
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "UpdateSafetyModeStatus", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "UpdateSafetyModeStatus", ex);
			}
		}

		/// <summary>
		/// Sets the setup dialog state if an error ocurred while trying to get the safety mode
		/// </summary>
		private void SetSafetyModeErrorState ()
		{
			// All three radio buttons are cleared, so none appears selected. The previous-mode
			// text becomes the unknown-mode label that ModeStatusMsg later shows.
			_radioButtonSafetySupervisionMode.Checked = false;
			_radioButtonServiceMode.Checked = false;
			_radioButtonCommissioningMode.Checked = false;
			_modePreviousStatus = _tpsRM.GetString("VIEW_TXT_UNKNOWN_SAFETY_MODE");
			_txtModeError.Visible = true;
		}

		/// <summary>
		/// This function returns the message to be displayed depending on the
		/// present mode
		/// </summary>
		public string ModeStatusMsg()
		{
			try 
			{
				// The previous mode goes in as the first format argument and the present mode as
				// the second. If the resource text is not a valid format for these two arguments,
				// the FormatException is handled and an empty string is returned.
				return string.Format(_tpsRM.GetString("VIEW_TXT_MODE_MSG"), _modePreviousStatus, _modePresentStatus);
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "ModeStatusMsg", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "ModeStatusMsg", ex);
			}
			return string.Empty;
		}
	
		/// <summary>
		/// This method shows all details of the safety configuration
		/// </summary>
		public void ShowSafetyConfigurationDetails(Dcl.SafetyConfiguration dclSafetyConfiguration)
		{
			// Each text box gets an empty string when its value is null or empty. Names, checksum
			// and version are truncated by ValidateString, and the three date-time values are
			// reformatted by ValidateDateAndTime. A null argument throws on the first assignment,
			// which is handled, and every box keeps its old text.
			try 
			{
				//If the value of the attribute is null, we instantiate it to string empty. Otherwise we
				//display the value of the attribute
                _txtSafetyUniqueNameValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyUniqueName)) ? ValidateString(dclSafetyConfiguration.SafetyUniqueName) : string.Empty;
				_txtSafetyCheckSumValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyCheckSum)) ? ValidateString(dclSafetyConfiguration.SafetyCheckSum) : string.Empty;
				_txtSafetyConfigDateAndTimeValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyCreatedDateAndTime)) ? ValidateDateAndTime(dclSafetyConfiguration.SafetyCreatedDateAndTime) : string.Empty;
				_txtSafetyCreatedByValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyCreatedBy)) ? ValidateString(dclSafetyConfiguration.SafetyCreatedBy) : string.Empty;
				_txtSafetyVersionValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyVersionNo)) ? ValidateString(dclSafetyConfiguration.SafetyVersionNo) : string.Empty;
				// The validated-by and locked-by names are shown in full, without the 24-character
				// limit.
				_txtSafetyValidatedByValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyValidatedBy)) ? dclSafetyConfiguration.SafetyValidatedBy : string.Empty;
				_txtSafetyValidatedDateAndTimeValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyValidatedDateAndTime)) ? ValidateDateAndTime(dclSafetyConfiguration.SafetyValidatedDateAndTime) : string.Empty;
				_txtSafetyLockedByValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyLockedBy)) ? dclSafetyConfiguration.SafetyLockedBy : string.Empty;
				_txtSafetyLockedDateAndTimeValue.Text = (!string.IsNullOrEmpty(dclSafetyConfiguration.SafetyLockedDateAndTime)) ? ValidateDateAndTime(dclSafetyConfiguration.SafetyLockedDateAndTime) : string.Empty;
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "ShowSafetyConfigurationDetails", gEx);
			}
			catch(Exception ex)
			{
                ExceptionHelp.HandleException(this, "ShowSafetyConfigurationDetails", ex);
			}
		}
		 
	
	
		/// <summary>
		/// This will display a message box, suggesting to the user that the controller
		/// need to be restarted
		/// </summary>
		private void RestartControllerMessage()
		{
			// The Yes or No answer is routed to RestartController.
			GTPUMessageBox.Show(this, new MessageBoxEventHandler (RestartController), _tpsRM.GetString("VIEW_TXT_SAFETY_WARM_RESTART"), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Question, MessageBoxButtons.YesNo);
		}
		
		//Restarting the Controller
		private void RestartController(object sender, MessageBoxEventArgs e)
		{
			try
			{
				if (e.DialogResult == DialogResult.Yes)
				{
					// Mastership is released in the finally block, so it is given back even when
					// Restart throws. If RequestMaster itself throws, ReleaseMaster is not called.
					DclSafetyController.RequestMaster();
					try
					{
						DclSafetyController.Restart();
					}
					finally
					{
						DclSafetyController.ReleaseMaster();
					}
				}
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.ReThrowException(this, "RestartController", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "RestartController", ex);
			}
		}
		/// <summary>
		/// This will ask the user wether or not to force unlock the safety controller
		/// </summary>
		/// <param name="sender">The object that raised the event</param>
		/// <param name="e">The eventargs belonging to this event</param>
		private void ForceSafetyUnlock(object sender, MessageBoxEventArgs e)
		{
			// Only a Yes answer attempts the forced unlock.
			if(e.DialogResult == DialogResult.Yes) 
			{
				ForceUnlock();
			}
		}

		/// <summary>
		/// This will request that the safety controller forces the unlock operation
		/// </summary>
		private void ForceUnlock()
		{
			try
			{
				// On success the dialog is not refreshed; the user is asked to restart instead. On
				// failure a warning is shown and the status is refreshed. If the configuration
				// still mismatches and lock permission is granted, that refresh asks the
				// forced-unlock question again.
				int retVal = DclSafetyController.SetSafetyConfigurationUnLocked();
				if (retVal >= 0)
				{
					RestartControllerMessage();
				}
				else
				{
					GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEW_TXT_LOCK_STATE_CHANGE_FAILED"), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Warning, MessageBoxButtons.OK);
					GetSafetyControllerStatus();
				}
			}
			catch (GeneralException gEx)
			{
				ExceptionHelp.ReThrowException(this, "ForceUnlock", gEx);
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "ForceUnlock", ex);
			}	
		}

		/// <summary>
		/// This function will get the safety controller status and then it will update the 
		/// dialog depending of the current state. If there are some problem with the status of the safety controller 
		/// the user will be shown a message box saying so.
		/// </summary>
		public void GetSafetyControllerStatus () 
		{
			try 
			{

				// A baseline is set before any status is read: both checkboxes are disabled and
				// both menu items are present and enabled. The mismatch return keeps exactly this
				// baseline. The Contains checks keep the items from being added twice.
				_checkBoxSafetyLock.Enabled = false;
				_checkBoxSafetyValidate.Enabled = false;

				//enable ManMachinePanel first menu item
				if (!Menu.MenuItems.Contains (_cmdBarLoadItem)) Menu.MenuItems.Add (_cmdBarLoadItem);
				_cmdBarLoadItem.Enabled = true;

				//enable ManMachinePanel view menu
				if (!Menu.MenuItems.Contains (_cmdView)) Menu.MenuItems.Add (_cmdView);
				_cmdView.Enabled = true;

				ActionItemEnabled = false;

				//get configuration status
				CurrentConfigStatus cfgStatus = new CurrentConfigStatus ();
				// Only a strictly positive return is accepted. Any other value skips to the error
				// message at the end.
				int retval = DclSafetyController.GetSafetyConfigStatus (ref cfgStatus);
				if ( retval > 0 )
				{

					// On a mismatch, users with lock permission are offered a forced unlock and
					// everyone else gets an information box. The method then returns without
					// calling SetEnableStates.
					if ( cfgStatus == CurrentConfigStatus.Mismatch )
					{
						if (IsSafetyLockGranted)
							GTPUMessageBox.Show (this, new MessageBoxEventHandler(ForceSafetyUnlock), _tpsRM.GetString("VIEW_TXT_SSC_FORCED_UNLOCK_QUESTION"), _tpsRM.GetString("COMMON_TXT_WARNING"), MessageBoxIcon.Stop, MessageBoxButtons.YesNo);
						else
							GTPUMessageBox.Show (this, null, _tpsRM.GetString("VIEW_TXT_SAFETY_LOCK_MISMATCH_INFO"), _tpsRM.GetString("COMMON_TXT_WARNING"), MessageBoxIcon.Stop, MessageBoxButtons.OK);

						return;
					}

					SafetyModeStatus safetyModeStatus = SafetyModeStatus.None;
					LoadOperationStatus loadStatus = LoadOperationStatus.NotAllowed;
					int retSafetyModeStatus = DclSafetyController.GetSafetyModeStatus(ref safetyModeStatus);
					int retLoadStatus = DclSafetyController.GetLoadOperationStatus (ref loadStatus);
					// Both reads must return a positive value. Otherwise control falls through to
					// the error message, even though the configuration status was read.
					if( retSafetyModeStatus > 0 && retLoadStatus > 0)
					{
						//looks at witch tab is visible
						if ( CurrentTab() == Tabs.SSC )
						{
							//claer lock validate information
							_groupBoxSafetyValidatedInformation.Visible = false;
							_groupBoxSafetyLockedInformation.Visible = false;

							//Check Lock and Validate at the start
							_checkBoxSafetyLock.Checked = false;
							// Both boxes are cleared first, so the lock box starts disabled,
							// because it needs the validate box checked, and the validate box is
							// enabled only with services permission. In the LockedAndValidate
							// branch, both boxes end up checked, lock is enabled when lock is
							// granted, and validate is disabled because lock is checked. In the
							// Validate branch, validate is checked and enabled when services are
							// granted, and lock is enabled when lock is granted. Any other status
							// shows only the configuration group.
							_checkBoxSafetyValidate.Checked = false;
							_checkBoxSafetyLock.Enabled = IsSafetyLockGranted && _checkBoxSafetyValidate.Checked;
							_checkBoxSafetyValidate.Enabled = IsSafetyServicesGranted && !_checkBoxSafetyLock.Checked;

							//enable load menu
							if (!Menu.MenuItems.Contains (_cmdBarLoadItem)) Menu.MenuItems.Add (_cmdBarLoadItem);
							_cmdBarLoadItem.Enabled = loadStatus == LoadOperationStatus.Allowed;

							//enable view menu
							if (!Menu.MenuItems.Contains (_cmdView)) Menu.MenuItems.Add (_cmdView);
							_cmdView.Enabled = true;

							ActionItemEnabled = false;

							if( cfgStatus == CurrentConfigStatus.LockedAndValidate )
							{
								_checkBoxSafetyLock.Checked = true;
								_checkBoxSafetyValidate.Checked = true;
								_checkBoxSafetyLock.Enabled = IsSafetyLockGranted;
								_checkBoxSafetyValidate.Enabled = IsSafetyServicesGranted && !_checkBoxSafetyLock.Checked;
								_groupBoxSafetyConfigurationInformation.Visible = true;
								_groupBoxSafetyValidatedInformation.Visible = true;
								_groupBoxSafetyLockedInformation.Visible = true;
							}
							else if ( cfgStatus == CurrentConfigStatus.Validate )
							{
								_checkBoxSafetyValidate.Checked = true;
								_checkBoxSafetyValidate.Enabled = IsSafetyServicesGranted && !_checkBoxSafetyLock.Checked;
								_checkBoxSafetyLock.Enabled = IsSafetyLockGranted;
								_groupBoxSafetyConfigurationInformation.Visible = true;
								_groupBoxSafetyValidatedInformation.Visible = true;
								_groupBoxSafetyLockedInformation.Visible = false;
							}
							else
							{
								_groupBoxSafetyConfigurationInformation.Visible = true;
								_groupBoxSafetyValidatedInformation.Visible = false;
								_groupBoxSafetyLockedInformation.Visible = false;
							}

						}
						else if ( CurrentTab() == Tabs.MODE )
						{
							//disable load menu
							_cmdBarLoadItem.Enabled = false;
							// The mode tab removes both menu items. The SSC branch and the
							// baseline above add them back when needed.
							Menu.MenuItems.Remove (_cmdBarLoadItem);

							//disable view menu
							_cmdView.Enabled = false;
							Menu.MenuItems.Remove (_cmdView);

							ActionItemEnabled = false;

							//update safety mode
							UpdateSafetyModeStatus();
						}
						// SetEnableStates runs on the success path and on the error path, but not
						// after a mismatch. A tab that is neither SSC nor MODE gets only the
						// baseline.
						SetEnableStates();
						return;
					}
				}
				SetEnableStates();
				// Reached when the configuration status read, the mode read or the load-status
				// read did not return a positive value.
				GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEW_TXT_SAFETY_CONTROLLER_ALL_STATUS_ERROR_MSG"), _tpsRM.GetString("COMMON_TXT_INFORMATION"), MessageBoxIcon.Warning, MessageBoxButtons.OK);
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "GetSafetyControllerStatus", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "GetSafetyControllerStatus", ex);
			}
		}


		private string GetStopFunctionName(int id)
		{
			// The first stop function whose Id matches gives its name. With no configuration or no
			// match, the trimmed undefined-name resource is formatted with the id.
			if (_safetyConfiguration != null)
			{
				foreach (StopFunction stopFunction in _safetyConfiguration.StopFunctions)
				{
					if (stopFunction.Id == id)
					{
						return stopFunction.Name;
					}
				}
			}

			// If we get here then no stop function could be found
			return String.Format(
				_tpsRM.GetString("VIEW_TXT_STOPFUNCTION_UNDEFINED").Trim(),
				id
			);
		}

		private StopFunctionState GetStopFunctionState(int id)
		{
			StopFunctionState state;
			int value;

			// A signal value of 0 maps to Low and 1 maps to High. Any other value, including the
			// -1 returned for a signal that cannot be found, leaves the state Invalid. The same
			// Invalid result comes back when no stop function matches.
			if (_safetyConfiguration != null)
			{
				foreach (StopFunction stopFunction in _safetyConfiguration.StopFunctions)
				{
					if (stopFunction.Id == id)
					{
						state = StopFunctionState.Invalid;
						value = GetSignalValue(stopFunction.PhysicalInput.SignalName);
						switch (value)
						{
							case 0:
								state = StopFunctionState.Low;
								break;
							case 1:
								state = StopFunctionState.High;
								break;
						}
						return state;
					}
				}
			}

			// If we get here then no stop function could be found
			return StopFunctionState.Invalid;
		}

		/// <summary>
		/// Gets the value of a signal with tthe given name by searching
		/// various IO signal collections
		/// </summary>
		/// <param name="name">The name of the safety signal</param>
		/// <returns>The value of the signal, or -1 if the signal could not be found</returns>
		private int GetSignalValue(string name)
		{
			// The cache is searched first with a case-sensitive name comparison. On a miss, the
			// controller's IO system is queried through a Controller that is disposed right after.
			// A found signal is cached for later calls, while a missing one is looked up again
			// each time.
			DigitalSignal signal = null;
			foreach(DigitalSignal digSignal in _stopSignals)
			{
				if(digSignal.Name.Equals(name)) {
					signal = digSignal;
					break;
				}
			}
			if(signal == null)
			{
				// Check system IO
				using ( Controller controller = new Controller() )
				{
					signal = (DigitalSignal)controller.IOSystem.GetSignal(name);
					if (signal != null)
						_stopSignals.Add(signal);
				}				
			}
			if(signal == null)
			{
				return -1;
			}
			return (int)signal.Value;
		}

		private void OnUpdateSyncInfoTimerTick(object sender, EventArgs e)
		{
			try 
			{
				// The timer is off while the update runs and is switched back on only when the
				// update completes. An exception leaves it switched off.
				EnableUpdateSyncInfoTimer(false);

				bool updateSupervision = false;
				_syncUpdateCounter++;
				// Ticks one to four pass false, and the fifth passes true and resets the counter,
				// so the supervision LED is refreshed on every fifth tick.
				if (_syncUpdateCounter >= 5)
				{
					_syncUpdateCounter = 0;
					updateSupervision = true;
				}
				UpdateSyncInfo(updateSupervision);
				
				EnableUpdateSyncInfoTimer(true);
			}
			catch(Exception ex)
			{
				EnableUpdateSyncInfoTimer(false);
				ExceptionHelp.HandleException(this, "OnUpdateSyncInfoTimerTick", ex);
			}
		}

		private string FormatNumber(string nr)
		{
			string ret = string.Empty;
			try
			{
				// Text is cut at the last 'E' only when that 'E' is past the first character, so
				// 1.5E-05 becomes 1.5. Text with no 'E', or with an 'E' only at the start, is
				// returned whole.
				if(nr.LastIndexOf('E') > 0)
				{
					ret = nr.Substring(0, nr.LastIndexOf('E'));
				}
				else
				{
					ret = nr;
				}
			}
			catch(Exception ex)
			{
				ExceptionHelp.GenerateException(this, "FormatNumber", ex);
			}
			return ret;
		}

		private double GetJointValue(int jointId, JointTarget jointTarget)
		{
			// Ids 1 to 6 map to robot axes 1 to 6, and ids 7 to 12 map to external axes a to f.
			// Any other id gives 0.
			switch (jointId)
			{
				case 1:
					return jointTarget.RobAx.Rax_1;
				case 2:
					return jointTarget.RobAx.Rax_2;
				case 3:
					return jointTarget.RobAx.Rax_3;
				case 4:
					return jointTarget.RobAx.Rax_4;
				case 5:
					return jointTarget.RobAx.Rax_5;
				case 6:
					return jointTarget.RobAx.Rax_6;
				case 7:
					return jointTarget.ExtAx.Eax_a;
				case 8:
					return jointTarget.ExtAx.Eax_b;
				case 9:
					return jointTarget.ExtAx.Eax_c;
				case 10:
					return jointTarget.ExtAx.Eax_d;
				case 11:
					return jointTarget.ExtAx.Eax_e;
				case 12:
					return jointTarget.ExtAx.Eax_f;
				default:
					return 0;
			}
		}

		private TransmissionType GetTransmissionType(int jointId)
		{
			// Every id up to 6, including zero and negative ids, counts as rotating. Higher ids
			// are matched against the current drive module's external axes. With no drive module,
			// no axes or no matching joint, the result is Unknown.
			if (jointId <= 6)
			{
				return TransmissionType.Rotating;
			}
			DriveModule driveModule = GetCurrentDriveModule();
			if (driveModule != null && driveModule.ExternalAxis != null)
			{
				foreach(ExternalAxis ext in driveModule.ExternalAxis)
				{
					if (ext.Joint.JointId == jointId)
					{
						return ext.Joint.Transmission.RotatingMove ? TransmissionType.Rotating : TransmissionType.Track;
					}
				}
			}
			return TransmissionType.Unknown; 
		}

		private string GetJointValueWithUnit(int jointId, double val)
		{
			string formattedValue = "";
			string unit = " ";
			// Rotating joints get the degree label and track joints get the millimetre label, both
			// with two decimals in a 10-character field. For an Unknown transmission, the value is
			// left empty and the result is the single space.
			TransmissionType transmission = GetTransmissionType(jointId);
			if (transmission == TransmissionType.Rotating)
			{
				unit += _tpsRM.GetString("VIEWJOG_TXT_DEG");
				formattedValue = FormatNumber(val, "{0,10:0.00}");
			}
			else if (transmission == TransmissionType.Track)
			{
				unit += _tpsRM.GetString("VIEWJOG_TXT_MILLIMETER");
				formattedValue = FormatNumber(val, "{0,10:0.00}");
			}

			return formattedValue + unit;
		}

		private void UpdateSyncInfo(bool updateSupervisionStatus)
		{
			try 
			{
				Task task = null;
				JointTarget jointTarget = new JointTarget();
				JointTarget exttarget = new JointTarget();
				bool hasOkStatus = false;
				try
				{
					// Get status from rapid
					task = GetMotionTask(GetCurrentDriveModule().Robot.Name);
					if (task != null)
					{
						jointTarget = task.GetJointTarget();
						hasOkStatus = true;
						// Combine with extax
						foreach (SyncPosition sp in GetCurrentDriveModule().SyncCheck.SyncPositions)
						{
							if (sp.JointId > 6)
							{
								string extTaskName = null;
								foreach (ExternalAxis extAxis in GetCurrentDriveModule().ExternalAxis)
								{
									if (extAxis.Joint.JointId == sp.JointId)
									{
										extTaskName = extAxis.Name;
										break;
									}
								}
								if (extTaskName != null)
								{
									task?.Dispose();
									task = GetMotionTask(extTaskName);
									if (task != null)
									{
										exttarget = task.GetJointTarget();
										switch (sp.JointId)
										{
											case 7:
												jointTarget.ExtAx.Eax_a = exttarget.ExtAx.Eax_a;
												break;
											case 8:
												jointTarget.ExtAx.Eax_b = exttarget.ExtAx.Eax_b;
												break;
											case 9:
												jointTarget.ExtAx.Eax_c = exttarget.ExtAx.Eax_c;
												break;
											case 10:
												jointTarget.ExtAx.Eax_d = exttarget.ExtAx.Eax_d;
												break;
											case 11:
												jointTarget.ExtAx.Eax_e = exttarget.ExtAx.Eax_e;
												break;
											case 12:
												jointTarget.ExtAx.Eax_f = exttarget.ExtAx.Eax_f;
												break;
										}
									}
								}
							}
						}
					}
				}
				catch(Exception)
				{
					// Any exception in the block marks the whole read as failed, so every row
					// shows "?" even when the robot axes were read.
					hasOkStatus = false;
				}
				finally
				{
					if (task != null)
					{
						task.Dispose();
					}
				}

				// Update all joints
				foreach (DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem item in _listViewSyncPositionDetails.Items)
				{
					if (hasOkStatus)
					{
						// Each row's Tag holds its joint id. Column 2 receives the value with its
						// unit, or "?" when the read failed.
						item.SubItems[2].Text = GetJointValueWithUnit((int)item.Tag, GetJointValue((int)item.Tag, jointTarget));
					}
					else
					{
						item.SubItems[2].Text = "?";
					}
				}
				
				// Update Supervision status
				if (updateSupervisionStatus)
				{
					Dcl.SupervisionStatus supervisionStatus = new Dcl.SupervisionStatus();
					// The LED turns green when the drive module is synchronized and red when it is
					// not. It turns gray when the read returns a non-positive value or the status
					// is null.
					int retval = DclSafetyController.GetSafetySupervisionStatus((short)GetCurrentDriveModule().Id, false, ref supervisionStatus);
					if (retval > 0 && supervisionStatus != null)
					{
						_picLED_SyncStatus.Image = (supervisionStatus.IsSynchronized) ? _tpsRM.GetImage(_LED_GREEN) : _tpsRM.GetImage(_LED_RED);
					}
					else
					{
						_picLED_SyncStatus.Image = _tpsRM.GetImage(_LED_GRAY);
					}
				}
			}
			catch(GeneralException gEx)
			{
				ExceptionHelp.HandleException(this, "UpdateSyncInfo", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHelp.HandleException(this, "UpdateSyncInfo", ex);
			}
		}
	}
}
