/*
 * Spawns a copy of the effect template at each shot's hit point, whatever isSecondary is, and
 * destroys it after turnOffDelay seconds.
 */
using UnityEngine;

public class PlasmaTrail : SFX.HitMakerListener
{
	[SerializeField] private GameObject effect;
	[SerializeField] private float turnOffDelay = 0.5f;

	protected override void OnEnable()
	{
		base.OnEnable();
		OnShootEvent.AddListener(OnShootEventHandler);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		OnShootEvent.RemoveListener(OnShootEventHandler);
	}

	private void OnShootEventHandler(Vector3 origin, Vector3 direction, float distance, bool isSecondary)
	{
		var obj = Instantiate(effect, effect.transform.position, effect.transform.rotation);
		obj.SetActive(true);
		// E.g. origin (0,0,0), direction (0,0,2) and distance 10 put it at (0,0,10).
		obj.transform.position = origin + direction.normalized * distance;
		Destroy(obj, turnOffDelay);
	}
}
