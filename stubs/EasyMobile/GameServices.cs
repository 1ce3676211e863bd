// Stand-in for EasyMobile.GameServices (EasyMobile's sign-in and cloud saves): the signed-in player and
// the saved games client. Nobody is signed in unless a test's own call to GameServicesAccount.SignIn
// signs one in.
using UnityEngine.SocialPlatforms;

namespace EasyMobile
{
    public static class GameServices
    {
        /// <summary>The signed-in player, null while nobody is signed in.</summary>
        public static ILocalUser LocalUser => GameServicesAccount.User;

        public static SavedGameClient SavedGames { get; } = new SavedGameClient();
    }
}
