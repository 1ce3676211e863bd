/*
 * Stores the latest started instance in a static field, so UpdateState can move its scroll content
 * 3000 units right.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPScrollView : MonoBehaviour
{
    private static IAPScrollView view;

    private ScrollRect rect;

    public static void UpdateState()
    {
        var m_Content = view.rect.content;
        m_Content.position += Vector3.right * 3000;
    }

    private void Start()
    {
        view = this;
        rect = GetComponent<ScrollRect>();
    }

}
