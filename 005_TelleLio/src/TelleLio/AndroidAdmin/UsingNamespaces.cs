// Namespaces that the app's files name only in using directives and that hold nothing they need;
// declared here so that those usings compile without editing each file.
namespace TelleLio.AndroidAdmin.Activities { }
namespace TelleLio.AndroidAdmin.Api { }
namespace TelleLio.AndroidAdmin.CustomControls { }
namespace TelleLio.AndroidAdmin.Fragments.Dialog { }
namespace TelleLio.AndroidAdmin.Fragments.Dialogs { }
namespace TelleLio.AndroidAdmin.Interfaces { }
namespace TelleLio.AndroidAdmin.Receiver { }
namespace TelleLio.AndroidAdmin.ViewComponents { }
namespace TelleLio.AndroidAdmin.Views.Acceptance { }
namespace TelleLio.AndroidAdmin.Views.Events { }
namespace AndroidAdmin.Resources.layout { }
namespace AndroidAdmin.Resources.values { }
