/*
 * Decides whether the panel is listed by opening a Controller and checking it for any of four
 * named options.
 */
using System;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Dcl;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
    [TacControlPanelInfo(
        "VIEWCPPSC_TXT_TITLE",
        "VIEWCPPSC_TXT_COMMENT",
        "TpsControlPanelPosSafeCtrl.dll",
        "DRAVEVIO.Robotics.Tps.ControlPanel.TpsControlPanelPosSafeCtrl",
        ImagePath = "tpu-cpPosSafeCtrl32.png"
    )]
    [Tac(TacContainerType.Play)]
    public class Validate : ITafValidate
    {
        public Validate()
        {
        }

        public bool ShowInCPListView()
        {
            try
            {
                bool show;
                // The using block disposes the Controller even when an option check throws, and ||
                // stops at the first option found.
                using (Controller controller = new Controller())
                {
                    show = controller.IsOptionPresent("PSC")
                        || controller.IsOptionPresent("SAFEMOVEPRO")
                        || controller.IsOptionPresent("SAFEMOVEBASIC")
                        || controller.IsOptionPresent("PROFISAFEFD");
                }
                return show;
            }
            catch (GeneralException ex)
            {
                ExceptionHelp.ReThrowException(this, "ShowInCPListView", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ShowInCPListView", ex);
            }
            // Reached only if an ExceptionHelp call returns, ReThrowException for GeneralException
            // and GenerateException otherwise, so a failed check yields false.
            return false;
        }
    }
}
