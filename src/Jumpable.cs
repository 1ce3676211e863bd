/*
 * Makes the object hop in place forever: count hops of height amount over duration seconds, then a
 * 0.5 s pause, repeating; the loop is killed on destroy.
 */
using DG.Tweening;
using UnityEngine;

public class Jumpable : MonoBehaviour
{
	[SerializeField]
	private float amount = 10;
	[SerializeField]
	private int count = 5;
	[SerializeField]
	private float duration = 3;

	private Sequence sequence;

	private void Start()
	{
		sequence = DOTween.Sequence();
		sequence.Append(transform.DOLocalJump(transform.localPosition, amount, count, duration));
		sequence.AppendInterval(0.5f);
		sequence.SetLoops(-1);
	}

	private void OnDestroy()
	{
		sequence.Kill();
	}
}
