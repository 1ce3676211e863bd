using UnityEngine;
using UnityEngine.UI;

namespace QuestSystem
{
    /// <summary>
    /// A palmtop button that opens one page of the palmtop it is in.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class OpenPageButton : MonoBehaviour
    {
        [SerializeField]
        private PalmtopPage page;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => GetComponentInParent<Palmtop>().OpenPage(page));
        }
    }
}
