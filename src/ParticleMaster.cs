using UnityEngine;
using System.Collections.Generic;

public class ParticleMaster : MonoBehaviour {

	#region Private Variables

	//A list of the objects particle systems
	List<ParticleSystem> particles;

	//True if the particles shouldn't be destroyed if the audio source is still playing
	[SerializeField]
	bool waitForAudioSource;

	#endregion

	#region Monobehaviour Functions

	/// <summary>
	/// Only direct children and this object are collected; deeper particle systems are ignored.
	/// </summary>
	void Start() {
		//Get all the particle systems
		particles = new List<ParticleSystem>();
		foreach ( Transform t in transform ) {
			if ( t.GetComponent<ParticleSystem>() != null )
				particles.Add( t.GetComponent<ParticleSystem>() );
		}
		if ( gameObject.GetComponent<ParticleSystem>() != null )
			particles.Add( gameObject.GetComponent<ParticleSystem>() );
	}

	#endregion

	#region Public Functions

	//Sets if the particles should emit
	public void Emit( bool emit ) {
		//Set the particle systems to loop 
		foreach ( ParticleSystem p in particles ) {
			// Turning looping off lets each system finish its cycle, after which Update destroys
			// the object.
			p.loop = emit;
		}
	}

	#endregion

	/// <summary>
	/// With no particle systems found, the object is destroyed on the first Update.
	/// </summary>
	void Update() {

		//Return if the audio source is playing
		if ( waitForAudioSource && GetComponent<AudioSource>() && GetComponent<AudioSource>().isPlaying )
			return;

		//Return if any of the particles are alive
		foreach ( ParticleSystem p in particles ) {
			if ( p.IsAlive() )
				return;
		}
		//Otherwise, destroy the game object
		Destroy( gameObject );
	}
}
