using UnityEngine;

public class AdditiveTransform : MonoBehaviour {

	#region Private Variables

	//The rotation to set
	[HideInInspector]
	public Quaternion Rotation;

	#endregion

	//Set the rotation to identity
	void Start() {
		Rotation = Quaternion.identity;
	}

	//Set the local rotation to the previous rotation and then set the local rotation to the additive rotation
	void LateUpdate() {
		// Compounds every frame, so any non-identity Rotation keeps the object spinning.
		transform.localRotation *= Rotation;
	}
}
