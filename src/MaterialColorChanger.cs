using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Allows the changing of renderer materials color over a set time period
/// </summary>
public class MaterialColorChanger : MonoBehaviour {

	#region Public Variables

	//The renderer who needs it's material changed
	public Renderer Render;

	//The new color
	public Color NewColor;

	#endregion

	#region Private Variables

	//Stores the initial color
	Color initialColor;

	#endregion

	#region Monobehaviour Functions

	/// <summary>
	/// Reading Render.material gives this renderer its own material copy. The cached color starts
	/// every flicker.
	/// </summary>
	void Start () {
		initialColor = Render.material.color;
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Changes the renderer's color from it's initial color to the new color, back and forth over the set speed
	/// </summary>
	public void FlickerColor( float flickerSpeed ) {
		// Stops any running flicker so two loops never fight over the color.
		StopAllCoroutines();
		StartCoroutine( Flicker( flickerSpeed, NewColor ) );
	}

	/// <summary>
	/// Changes the renderer's color from it's initial color to the new color, back and forth over the set speed
	/// </summary>
	public void FlickerColor( float flickerSpeed, Color newColor ) {
		StopAllCoroutines();
		StartCoroutine( Flicker( flickerSpeed, newColor ) );
	}

	#endregion

	/// <summary>
	/// Linearly changes the renderer's materials color from it's initial color to the new color and back, repeatedly
	/// </summary>
	IEnumerator Flicker( float flickerSpeed, Color newColor ) {

		// flickerSpeed is seconds per half-cycle: 0.5 means 0.5 s to the new color and 0.5 s back.
		// It runs until StopAllCoroutines; zero makes each half last one frame.
		while ( true ) {
			for ( float i = 0f; i < 1f; i += ( 1 / flickerSpeed ) * Time.deltaTime ) {
				Render.material.color = Color.Lerp( initialColor, newColor, i );
				yield return 0;
			}
			for ( float i = 0f; i < 1f; i += ( 1 / flickerSpeed ) * Time.deltaTime ) {
				Render.material.color = Color.Lerp( newColor, initialColor, i );
				yield return 0;
			}
		}
	}
}
