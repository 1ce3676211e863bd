using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Unity/Game object")]
    public class GameObjectVariable : Variable
    {
        [SerializeField]
        private GameObject gameObject;

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
            set
            {
                gameObject = value;
            }
        }

        [EqualMethod]
        public void Equal(GameObjectVariable other, BoolVariable result)
        {
            // This uses Unity's ==, so a destroyed object counts as equal to an empty field.
            result.BoolValue = gameObject == other.gameObject;
        }

        [AssignValueMethod]
        public void Assign(GameObjectVariable from)
        {
            gameObject = from.gameObject;
        }
    }
}
