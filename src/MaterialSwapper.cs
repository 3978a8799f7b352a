using UnityEngine;

/// <summary>
/// Swaps the objects materials will the attached material
/// </summary>
public class MaterialSwapper : MonoBehaviour {

	#region Public Variables

	//The new material
	[SerializeField]
	Material newMaterial;

	#endregion

	#region Private Variables

	//An array of all the object's renderers
	Renderer[] renderers;

	#endregion

	#region Monobehaviour Functions

	/// <summary>
	/// Renderers are captured once here, so children added later keep their material. Before Start,
	/// renderers is null.
	/// </summary>
	void Start() {
		//Get all the renderers
		renderers = gameObject.GetComponentsInChildren<Renderer>();
	}

	#endregion

	#region Public Functions

	//Swaps the renderers materials
	public void SwapNew() {
		foreach ( Renderer r in renderers ) {
			//Set the material
			r.material = newMaterial;
		}
	}

	#endregion
}
