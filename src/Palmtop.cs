using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The palmtop screen, made from its prefab by PaltopButton. It shows one PalmtopPage at a time
/// (the first one on opening) and is destroyed on Close, after its IClosePalmtopHandler children
/// were told.
/// </summary>
public class Palmtop : MonoBehaviour
{
    [SerializeField]
    private Button closeButton;

    private PalmtopPage[] pages;

    private void Awake()
    {
        pages = GetComponentsInChildren<PalmtopPage>(true);
        if (closeButton)
        {
            closeButton.onClick.AddListener(Close);
        }
    }

    private void Start()
    {
        if (pages.Length > 0)
        {
            OpenPage(pages[0]);
        }
    }

    public void OpenPage(PalmtopPage page)
    {
        foreach (PalmtopPage p in pages)
        {
            if (p != page)
            {
                p.SetState(false);
            }
        }
        page.SetState(true);
    }

    public void Close()
    {
        foreach (IClosePalmtopHandler handler in GetComponentsInChildren<IClosePalmtopHandler>(true))
        {
            handler.OnClose();
        }
        Destroy(gameObject);
    }
}
