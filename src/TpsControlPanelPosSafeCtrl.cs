/*
 * Releases everything the dialog holds once it is disposed: the controller and safety objects, the
 * event-log, operating-mode, timer-tick and click subscriptions, the stop signals, and the
 * controls of the sync, CBC, stop-status, safety-configuration and safety-mode tab pages. Most
 * members are checked for null, released and then set to null, so fields that were never created
 * are simply skipped. The work runs only once, guarded by IsDisposed, and the managed part runs
 * only when disposing is true; base.Dispose comes last. The file also declares enums for tab
 * identity, transmission kind and a three-valued stop-function state, plus a lazy helper that cuts
 * a string into fixed-size pieces.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Controllers.IOSystemDomain;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;


namespace DRAVEVIO.Robotics.Tps.ControlPanel
{

    /// <summary>
    /// Reference implementation of a control panel applet for PSC+
    /// </summary>
    [Tac(Resources = new[] { "DRAVEVIO.Robotics.Tps.ControlPanelPosSafeCtrl.en.tpLanguage", "DRAVEVIO.Robotics.Tps.SafeMove.en.tpLanguage" }, ContainerType = TacContainerType.Play)]
    public partial class TpsControlPanelPosSafeCtrl : GTPUMasterDialog, ITacSetup
    {
        #region Private enums
        // Stop-function state with explicit Low and High values; Invalid takes the next implicit
        // value, 2, so it sits outside the two explicit levels.
        private enum StopFunctionState
        {
            /// <summary>
            /// Low is fixed at 0 and High at 1, so (StopFunctionState)0 and (StopFunctionState)1
            /// give exactly these two members.
            /// </summary>
            Low = 0,
            High = 1,
            /// <summary>
            /// Casting an int other than 0, 1 or 2 yields an unnamed value, not Invalid, because C#
            /// does not range-check enum casts.
            /// </summary>
            Invalid
        }
        #endregion
        #region Constructor
        // An explicit static constructor, even an empty one, keeps the type from being marked
        // beforefieldinit, so any static field initializers run exactly at first use of the type
        // rather than at an earlier point chosen by the runtime.
        static TpsControlPanelPosSafeCtrl()
        {
        }
        #endregion
        #region Public properties
        // Values follow declaration order, SSC = 0 through SYNC = 4, while UNKNOWN is pinned to -1
        // so it never collides with a real tab index; an int cast to Tabs gives a named member
        // only for -1 to 4.
        public enum Tabs
        {
            SSC, MODE, CBC, STOP, SYNC, UNKNOWN = -1
        };

        // Rotating = 0, Track = 1 and Unknown = 2 by declaration order; unlike Tabs.UNKNOWN, the
        // unknown case here is the last positive value, not -1.
        public enum TransmissionType
        {
            Rotating, Track, Unknown
        }
        #endregion

        // Splits str into consecutive pieces of maxChunkSize characters, the last one possibly
        // shorter, e.g. "abcdefg" with size 3 yields "abc", "def", "g". The pieces are produced
        // lazily by an iterator, so nothing is cut until the caller enumerates, and joining them
        // in order gives back str.
        private static IEnumerable<string> Chunk(string str, int maxChunkSize)
        {
            // Null and empty input both give an empty sequence; because this is an iterator, the
            // check runs on the first MoveNext, not when Chunk is called.
            if (string.IsNullOrEmpty(str)) yield break;
            // i steps by maxChunkSize and Math.Min trims the final length so Substring stays in
            // range: for length 7 and size 3, i takes 0, 3 and 6, and the lengths are 3, 3 and
            // min(3, 1) = 1.
            for (int i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }

        // Dispose(bool) override: with disposing true it releases the dialog's controller objects,
        // subscriptions, timers and controls, then hands over to the base form's Dispose.
        protected override void Dispose(bool disposing)
        {
            // One try covers the whole teardown, so an exception from any release step ends the
            // sequence there: later members stay as they are and base.Dispose is not reached for
            // that call.
            try
            {
                // IsDisposed makes a second call do nothing, including the base.Dispose call, so
                // members are not released twice.
                if (!this.IsDisposed)
                {
                    // With disposing false only base.Dispose runs; none of the managed members
                    // below are touched on that path.
                    if (disposing)
                    {
                        ////
                        // Dispose of Dcl objects
                        ////
                        if (null != _dclController)
                        {
                            // Dispose first, then null the field, so the reference is dropped and
                            // the null check skips it if this code is reached again; the blocks
                            // below repeat this pattern.
                            _dclController.Dispose();
                            _dclController = null;
                        }
                        if (null != _controller)
                        {
                            _controller.Dispose();
                            _controller = null;
                        }
                        if (null != _NumPad)
                        {
                            _NumPad.Dispose();
                            _NumPad = null;
                        }
                        if (null != _lviewPSCUnits)
                        {
                            _lviewPSCUnits.Dispose();
                            _lviewPSCUnits = null;
                        }
                        if (_tbxChangeValue != null)
                        {
                            _tbxChangeValue.Dispose();
                            _tbxChangeValue = null;
                        }
                        if (_pnlHide != null)
                        {
                            _pnlHide.Dispose();
                            _pnlHide = null;
                        }
                        if (_lblHide != null)
                        {
                            _lblHide.Dispose();
                            _lblHide = null;
                        }


                        ////
                        // Unsubscribe
                        ////
                        TafReflector.UnsubscribeCategory(null, OnReflectorMessage, new string[] { "TpsControlPanelPosSafeCtrl" });

                        ////
                        // Delete RAPID modules from switched out tasks
                        ////
                        DeleteMainModule();

                        // Released after the reflector category unsubscription and
                        // DeleteMainModule, so the safety controller, motion and filesystem
                        // objects still exist while DeleteMainModule runs, whereas _dclController
                        // and _controller are already released by then.
                        if (null != _dclSafetyController)
                        {
                            // The handler is removed before Dispose so the subscription is gone
                            // before the object is released; the same unhook-then-dispose order is
                            // used for the timers, the event log, the checkboxes and the radio
                            // buttons.
                            _dclSafetyController.OperatingModeChange -= OnOperatingModeChange;
                            _dclSafetyController.Dispose();
                            _dclSafetyController = null;
                        }
                        if (null != _dclMotion)
                        {
                            _dclMotion.Dispose();
                            _dclMotion = null;
                        }
                        if (null != _dclIOConfiguration)
                        {
                            // This configuration object, like _dclSafetyConfiguration, _tpsRM and
                            // the joint state and value fields further down, is only dereferenced
                            // here, not disposed.
                            _dclIOConfiguration = null;
                        }
                        if (null != _dclSafetyConfiguration)
                        {
                            _dclSafetyConfiguration = null;
                        }

                        ////
                        // Timers
                        ////
                        if (_timerCBC != null)
                        {
                            // Disabled first so no further Tick is raised, then OnCBCTimerTick is
                            // removed and the timer disposed; the sync-info and stop-function
                            // timers follow the same order.
                            _timerCBC.Enabled = false;
                            _timerCBC.Tick -= OnCBCTimerTick;
                            _timerCBC.Dispose();
                            _timerCBC = null;
                        }
                        if (_timerUpdateSyncInfo != null)
                        {
                            _timerUpdateSyncInfo.Enabled = false;
                            _timerUpdateSyncInfo.Tick -= OnUpdateSyncInfoTimerTick;
                            _timerUpdateSyncInfo.Dispose();
                            _timerUpdateSyncInfo = null;
                        }
                        if (_timerStopFunction != null)
                        {
                            _timerStopFunction.Enabled = false;
                            _timerStopFunction.Tick -= OnStopFunctionTimerTick;
                            _timerStopFunction.Dispose();
                            _timerStopFunction = null;
                        }

                        if (null != _activeMechUnit)
                        {
                            _activeMechUnit.Dispose();
                            _activeMechUnit = null;
                        }
                        if (null != _tpsRM)
                        {
                            _tpsRM = null;
                        }
                        if (null != _dclFilesystem)
                        {
                            _dclFilesystem.Dispose();
                            _dclFilesystem = null;
                        }
                        if (null != _mainMenu)
                        {
                            _mainMenu.Dispose();
                            _mainMenu = null;
                        }
                        if (_jointStates != null)
                        {
                            _jointStates = null;
                        }
                        if (_jointValues != null)
                        {
                            _jointValues = null;
                        }
                        if (_tempJointValues != null)
                        {
                            _tempJointValues = null;
                        }
                        // The tab control is disposed here, before the individual tab pages and
                        // their controls further down, which are still released one by one through
                        // their own fields.
                        if (null != _tabControlSafetyController)
                        {
                            _tabControlSafetyController.Dispose();
                            _tabControlSafetyController = null;
                        }

                        //----- Load Command Bar ITEM -----
                        //
                        if (null != _cmdBarLoadItem)
                        {
                            _cmdBarLoadItem.Dispose();
                            _cmdBarLoadItem = null;
                        }
                        if (_eventLog != null)
                        {
                            // NewMsg is unhooked before the event log is disposed, so
                            // OnEventLogNewMsg is no longer attached to an object that is being
                            // torn down.
                            _eventLog.NewMsg -= OnEventLogNewMsg;
                            _eventLog.Dispose();
                            _eventLog = null;
                        }

                        ////
                        // Sync Positions tabpage
                        ////
                        if (null != _tabPageSyncPositions)
                        {
                            _tabPageSyncPositions.Dispose();
                            _tabPageSyncPositions = null;
                        }
                        if (null != _tpsLabelSyncDetails)
                        {
                            _tpsLabelSyncDetails.Dispose();
                            _tpsLabelSyncDetails = null;
                        }
                        if (null != _tpsLabelSyncStatus)
                        {
                            _tpsLabelSyncStatus.Dispose();
                            _tpsLabelSyncStatus = null;
                        }
                        if (null != _picLED_SyncStatus)
                        {
                            _picLED_SyncStatus.Dispose();
                            _picLED_SyncStatus = null;
                        }
                        if (null != _tpsLabelCurrentDriveModuleSync)
                        {
                            _tpsLabelCurrentDriveModuleSync.Dispose();
                            _tpsLabelCurrentDriveModuleSync = null;
                        }
                        if (null != _listViewSyncPositionDetails)
                        {
                            _listViewSyncPositionDetails.Dispose();
                            _listViewSyncPositionDetails = null;
                        }

                        ////
                        // CBC tabpage
                        ////
                        if (null != _tabPageCBC)
                        {
                            // The CBC page holds two drive groups with the same layout: next
                            // check, brake interval, last result and status, each as a label and
                            // text pair, plus a result LED and a status LED.
                            _tabPageCBC.Dispose();
                            _tabPageCBC = null;
                        }
                        if (null != _groupBoxCBCDrive1)
                        {
                            _groupBoxCBCDrive1.Dispose();
                            _groupBoxCBCDrive1 = null;
                        }
                        if (null != _txtNextCBC1)
                        {
                            _txtNextCBC1.Dispose();
                            _txtNextCBC1 = null;
                        }
                        if (null != _lblNextCBC1)
                        {
                            _lblNextCBC1.Dispose();
                            _lblNextCBC1 = null;
                        }
                        if (null != _txtBrakeInterval1)
                        {
                            _txtBrakeInterval1.Dispose();
                            _txtBrakeInterval1 = null;
                        }
                        if (null != _lblBrakeInterval1)
                        {
                            _lblBrakeInterval1.Dispose();
                            _lblBrakeInterval1 = null;
                        }
                        if (null != _txtResultLastCheck1)
                        {
                            _txtResultLastCheck1.Dispose();
                            _txtResultLastCheck1 = null;
                        }
                        if (null != _lblStatusBrakeCheck1)
                        {
                            _lblStatusBrakeCheck1.Dispose();
                            _lblStatusBrakeCheck1 = null;
                        }
                        if (null != _lblResultLastCheck1)
                        {
                            _lblResultLastCheck1.Dispose();
                            _lblResultLastCheck1 = null;
                        }
                        if (null != _txtStatusBrakeCheck1)
                        {
                            _txtStatusBrakeCheck1.Dispose();
                            _txtStatusBrakeCheck1 = null;
                        }
                        if (null != _picLED_BrakeResult1)
                        {
                            _picLED_BrakeResult1.Dispose();
                            _picLED_BrakeResult1 = null;
                        }
                        if (null != _picLED_BrakeStatus1)
                        {
                            _picLED_BrakeStatus1.Dispose();
                            _picLED_BrakeStatus1 = null;
                        }
                        // The second drive group mirrors the first field for field, with every
                        // name ending in 2 instead of 1.
                        if (null != _groupBoxCBCDrive2)
                        {
                            _groupBoxCBCDrive2.Dispose();
                            _groupBoxCBCDrive2 = null;
                        }
                        if (null != _txtNextCBC2)
                        {
                            _txtNextCBC2.Dispose();
                            _txtNextCBC2 = null;
                        }
                        if (null != _lblNextCBC2)
                        {
                            _lblNextCBC2.Dispose();
                            _lblNextCBC2 = null;
                        }
                        if (null != _txtBrakeInterval2)
                        {
                            _txtBrakeInterval2.Dispose();
                            _txtBrakeInterval2 = null;
                        }
                        if (null != _lblBrakeInterval2)
                        {
                            _lblBrakeInterval2.Dispose();
                            _lblBrakeInterval2 = null;
                        }
                        if (null != _txtResultLastCheck2)
                        {
                            _txtResultLastCheck2.Dispose();
                            _txtResultLastCheck2 = null;
                        }
                        if (null != _lblStatusBrakeCheck2)
                        {
                            _lblStatusBrakeCheck2.Dispose();
                            _lblStatusBrakeCheck2 = null;
                        }
                        if (null != _lblResultLastCheck2)
                        {
                            _lblResultLastCheck2.Dispose();
                            _lblResultLastCheck2 = null;
                        }
                        if (null != _txtStatusBrakeCheck2)
                        {
                            _txtStatusBrakeCheck2.Dispose();
                            _txtStatusBrakeCheck2 = null;
                        }
                        if (null != _picLED_BrakeResult2)
                        {
                            _picLED_BrakeResult2.Dispose();
                            _picLED_BrakeResult2 = null;
                        }
                        if (null != _picLED_BrakeStatus2)
                        {
                            _picLED_BrakeStatus2.Dispose();
                            _picLED_BrakeStatus2 = null;
                        }

                        ////
                        // Stop tabpage
                        ////
                        foreach (DigitalSignal sig in _stopSignals)
                            sig.Dispose();

                        // Every DigitalSignal in the list was disposed by the loop just above;
                        // Clear then empties the list before the field is nulled, so no disposed
                        // signal stays reachable through it.
                        _stopSignals.Clear();
                        _stopSignals = null;

                        // The stop-status page is released only after its signals, and its eight
                        // name labels and eight status LEDs follow below.
                        if (null != _tabPageStopStatus)
                        {
                            _tabPageStopStatus.Dispose();
                            _tabPageStopStatus = null;
                        }

                        ////
                        // Stop label status
                        ////
                        if (null != _lblStopFunctionName1)
                        {
                            _lblStopFunctionName1.Dispose();
                            _lblStopFunctionName1 = null;
                        }
                        if (null != _lblStopFunctionName2)
                        {
                            _lblStopFunctionName2.Dispose();
                            _lblStopFunctionName2 = null;
                        }
                        if (null != _lblStopFunctionName3)
                        {
                            _lblStopFunctionName3.Dispose();
                            _lblStopFunctionName3 = null;
                        }
                        if (null != _lblStopFunctionName4)
                        {
                            _lblStopFunctionName4.Dispose();
                            _lblStopFunctionName4 = null;
                        }
                        if (null != _lblStopFunctionName5)
                        {
                            _lblStopFunctionName5.Dispose();
                            _lblStopFunctionName5 = null;
                        }
                        if (null != _lblStopFunctionName6)
                        {
                            _lblStopFunctionName6.Dispose();
                            _lblStopFunctionName6 = null;
                        }
                        if (null != _lblStopFunctionName7)
                        {
                            _lblStopFunctionName7.Dispose();
                            _lblStopFunctionName7 = null;
                        }
                        if (null != _lblStopFunctionName8)
                        {
                            _lblStopFunctionName8.Dispose();
                            _lblStopFunctionName8 = null;
                        }

                        ////
                        // Stop picture box status
                        ////
                        if (null != _picLED_Status1)
                        {
                            _picLED_Status1.Dispose();
                            _picLED_Status1 = null;
                        }
                        if (null != _picLED_Status2)
                        {
                            _picLED_Status2.Dispose();
                            _picLED_Status2 = null;
                        }
                        if (null != _picLED_Status3)
                        {
                            _picLED_Status3.Dispose();
                            _picLED_Status3 = null;
                        }
                        if (null != _picLED_Status4)
                        {
                            _picLED_Status4.Dispose();
                            _picLED_Status4 = null;
                        }
                        if (null != _picLED_Status5)
                        {
                            _picLED_Status5.Dispose();
                            _picLED_Status5 = null;
                        }
                        if (null != _picLED_Status6)
                        {
                            _picLED_Status6.Dispose();
                            _picLED_Status6 = null;
                        }
                        if (null != _picLED_Status7)
                        {
                            _picLED_Status7.Dispose();
                            _picLED_Status7 = null;
                        }
                        if (null != _picLED_Status8)
                        {
                            _picLED_Status8.Dispose();
                            _picLED_Status8 = null;
                        }



                        ////
                        // Safety Configuration Info
                        ////
                        if (null != _tabPageSafetyConfigurationInfo)
                        {
                            // The page goes first, then the information group with its header and
                            // value text pairs, then the locked, validated and status groups, each
                            // control on its own null check.
                            _tabPageSafetyConfigurationInfo.Dispose();
                            _tabPageSafetyConfigurationInfo = null;
                        }
                        if (null != _groupBoxSafetyConfigurationInformation)
                        {
                            _groupBoxSafetyConfigurationInformation.Dispose();
                            _groupBoxSafetyConfigurationInformation = null;
                        }
                        if (null != _txtSafetyUniqueNameValue)
                        {
                            _txtSafetyUniqueNameValue.Dispose();
                            _txtSafetyUniqueNameValue = null;
                        }
                        if (null != _txtSafetyUniqueNameHeader)
                        {
                            _txtSafetyUniqueNameHeader.Dispose();
                            _txtSafetyUniqueNameHeader = null;
                        }
                        if (null != _txtSafetyCreatedByValue)
                        {
                            _txtSafetyCreatedByValue.Dispose();
                            _txtSafetyCreatedByValue = null;
                        }
                        if (null != _txtSafetyCheckSumValue)
                        {
                            _txtSafetyCheckSumValue.Dispose();
                            _txtSafetyCheckSumValue = null;
                        }
                        if (null != _txtSafetyCreatedByHeader)
                        {
                            _txtSafetyCreatedByHeader.Dispose();
                            _txtSafetyCreatedByHeader = null;
                        }
                        if (null != _txtSafetyCheckSumHeader)
                        {
                            _txtSafetyCheckSumHeader.Dispose();
                            _txtSafetyCheckSumHeader = null;
                        }
                        if (null != _txtSafetyConfigDateAndTimeHeader)
                        {
                            _txtSafetyConfigDateAndTimeHeader.Dispose();
                            _txtSafetyConfigDateAndTimeHeader = null;
                        }
                        if (null != _txtSafetyVersionValue)
                        {
                            _txtSafetyVersionValue.Dispose();
                            _txtSafetyVersionValue = null;
                        }
                        if (null != _txtSafetyVersionHeader)
                        {
                            _txtSafetyVersionHeader.Dispose();
                            _txtSafetyVersionHeader = null;
                        }
                        if (null != _txtSafetyConfigDateAndTimeValue)
                        {
                            _txtSafetyConfigDateAndTimeValue.Dispose();
                            _txtSafetyConfigDateAndTimeValue = null;
                        }
                        if (null != _groupBoxSafetyLockedInformation)
                        {
                            _groupBoxSafetyLockedInformation.Dispose();
                            _groupBoxSafetyLockedInformation = null;
                        }
                        if (null != _txtSafetyLockedByValue)
                        {
                            _txtSafetyLockedByValue.Dispose();
                            _txtSafetyLockedByValue = null;
                        }
                        if (null != _txtSafetyLockedByHeader)
                        {
                            _txtSafetyLockedByHeader.Dispose();
                            _txtSafetyLockedByHeader = null;
                        }
                        if (null != _txtSafetyLockedDateAndTimeValue)
                        {
                            _txtSafetyLockedDateAndTimeValue.Dispose();
                            _txtSafetyLockedDateAndTimeValue = null;
                        }
                        if (null != _txtSafetyLockedDateAndTimeHeader)
                        {
                            _txtSafetyLockedDateAndTimeHeader.Dispose();
                            _txtSafetyLockedDateAndTimeHeader = null;
                        }
                        if (null != _groupBoxSafetyValidatedInformation)
                        {
                            _groupBoxSafetyValidatedInformation.Dispose();
                            _groupBoxSafetyValidatedInformation = null;
                        }
                        if (null != _txtSafetyValidatedByValue)
                        {
                            _txtSafetyValidatedByValue.Dispose();
                            _txtSafetyValidatedByValue = null;
                        }
                        if (null != _txtSafetyValidatedByHeader)
                        {
                            _txtSafetyValidatedByHeader.Dispose();
                            _txtSafetyValidatedByHeader = null;
                        }
                        if (null != _txtSafetyValidatedDateAndTimeValue)
                        {
                            _txtSafetyValidatedDateAndTimeValue.Dispose();
                            _txtSafetyValidatedDateAndTimeValue = null;
                        }
                        if (null != _txtSafetyValidatedDateAndTimeHeader)
                        {
                            _txtSafetyValidatedDateAndTimeHeader.Dispose();
                            _txtSafetyValidatedDateAndTimeHeader = null;
                        }
                        if (null != _groupBoxSafetyStatus)
                        {
                            _groupBoxSafetyStatus.Dispose();
                            _groupBoxSafetyStatus = null;
                        }

                        ////
                        // Validate checkbox
                        ////
                        if (_checkBoxSafetyValidate != null)
                        {
                            // Click is detached before Dispose, as for the lock checkbox and the
                            // mode radio buttons below, so OnSafetyValidateClick is not left
                            // hooked to a disposed control.
                            _checkBoxSafetyValidate.Click -= OnSafetyValidateClick;
                            _checkBoxSafetyValidate.Dispose();
                            _checkBoxSafetyValidate = null;
                        }

                        ////
                        // Lock checkbox
                        ////
                        if (_checkBoxSafetyLock != null)
                        {
                            _checkBoxSafetyLock.Click -= OnSafetyLockClick;
                            _checkBoxSafetyLock.Dispose();
                            _checkBoxSafetyLock = null;
                        }

                        ////
                        // Dispose of safety mode radiobuttons
                        ////
                        if (null != _tabPageSafetyMode)
                        {
                            // The mode page and its details label go before the three radio
                            // buttons, which have their shared Click handler removed first.
                            _tabPageSafetyMode.Dispose();
                            _tabPageSafetyMode = null;
                        }
                        if (null != _tpsLabelModeDetails)
                        {
                            _tpsLabelModeDetails.Dispose();
                            _tpsLabelModeDetails = null;
                        }
                        // The service, commissioning and safety-supervision radio buttons all
                        // share OnModeClick, so each one removes the same handler from its own
                        // Click event.
                        if (_radioButtonServiceMode != null)
                        {
                            _radioButtonServiceMode.Click -= OnModeClick;
                            _radioButtonServiceMode.Dispose();
                            _radioButtonServiceMode = null;
                        }
                        if (_radioButtonCommissioningMode != null)
                        {
                            _radioButtonCommissioningMode.Click -= OnModeClick;
                            _radioButtonCommissioningMode.Dispose();
                            _radioButtonCommissioningMode = null;
                        }
                        if (_radioButtonSafetySupervisionMode != null)
                        {
                            _radioButtonSafetySupervisionMode.Click -= OnModeClick;
                            _radioButtonSafetySupervisionMode.Dispose();
                            _radioButtonSafetySupervisionMode = null;
                        }

                    }
                    // Reached whether or not disposing is true, but only on the first call, after
                    // the managed members above have been released.
                    base.Dispose(disposing);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the teardown is handed to ExceptionHelp.GenerateException
                // together with this instance and the method name.
                ExceptionHelp.GenerateException(this, "Dispose", ex);
            }
        }
    }
}
