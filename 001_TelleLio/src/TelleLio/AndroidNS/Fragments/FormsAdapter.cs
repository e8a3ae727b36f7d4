/*
 * Turns two kinds of form record, server forms (APPFormExt) and the app's own forms (APPForm),
 * into one flat row list of header strings and forms. SetSource merges both lists and reduces each
 * form to a status word. It then fills mItems group by group in the order of Groups. The title
 * function given to the base class tells a header from a form by its type. GetView attaches a
 * click listener to each row, and the listener picks its action from the item's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using BookItCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.Enums;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Listeners;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The client's forms, each under a header row: with a single header all forms go under it,
    /// else under one header per state (incomplete, expired, completed); forms of other states are
    /// left out. A form the client may view opens in the web view on tap; a form of the app's own
    /// (APPForm) opens its summary once submitted, else its wizard.
    /// </summary>
    public class FormsAdapter : SimpleRowAdapter<object>
    {
        /// <summary>
        /// The order of this array is the order of the groups on screen. The headers are functions,
        /// so the localized label is read each time the list is built.
        /// </summary>
        static readonly (string[] Statuses, Func<string> Header)[] Groups =
        {
            (new[] { "Created", "Started" }, () => Labels.form_incomplete_forms),
            (new[] { "Expired" }, () => Labels.form_outdated_forms),
            (new[] { "Submitted" }, () => Labels.form_completed_forms),
        };

        readonly Activity mActivity;

        public FormsAdapter(Activity pActivity, List<APPFormExt> pItems, string pSingleHeader = "", List<APPForm> pForms = null)
            : base(pActivity, new List<object>(), x => x as string ?? (x as APPForm)?.FormName ?? ((APPFormExt)x).FormDescription, Detail)
        {
            mActivity = pActivity;
            SetSource(pItems, pSingleHeader, pForms);
        }

        /// <summary>
        /// Maps an APPForm's enum onto the server's status words so both kinds can be grouped
        /// together. Complete becomes "Submitted", expired becomes "Expired", and every other state
        /// becomes "Started", which places it with the incomplete forms.
        /// </summary>
        static string StatusOf(object pForm)
        {
            var form = pForm as APPForm;
            if (form == null)
            {
                return ((APPFormExt)pForm).Status;
            }
            return form.StatusEnum == FormStatus.Complete ? "Submitted" : form.StatusEnum == FormStatus.Expired ? "Expired" : "Started";
        }

        public void SetSource(List<APPFormExt> pItems, string pSingleHeader = "", List<APPForm> pForms = null)
        {
            // Clearing first lets the list be rebuilt by calling this again. With no forms at all,
            // not even the single header is added.
            mItems.Clear();
            var items = (pItems ?? new List<APPFormExt>()).Cast<object>().Concat(pForms ?? new List<APPForm>()).ToList();
            if (items.Count == 0)
            {
                return;
            }

            // Example: with a single header and forms in the states Started and Submitted, the
            // rows are the header, then the started form, then the submitted one. Without a single
            // header, each non-empty group gets its own header row instead.
            if (!string.IsNullOrEmpty(pSingleHeader))
            {
                mItems.Add(pSingleHeader);
            }
            foreach (var group in Groups)
            {
                // A form whose status is in none of the groups never gets a row.
                var forms = items.Where(x => group.Statuses.Contains(StatusOf(x))).ToList();
                if (forms.Count == 0)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(pSingleHeader))
                {
                    mItems.Add(group.Header());
                }
                mItems.AddRange(forms);
            }
        }

        static string Detail(object pItem)
        {
            var form = pItem as APPFormExt;
            // Only server forms get a detail line. Submitted ones show their completion date and
            // expired ones their expiry date, each written as the full month name, day and year.
            // Every other row, headers included, gets null.
            if (form?.Status == "Submitted" && form.CompletedOn != null)
            {
                return string.Format(Labels.form_completed_date, form.CompletedOn.Value.ToString("MMMM d, yyyy"));
            }
            if (form?.Status == "Expired" && form.ExpireOn != null)
            {
                return string.Format(Labels.form_expired_date, form.ExpireOn.Value.ToString("MMMM d, yyyy"));
            }
            return null;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            var form = mItems[position] as APPFormExt;
            // A new listener is set on every call, so a recycled view never keeps the action of
            // the row it showed before.
            view.SetOnClickListener(new LocalOnClickListener
            {
                HandleOnClick = () =>
                {
                    // A server form opens its viewer page only when CanViewForm is set, and does
                    // nothing otherwise. Header rows match neither branch and do nothing either.
                    if (form != null && form.CanViewForm)
                    {
                        AuthWebviewActivity.OpenActivity(mActivity, form.FormDescription, form.ViewerUrl);
                    }
                    else if (mItems[position] is APPForm ownForm)
                    {
                        Helpers.Data.GoToFormSummary(mActivity, ownForm.FormDataId);
                    }
                }
            });
            return view;
        }
    }
}
