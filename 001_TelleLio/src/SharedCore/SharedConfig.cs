/*
 * Holds the app type and the selected environment, and maps the environment to the service,
 * chat-hub and portal base addresses. Both selectors are mutable statics that default to Branded
 * and Production. Each address property switches on AppEnvironment when it is read, so a change
 * takes effect on the next read. An environment value without a case throws
 * NotImplementedException.
 */
using System;

namespace SharedCore
{
	public static class SharedConfig
	{
		public static AppType AppType = AppType.Branded;
        public static AppEnvironment AppEnvironment = AppEnvironment.Production;

		/// <summary>
		/// The const addresses are fixed when the code is compiled. The static fields, such as
		/// DevServiceEndpoint, can be reassigned at run time.
		/// </summary>
		public const string ProdServiceEndpoint = "https://mobile.lannenix.example/BookItSvc.svc/";
        public static string DevServiceEndpoint = "https://devmobileb.lannenix.example/BookItSvc.svc/";
		public static string QAServiceEndpoint = "https://qamobile.lannenix.example/BookItSvc.svc/";
		public const string TIPServiceEndpoint = "https://mobbnc.lannenix.example/BookItSvc.svc/";

		public static string ServiceEndpoint
		{
			get
			{
				switch (AppEnvironment)
				{
					case AppEnvironment.Development:
						return DevServiceEndpoint;
					case AppEnvironment.QA:
						return QAServiceEndpoint;
					case AppEnvironment.Production:
						return ProdServiceEndpoint;
					// TiP has its own service address, but the chat hub and the portal below fall
					// back to the production addresses.
					case AppEnvironment.TiP:
						return TIPServiceEndpoint;
					default:
						throw new NotImplementedException();
				}
			}
		}
        public const string DevChatHubEndpoint = "https://devchat.lannenix.example/";
		public const string QAChatHubEndpoint = "https://qachat.lannenix.example/";
		public const string ProdChatHubEndpoint = "https://chat.lannenix.example/";

		public static string ChatHubEndpoint
		{
			get
			{
				switch (AppEnvironment)
				{
					case AppEnvironment.Development:
						return DevChatHubEndpoint;
					case AppEnvironment.QA:
						return QAChatHubEndpoint;
					case AppEnvironment.Production:
						return ProdChatHubEndpoint;
					case AppEnvironment.TiP:
						return ProdChatHubEndpoint;
					default:
						throw new NotImplementedException();
				}
			}
		}
        public const string ChatHubName = "LannenixHub";
        public const string AppointmentHubName = "LannenixAppointmentHub";

        public static string DevPortalEndpoint = "https://devonlineb.lannenix.example/";
		public static string QAPortalEndpoint = "https://qaonline.lannenix.example/";
		public const string ProdPortalEndpoint = "https://online.lannenix.example/";

		public static string PortalEndpoint
		{
			get
			{
				switch (AppEnvironment)
				{
					case AppEnvironment.Development:
						return DevPortalEndpoint;
					case AppEnvironment.QA:
						return QAPortalEndpoint;
					case AppEnvironment.Production:
						return ProdPortalEndpoint;
					case AppEnvironment.TiP:
						return ProdPortalEndpoint;
					default:
						throw new NotImplementedException();
				}
			}
		}
        /// <summary>
        /// Builds on PortalEndpoint, so it follows the current environment and relies on that
        /// address ending in a slash.
        /// </summary>
        public static string PortalCloverEndpoint {
            get {
                return PortalEndpoint + "Clover/";
            }
        }

        public static string LannenixSupportLink = "http://support.lannenix.example";
	}
}
