// Stand-in for EasyMobile.SavedGame: a saved game of the signed-in player, by name; it can be read or
// written once opened.
using System;

namespace EasyMobile
{
    public class SavedGame
    {
        internal SavedGame(string name, DateTime modificationDate, bool isOpen)
        {
            Name = name;
            ModificationDate = modificationDate;
            IsOpen = isOpen;
        }

        public string Name { get; }

        public DateTime ModificationDate { get; }

        internal bool IsOpen { get; }
    }
}
