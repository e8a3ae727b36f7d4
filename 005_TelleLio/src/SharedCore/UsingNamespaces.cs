// Namespaces and classes that the built files name only in using (static) directives and that hold
// nothing they need; declared here so that those usings compile without editing each file.
namespace SharedCore.Constants { }
namespace SharedCore.DataServices.Interfaces { }
namespace SharedCore.DataServices.Syncing { }
namespace SharedCore.Extensions { }
namespace SharedCore.Handler { }
namespace SharedCore.Handlers.Impl { }
namespace SharedCore.Models { }
namespace SharedCore.NotificationSvc { }
namespace SharedCore.Services { }
namespace SharedCore.AppModels { }
namespace SharedCore.Domain.Calendar { }
namespace SharedCore.Providers { }
namespace SharedCore.Utils { }
namespace BookIt.Services { }
namespace BookItCore.BusinessLogic { }
namespace BookItCore.Handlers.Impl { }
namespace event_app.Resources.Models { }
namespace Models.ApiRequests.Wrappers { }
namespace TelleLio.Models.API_Request { }
namespace TelleLio.Models.Extensions { }
namespace TelleLio.Models.Helper { }
namespace TelleLio.Models.Models.Enums { }
namespace TelleLio.Models.Models.PaymentGateways { }
namespace TelleLio.Models.ViewModels { }
namespace SharedCore.Helpers { public static class TimeFormat { } public static class ThemeStaticData { } }
namespace SharedCore.Domain { public static class APPException { } }
namespace BookItCore { public static class AppLibrary { } }
