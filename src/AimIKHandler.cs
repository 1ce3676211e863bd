/*
 * Drives the Animator's look-at IK. SetLook stores a target and its weights, and Update calls it
 * every frame with theTarget and full weights, so any other SetLook values last only until the
 * next Update. OnAnimatorIK then applies the stored values on the configured layer.
 */
using UnityEngine;
using UnityEngine.Windows;

public class AimIKHandler : MonoBehaviour
{
    [SerializeField] int layer = 0;
	[SerializeField] private Transform theTarget;

    private Transform target;
    private float weight;
    private float bodyWegith = 0;
    private float headWeight;
    private float eyesWeight;
    private float clampWeight = 0;
    Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void SetLook(Transform target, float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
    {
        this.target = target;
        this.weight = weight;
        this.bodyWegith = bodyWeight;
        this.headWeight = headWeight;
        this.eyesWeight = eyesWeight;
        this.clampWeight = clampWeight;
    }

	private void Update()
	{
		SetLook(theTarget, 1, 1, 1, 1, 0);
	}

    void OnAnimatorIK(int layerIndex)
    {
        // Unity calls this once for each layer with IK pass enabled, and only the configured layer
        // applies the look-at.
        if (layerIndex != layer)
			return;
        if (target == null)
            return;

		animator.SetLookAtPosition(target.position); 
		animator.SetLookAtWeight(weight, bodyWegith, headWeight, eyesWeight, clampWeight);
    }
}
