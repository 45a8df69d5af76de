// Stand-in for the Mobage and LINE platform SDK namespaces; the game only imports them, so each holds one marker type.
namespace Mobage.Avatars.Util
{
    internal static class SdkMarker { }
}

namespace MobageUnity
{
    internal static class SdkMarker { }
}

namespace LINE
{
    internal static class SdkMarker { }
}
