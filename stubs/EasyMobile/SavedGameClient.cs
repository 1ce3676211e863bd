// Stand-in for EasyMobile's saved games client (GameServices.SavedGames): the signed-in player's saved
// games, one file each in GameServicesAccount's folder. Each call answers through its callback with an
// error text when nobody is signed in, the name is one the service refuses or the game is not open.
using System;
using System.IO;
using System.Linq;

namespace EasyMobile
{
    /// <summary>
    /// Keeps each saved game of the signed-in player as a local file named after the game plus
    /// ".sav" in GameServicesAccount's folder, so no cloud service is involved, unlike EasyMobile,
    /// which stores saved games through Google Play Games or Game Center. Open hands back a
    /// SavedGame marked open, and read, write and delete refuse any game that is not.
    /// </summary>
    public class SavedGameClient
    {
        private const string Extension = ".sav";
        private const string NotSignedIn = "The user is not signed in";

        public void FetchAllSavedGames(Action<SavedGame[], string> callback)
        {
            if (GameServices.LocalUser == null)
            {
                callback(null, NotSignedIn);
                return;
            }
            string folder = GameServicesAccount.Folder;
            SavedGame[] games = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*" + Extension)
                    .Select(x => new SavedGame(Path.GetFileNameWithoutExtension(x), File.GetLastWriteTime(x), false))
                    .ToArray()
                : new SavedGame[0];
            callback(games, null);
        }

        /// <summary>Opens the saved game of that name, a new empty one if there is none.</summary>
        public void OpenWithAutomaticConflictResolution(string name, Action<SavedGame, string> callback)
        {
            if (GameServices.LocalUser == null)
            {
                callback(null, NotSignedIn);
                return;
            }
            // The service takes 1 to 100 letters, digits and '-', '.', '_', '~'.
            if (string.IsNullOrEmpty(name) || name.Length > 100 || name == "." || name == ".."
                || name.Any(c => !(c < 128 && char.IsLetterOrDigit(c)) && "-._~".IndexOf(c) < 0))
            {
                callback(null, "Invalid saved game name: " + name);
                return;
            }
            string path = PathOf(name);
            callback(new SavedGame(name, File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.Now, true), null);
        }

        public void ReadSavedGameData(SavedGame savedGame, Action<SavedGame, byte[], string> callback)
        {
            string error = Check(savedGame);
            if (error != null)
            {
                callback(savedGame, null, error);
                return;
            }
            string path = PathOf(savedGame.Name);
            callback(savedGame, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0], null);
        }

        public void WriteSavedGameData(SavedGame savedGame, byte[] data, Action<SavedGame, string> callback)
        {
            string error = Check(savedGame);
            if (error != null)
            {
                callback(savedGame, error);
                return;
            }
            Directory.CreateDirectory(GameServicesAccount.Folder);
            string path = PathOf(savedGame.Name);
            File.WriteAllBytes(path, data);
            callback(new SavedGame(savedGame.Name, File.GetLastWriteTime(path), true), null);
        }

        public void DeleteSavedGame(SavedGame savedGame)
        {
            string error = Check(savedGame);
            if (error != null)
            {
                UnityEngine.Debug.LogError("Can't delete the saved game: " + error);
                return;
            }
            File.Delete(PathOf(savedGame.Name));
        }

        private static string Check(SavedGame savedGame)
        {
            if (GameServices.LocalUser == null)
                return NotSignedIn;
            if (savedGame == null || !savedGame.IsOpen)
                return "The saved game is not open";
            return null;
        }

        private static string PathOf(string name) => Path.Combine(GameServicesAccount.Folder, name + Extension);
    }
}
