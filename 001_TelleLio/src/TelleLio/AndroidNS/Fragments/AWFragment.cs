using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Widget;
using SharedCore.Domain;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// A page of the booking wizard. The wizard (AWController) drives the pages: GetPrereqData
    /// before a page is shown, GetNextData when the user moves on from it, GetBackToPageData when
    /// the user comes back to it, and ShouldShowPage to skip it. A page built without the wizard
    /// (parameterless constructor) is used as a standalone screen.
    /// </summary>
    public class AWFragment : Android.Support.V4.App.Fragment
    {
        public WizardActivity AWController;
        public string WizardTitle = "";

        public AWFragment() { }

        public AWFragment(WizardActivity pInstanceActivity)
        {
            AWController = pInstanceActivity;
        }

        /// <summary>The appointment being built by the wizard.</summary>
        public APPAppointmentItem AWRequestItem => AWController?.mRequestItem;

        /// <summary>The page's name in the wizard, by default its class name ("AWDateTime", "AWReview" are set by those pages).</summary>
        public virtual string Identifier => GetType().Name;

        public virtual void OnResumeFragment() { }

        public virtual Task GetPrereqData() => Task.CompletedTask;

        public virtual Task GetNextData() => Task.CompletedTask;

        public virtual Task GetBackToPageData() => Task.CompletedTask;

        public virtual bool ShouldShowPage() => true;

        public virtual void CancelAppointments(List<APPAppointmentItem> pItems) { }

        protected virtual void SetupEmbeddedForm(FrameLayout webViewContainer, int index) { }
    }
}
