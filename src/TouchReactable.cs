/*
 * Shakes the scale on each press, first completing any running shake so that presses don't stack.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class TouchReactable : MonoBehaviour, IPointerDownHandler
{
	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		transform.DOKill(true);
		transform.DOShakeScale(0.5f, 0.1f, 10, 90f, true);
	}
}
