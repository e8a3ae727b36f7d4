/*
 * Receives the outcome of a PayPal payment: payer and payment ids, an error, or a cancel.
 */
namespace TelleLio.AndroidNS.Delegates
{
    public interface IPayPalResultDelegate
    {
        void Success(string pPayerId, string pPaymentId, object pSender);
        void Error(string pError);
        void Cancelled();

    }
}
