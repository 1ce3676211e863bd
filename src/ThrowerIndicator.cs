/*
 * Fills a UI Image with the Thrower's charge as a fraction of its curve maximum, or empties it
 * when no Thrower is found.
 */
using UnityEngine;
using UnityEngine.UI;
public class ThrowerIndicator : MonoBehaviour
{
    Thrower thrower;
    Image image;

    void Start ()
    {
        thrower = FindObjectOfType<Thrower>();
        image = GetComponent<Image>();
    }

    private void Update()
    {
        if(!thrower)
        {
            image.fillAmount = 0;
            return;
        }
        image.fillAmount = thrower.CurrentThrowSpeed / thrower.Max;
    }
}
