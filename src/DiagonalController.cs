/*
 * Sizes this trigger box around a terrain sector and destroys the parent section when the player's
 * CharacterController leaves the box or strays too far from its centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiagonalController : MonoBehaviour {

	BoxCollider collider;
	CharacterController controller;

	void Start () {

		collider = gameObject.GetComponent<BoxCollider>();
		
		if(collider != null) {

			// Width on X and Z is sector size plus twice the distance plus 20, e.g. size 100 and
			// distance 50 give 220.
			collider.size = new Vector3((TerrainManager.Instance.sectorData.size + TerrainManager.Instance.sectorData.distance * 2 + 20), 400, (TerrainManager.Instance.sectorData.size + TerrainManager.Instance.sectorData.distance * 2 + 20));
			collider.center = new Vector3((TerrainManager.Instance.sectorData.size/2), 0, (TerrainManager.Instance.sectorData.size/2));

			controller = FindObjectOfType(typeof(CharacterController)) as CharacterController;

			if(controller != null) {
				StartCoroutine("CheckDistance");
			}
		}
	}

	/*Destroy parent diagonal section if exits the parent trigger collider */
	void OnTriggerExit(Collider other) {
		
		if(other.transform.gameObject.GetComponent<CharacterController>() != null) {
			Destroy(transform.parent.gameObject);
		}
	}

	IEnumerator CheckDistance() {

		while (true)
		{
			float distance = Vector3.Distance(controller.transform.position, transform.TransformPoint(collider.center));
			// Half the diagonal of the square footprint: a width of 220 gives 110·√2 ≈ 155.6.
			float limit = Mathf.Sqrt(Mathf.Pow(collider.size.x/2, 2) * 2);
			if(distance > limit) {
				Destroy(transform.parent.gameObject);
			}

			yield return new WaitForSeconds(2);
		}
	}
}
