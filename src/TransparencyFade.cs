using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TransparencyFade : MonoBehaviour {

	#region Private Variables

	//An array of all the renderers
	Renderer[] renderers;

	#endregion

	#region Monobehaviour Functions

	void Start() {
		//Get all the renderers
		renderers = gameObject.GetComponentsInChildren<Renderer>();
	}

	#endregion

	#region Public Functions

	//Fades all the renderers in over a given time
	public void FadeIn( float time ) {
		// Stops a running fade so a fade in and a fade out never overlap.
		StopAllCoroutines();
		StartCoroutine( FadeInCoroutine( time ) );
	}

	//Fades all the renderers out over a given time
	public void FadeOut( float time ) {
		StopAllCoroutines();
		StartCoroutine( FadeOutCoroutine( time ) );
	}

	#endregion

	#region Private Functions

	IEnumerator FadeInCoroutine( float time ) {

		float i = 0;
		// Each frame updates one renderer and advances i by that frame's share of time, so the
		// whole fade still takes about time seconds.
		while( i < 1 && renderers.Length > 0 ) {
			foreach( Renderer r in renderers ) {
				float alpha = Mathf.Lerp( 0, 1, i );
				r.material.color = new Color( r.material.color.r, r.material.color.g, r.material.color.b, alpha );
				i += Time.deltaTime / time;
				yield return 0;
			}
		}
		//Set the alpha to full
		foreach( Renderer r in renderers ) {
			// i can pass 1 mid-pass, so this last pass forces the exact alpha on every renderer.
			r.material.color = new Color( r.material.color.r, r.material.color.g, r.material.color.b, 1 );
		}
	}

	IEnumerator FadeOutCoroutine( float time ) {

		float i = 0;
		while( i < 1 && renderers.Length > 0 ) {
			foreach( Renderer r in renderers ) {
				float alpha = Mathf.Lerp( 0, 1, 1 - i );
				r.material.color = new Color( r.material.color.r, r.material.color.g, r.material.color.b, alpha );
				i += Time.deltaTime / time;
				yield return 0;
			}
		}
		//Set the alpha to zero
		foreach( Renderer r in renderers ) {
			r.material.color = new Color( r.material.color.r, r.material.color.g, r.material.color.b,  0 );
		}
	}

	#endregion
}
