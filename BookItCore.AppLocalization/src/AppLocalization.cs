// The other names the app code reaches these texts by. Static members are found through the base
// class, so each name below reads the BookItCore Labels/Messages.

// `AppLocalization.Labels.x` under `using BookItCore;` or `using TelleLioCore;`, which import no
// namespaces: code in the apps' namespaces (TelleLio.*) finds the name here.
namespace TelleLio
{
    public static class AppLocalization
    {
        public class Labels : BookItCore.AppLocalization.Labels { }
        public class Messages : BookItCore.AppLocalization.Messages { }
    }
}

// `using TelleLioCore.AppLocalization;` and `TelleLioCore.AppLocalization.Labels.x`.
namespace TelleLioCore.AppLocalization
{
    public class Labels : BookItCore.AppLocalization.Labels { }
    public class Messages : BookItCore.AppLocalization.Messages { }
}
