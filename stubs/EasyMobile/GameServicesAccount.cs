// Not an EasyMobile type: the game service's side of the sign-in stand-in. Nobody is signed in; only a
// test's own call to SignIn signs a player in. A player's saved games are kept in a folder of this
// machine: "Cloud saves/<player>" under Application.persistentDataPath.
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace EasyMobile
{
    public static class GameServicesAccount
    {
        private sealed class Player : ILocalUser
        {
            public Player(string userName)
            {
                this.userName = userName;
            }

            public string userName { get; }

            public Texture2D image => null;

            public bool authenticated => true;
        }

        private static Player player;

        internal static ILocalUser User => player;

        internal static string Folder => Path.Combine(Application.persistentDataPath, "Cloud saves", player.userName);

        public static void SignIn(string userName) => player = new Player(userName);

        public static void SignOut() => player = null;
    }
}
