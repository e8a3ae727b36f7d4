/*
 * Connects a payment flow hosted in an Android activity back to its caller. The instance setters
 * store the activity, the result delegate and the sender in static fields. The static Post methods
 * later read those fields to pop the top fragment back-stack entry and report success, error or
 * cancellation. Because the state is static, the most recently configured instance applies to
 * every caller. If the setters have not run before a Post call, that result is dropped.
 */
using System;
using TelleLio.AndroidAdmin.Delegates;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using TelleLio.AndroidAdmin;
using Android.Support.V4.App;

namespace PayPalExpressCheckout
{
    public class PayPalApiClient : IPayPalApiClient
    {
        /// <summary>
        /// Static so the static Post methods can reach it without an instance. Nothing here clears
        /// it after a result is posted.
        /// </summary>
        public static Android.App.Activity mParentActivity;
        public static IPayPalResultDelegate mResultDelegate;
        public static Object mSender;

        public Android.App.Activity ParentController
        {
            set
            {
                mParentActivity = value;
            }
        }

        public IPayPalResultDelegate ResultDelegate
        {
            set
            {
                mResultDelegate = value;
            }
        }

        public Object Sender
        {
            set
            {
                mSender = value;
            }
        }

        public PayPalApiClient()
        {
        }

        /// <summary>
        /// The back stack is popped before the delegate is told. Only this success path passes the
        /// stored sender on.
        /// </summary>
        public static void PostPaymentSuccess(string pPayerId, string pPaymentId)
        {
            if (mResultDelegate != null && mParentActivity != null)
            {
                mParentActivity.FragmentManager.PopBackStack();
                mResultDelegate.Success(pPayerId, pPaymentId, mSender);
            }
        }

        public static void PostPaymentError(string error)
        {
            if (mResultDelegate != null && mParentActivity != null)
            {
                mParentActivity.FragmentManager.PopBackStack();
                mResultDelegate.Error(error);
            }
        }

        public static void PostPaymentCancel()
        {
            if (mResultDelegate != null && mParentActivity != null)
            {
                mParentActivity.FragmentManager.PopBackStack();
                mResultDelegate.Cancelled();
            }
        }
    }
}
