using System;
using Newtonsoft.Json;
using TelleLio.Models.Models;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(SharedCore.CustomControls.Simplicity.SimplicityFormView), typeof(CustomControls.Android.SimplicityViewRenderer))]

namespace SharedCore.CustomControls.Simplicity
{
    /// <summary>
    /// The vehicle status page: SimplicityViewRenderer writes mStatus (or the model handed to
    /// RefreshData) into the page; the page's survey link comes back as goToSurvey.
    /// </summary>
    public class SimplicityFormView : WebView
    {
        public SimplicityFormModel mStatus;
        public Action<string> GoToSurvey;

        public void InvokeAction(string data, string action)
        {
            if (action == "goToSurvey")
            {
                GoToSurvey?.Invoke(data);
            }
        }

        public void Cleanup()
        {
            GoToSurvey = null;
        }
    }

    public class SimplicityFormPageCS : ContentPage
    {
        public SimplicityFormView formView;
        public Action<string> GoToSurvey;

        public SimplicityFormPageCS()
        {
            formView = new SimplicityFormView { GoToSurvey = link => GoToSurvey?.Invoke(link) };
            Content = formView;
        }
    }

    /// <summary>
    /// The data the vehicle status page shows (serialized into the page as REPLACE_DATA), with the
    /// delivery-date caption that fits the status: guaranteed or estimated.
    /// </summary>
    public class SimplicityFormModel
    {
        public VehicleStatusReturn Status { get; set; }
        public string DeliveryDateLabel { get; set; }

        [JsonConstructor]
        public SimplicityFormModel() { }

        public SimplicityFormModel(VehicleStatusReturn pStatus)
        {
            Status = pStatus;
            DeliveryDateLabel = pStatus.IsDeliveryDateGuaranteed
                ? BookItCore.AppLocalization.Labels.Simplicity_DeliveryDate
                : BookItCore.AppLocalization.Labels.Simplicity_Estimated_DeliveryDate;
        }
    }
}
