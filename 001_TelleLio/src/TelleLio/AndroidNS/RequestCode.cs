using SharedCore.Enums;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Request codes of the screens the appointment page opens for a result; each pair of names
    /// below (the one it starts with, the one it reads the result with) has one value.
    /// </summary>
    public enum RequestCode
    {
        DataFromRedeemableAppointmentActivity = 101,
        DataFromAddAnotherService = 102,
        DataFromReselectAppointmentDateTime = 103,
        DataFromAppointmentSelectPaymentMethod = 104,
        DataFromAppointmentAskForTip = 105
    }

    public enum RequestsAndResults
    {
        Req_RecievePackageSelectionFromList = (int)RequestCode.DataFromRedeemableAppointmentActivity
    }

    public enum FunctionActivityId
    {
        AddServiceToAppointment = (int)RequestCode.DataFromAddAnotherService,
        EditAppointmentPaymentMethodSelect = (int)RequestCode.DataFromAppointmentSelectPaymentMethod
    }

    /// <summary>The wizard state the appointment page opens the wizard in to add a service.</summary>
    public enum State
    {
        SelectTime = (int)AWStates.CreateAddServiceAppointment
    }
}
