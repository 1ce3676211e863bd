/*
 * Each frame, fills this object's Image to the scene flashlight's ChargeAmount, doing nothing
 * until both are found.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashlightChargeLevelDisplayer : MonoBehaviour {
    private Image image;
    private FlashLight flashlight;
    private FlashLight Flashlight {
        get {
            // The search reruns on every read while null, so a flashlight created later is still
            // picked up.
            if (flashlight == null) {
                flashlight = FindObjectOfType<FlashLight>();//cache flashlight
            }
            return flashlight;
        }
    }

    // Use this for initialization
    void Start() {
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update() {
        if (Flashlight == null || image == null) {
            return;
        }

        image.fillAmount = Flashlight.ChargeAmount;
    }
}
