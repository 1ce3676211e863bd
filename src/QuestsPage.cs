/*
 * Empty component; QuestPalmtopItem finds it to hide and show its page.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class QuestsPage : MonoBehaviour {
}
