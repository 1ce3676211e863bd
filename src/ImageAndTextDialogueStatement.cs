/*
 * A dialogue text statement that also carries a sprite, exposed read-only through Sprite.
 */
using UnityEngine;
using GalteVel;
using GalteVelDialogueSystem;

[MenuLocation("Dialogue system/Image and text statement")]
public class ImageAndTextDialogueStatement : DialogueTextStatement
{
    [SerializeField] Sprite sprite;

    public Sprite Sprite => sprite;
}
