/*
 * Moves a skeleton's physics onto a hidden copy and mirrors the copy's bone motion back. Start
 * clones this object, strips joints, rigidbodies and colliders from the original, and pairs each
 * shadow bone that carries a Rigidbody with the original bone of the same name. FixedUpdate drives
 * the shadow root kinematically and copies each paired bone's local pose back to the original.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkeletonUtilityKinematicShadow : MonoBehaviour {
	public Transform parent;
	private Dictionary<Transform, Transform> shadowTable;
	private GameObject shadowRoot;
	public bool hideShadow = true;

	void Start () {
		shadowRoot = Object.Instantiate(gameObject) as GameObject;

		if (hideShadow) {
			shadowRoot.hideFlags = HideFlags.HideInHierarchy;
		}

		if (parent == null) {
			shadowRoot.transform.parent = transform.root;
		} else {
			shadowRoot.transform.parent = parent;
		}
		shadowTable = new Dictionary<Transform, Transform>();
		
		Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());
		shadowRoot.transform.position = transform.position;
		shadowRoot.transform.rotation = transform.rotation;
		
		Vector3 x = transform.TransformPoint(Vector3.right);
		// The world length of one local x unit, for example 2 when the object is scaled 2 on x.
		// The shadow's local scale is reset to one, so joint anchors are multiplied by this value
		// to compensate.
		float scale = Vector3.Distance(transform.position, x);
		shadowRoot.transform.localScale = Vector3.one;
		
		Joint[] joints = shadowRoot.GetComponentsInChildren<Joint>();
		foreach(Joint j in joints) {
			j.connectedAnchor *= scale;
		}
		
		// These components are stripped only after cloning, so the shadow keeps its physics
		// components.
		foreach(Joint j in GetComponentsInChildren<Joint>()) {
			Destroy(j);
		}
		
		foreach(Rigidbody b in GetComponentsInChildren<Rigidbody>()) {
			Destroy(b);
		}
		
		foreach(Collider c in GetComponentsInChildren<Collider>()) {
			Destroy(c);
		}

		SkeletonUtilityBone[] shadowBones = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
		foreach(SkeletonUtilityBone b in GetComponentsInChildren<SkeletonUtilityBone>()) {
			if (b.gameObject == this.gameObject) continue;
			foreach (SkeletonUtilityBone sb in shadowBones) {
				if (sb.GetComponent<Rigidbody>() == null) continue;

				if (sb.boneName == b.boneName) {
					shadowTable.Add(sb.transform, b.transform);
					break;
				}
			}
		}

		foreach (SkeletonUtilityBone s in shadowBones) {
			Destroy(s);
		}
	}

	void FixedUpdate () {
		shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
		shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);
		
		foreach (KeyValuePair<Transform, Transform> entry in shadowTable) {
			entry.Value.localPosition = entry.Key.localPosition;
			entry.Value.localRotation = entry.Key.localRotation;
		}
	}
}
