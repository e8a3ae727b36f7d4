/*
 * Selects service, chat and portal endpoints from two mutable statics, AppType and AppEnvironment,
 * that the rest of the app reads. Each endpoint property switches on AppEnvironment at every read,
 * so changing it redirects later calls with no other reset. Dev, QA, Production and TiP are
 * handled. TiP has its own service endpoint but uses the production chat and portal endpoints.
 */
using System;
using SharedCore.Utils;

namespace SharedCore
{
    public static class SharedConfig
    {
        public static AppType AppType = AppType.Branded;
        public static AppEnvironment AppEnvironment = AppEnvironment.Production;

        public const string ChatHubName = "LannenixHub";
        public const string AppointmentHubName = "LannenixAppointmentHub";
        /// <summary>
        /// Any AppEnvironment value other than the four handled here throws NotImplementedException
        /// on read.
        /// </summary>
        public static string ServiceEndpoint
        {
            get
            {
                if (AppEnvironment == AppEnvironment.Dev) { return DevServiceEndpoint; }
                else if (AppEnvironment == AppEnvironment.QA) { return QAServiceEndpoint; }
                else if (AppEnvironment == AppEnvironment.Production) { return ProdServiceEndpoint; }
                else if (AppEnvironment == AppEnvironment.TiP) { return TIPServiceEndpoint; }

                throw new NotImplementedException();
            }
        }
        public static string ChatHubEndpoint
        {
            get
            {
                if (AppEnvironment == AppEnvironment.Dev) { return DevChatHubEndpoint; }
                else if (AppEnvironment == AppEnvironment.QA) { return QAChatHubEndpoint; }
                else if (AppEnvironment == AppEnvironment.Production) { return ProdChatHubEndpoint; }
                else if (AppEnvironment == AppEnvironment.TiP) { return ProdChatHubEndpoint; }

                throw new NotImplementedException();
            }
        }
        public static string PortalEndpoint
        {
            get
            {
                if (AppEnvironment == AppEnvironment.Dev) { return DevPortalEndpoint; }
                else if (AppEnvironment == AppEnvironment.QA) { return QAPortalEndpoint; }
                else if (AppEnvironment == AppEnvironment.Production) { return ProdPortalEndpoint; }
                else if (AppEnvironment == AppEnvironment.TiP) { return ProdPortalEndpoint; }

                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Relies on every portal endpoint ending in "/", so the appended path joins correctly.
        /// </summary>
        public static string PortalCloverEndpoint
        {
            get
            {
                return PortalEndpoint + "Clover/";
            }
        }

        /// <summary>
        /// Dev and QA endpoints are mutable statics that can be changed at run time. The const
        /// production values are compiled into any referencing assembly, so changing one requires
        /// rebuilding those assemblies too.
        /// </summary>
        public static string DevServiceEndpoint = "https://devmobilec.bookings.example/BookItSvc.svc/";
        public static string QAServiceEndpoint = "https://qamobile.bookings.example/BookItSvc.svc/";
        public const string ProdServiceEndpoint = "https://mobile.bookings.example/BookItSvc.svc/";

        public const string TIPServiceEndpoint = "https://mobbnc.bookings.example/BookItSvc.svc/";

        public static string DevChatHubEndpoint = "https://devchat.bookings.example/";
        public const string QAChatHubEndpoint = "https://qachat.bookings.example/";
        public const string ProdChatHubEndpoint = "https://chat.bookings.example/";

        public static string DevPortalEndpoint = "https://devonline.bookings.example/";
        public static string QAPortalEndpoint = "https://qaonline.bookings.example/";
        public const string ProdPortalEndpoint = "https://online.bookings.example/";

        public static string LannenixSupportLink = "http://support.bookings.example";
    }
}
