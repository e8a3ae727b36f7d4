// Half the files name the application class TelleLioApp, its later name; it is BookItApp.
global using TelleLioApp = TelleLio.AndroidNS.BookItApp;
// Namespaces that the app's files name only in using directives and that hold nothing they need;
// declared here so that those usings compile without editing each file.
namespace TelleLio.AndroidNS.activities { }
namespace TelleLio.AndroidNS.adapters { }
namespace TelleLio.AndroidNS.adapters.form { }
namespace TelleLio.AndroidNS.beacons { }
namespace TelleLio.AndroidNS.Common.Helpers { }
namespace TelleLio.AndroidNS.components { }
namespace TelleLio.AndroidNS.CustomViews { }
namespace TelleLio.AndroidNS.Dependencies { }
namespace TelleLio.AndroidNS.Dialogs { }
namespace TelleLio.AndroidNS.domain { }
namespace TelleLio.AndroidNS.extensions { }
namespace TelleLio.AndroidNS.Fragments.ModalFragments { }
namespace TelleLio.AndroidNS.helpers { }
namespace TelleLio.AndroidNS.Interfaces { }
namespace TelleLio.AndroidNS.lib { }
namespace TelleLio.AndroidNS.MainActivities { }
namespace TelleLio.AndroidNS.misc { }
namespace TelleLio.AndroidNS.Storage { }
namespace TelleLio.AndroidNS.Subclasses.materialCalendar.views { }
namespace TelleLio.AndroidNS.views { public class OnKeyEventListener { } }
namespace TelleLio.AndroidNS.CommonCode { public static class App { } }
namespace TelleLioCore.Cross { }
namespace TelleLioCore.Managers { }
namespace BookItCore.Interfaces { }
namespace BookItCore.Logger { }
namespace BookItCore.Managers { }
namespace BookItCore.PayPalApi { }
namespace BookItCore.Preferences { }
namespace BookItHelper.AndroidNS.Helpers { }
namespace BookIt.Shared.Helpers { }
namespace BookIt.Shared.Models { }
namespace SharedCore.CustomControls { }
namespace SharedCore.CustomControls.Simplicity { }
namespace SharedCore.Classes { }
namespace SharedCore.Managers { }
namespace SharedCore.Domain.Records { }
namespace SharedCore.Domain.Api.Enums { }
namespace SharedCore.DataServices.Interface { }
namespace SharedCore.DataServices.Implementation.SyncServices { }
namespace TelleLio.Models.Responses { }
namespace WebServiceCore.Services { }
