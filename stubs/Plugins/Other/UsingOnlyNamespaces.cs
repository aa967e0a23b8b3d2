// Stand-in for plug-in namespaces that src/ only names in `using` lines (MEC, Boomlagoon.JSON, SimpleJSON, Fm, farm,
// TwitterWebPost, Utills, KSUtil): no type from them is used, so each holds one internal placeholder type only so
// that the using directives compile. Not the plug-ins' code; written from the game's using lines.
namespace MEC { internal static class Placeholder { } }
namespace Boomlagoon.JSON { internal static class Placeholder { } }
namespace SimpleJSON { internal static class Placeholder { } }
namespace Fm { internal static class Placeholder { } }
namespace farm { internal static class Placeholder { } }
namespace TwitterWebPost { internal static class Placeholder { } }
namespace Utills { internal static class Placeholder { } }
namespace KSUtil { internal static class Placeholder { } }
