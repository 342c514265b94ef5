// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active platform, which PlayGamesPlatform.Activate sets.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}
