/*
 * Keeps this object at the screen position of a target object each frame and tracks the colliders
 * tagged UI_Collider it currently overlaps, adding on enter and removing on exit with no
 * duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerCheck : MonoBehaviour {
	public List<Collider> touchingCollider;
	[SerializeField] private GameObject targetObject;

	void Update(){
		transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main ,targetObject.transform.position);
	}

	void OnTriggerEnter(Collider other){

		if (other.CompareTag ("UI_Collider") && !touchingCollider.Contains(other)) {
			touchingCollider.Add (other);
		}
	}

	void OnTriggerExit(Collider other){
		if (other.CompareTag ("UI_Collider") && touchingCollider.Contains(other)) {
			touchingCollider.Remove (other);
		}
	}

}
