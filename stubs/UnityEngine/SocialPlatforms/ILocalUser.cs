// Stand-in for UnityEngine.SocialPlatforms.IUserProfile and ILocalUser (Unity's engine is not here): a
// game service's player and the signed-in local player.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }

        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }
}
