/*
 * Groups the ParticleSystem on this object and every child ParticleSystem into the sub list, so
 * they can be driven as one effect. LoadSubParticleSystem builds that list and records which entry
 * is this object's own system (main). Play, Stop, Pause and Clear fan out over the first subCount
 * entries. A delayed play runs in a coroutine, and for a non-looping main it schedules Stop after
 * main's duration. FixedUpdate can copy the main camera's rotation so the effect faces the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( ParticleSystem ) )]
public class GParticleExtend : MonoBehaviour {

	[System.Serializable]
	public class ParticleInfo {
		public string name;
		public ParticleSystem ps;
		public ParticleInfo( ParticleSystem _ps ) { Setup( _ps ); }
		public string layerName {
			get { return ps.GetComponent<Renderer>().sortingLayerName; }
			set { ps.GetComponent<Renderer>().sortingLayerName = value; }
		}
		public int renderOrder {
			get { return ps.gameObject.GetComponent<Renderer>().sortingOrder; }
			set { ps.gameObject.GetComponent<Renderer>().sortingOrder = value; }
		}
		public void Setup( ParticleSystem _ps ) {
			name = _ps.name;
			ps = _ps;
		}
	}

	public int mainIdx;
	/// <summary>
	/// subCount bounds every fan-out loop and is only set by LoadSubParticleSystem, so sub and
	/// subCount must be rebuilt together.
	/// </summary>
	public int subCount;
	public List<ParticleInfo> sub = new List<ParticleInfo>();
	public ParticleInfo main { get { return sub[mainIdx]; } }
	public float editPlaybackSpeedValue = 100.0f;
	public bool useActiveOffAfterStop;
	public bool useDestroyAfterStop;
	public bool useCameraLook = true;

	public bool isEnemy;
	Camera mainCamera;

	public float timeScale {
		get {
			return main.ps.playbackSpeed;
		}
		set {
			// Negative speeds clamp to 0. Each system gets 100/editPlaybackSpeedValue*s; for
			// example, editPlaybackSpeedValue 50 and s 1 give playbackSpeed 2. The getter returns
			// main's raw playbackSpeed without undoing that scale.
			float s = value < 0 ? 0 : value;
			for( int i = 0; i < subCount; i++ ) {
				sub[i].ps.playbackSpeed = 100.0f / editPlaybackSpeedValue * s;
			}
		}
	}

	void Awake() {
		mainCamera = Camera.main;
	}

	void Start() {
		if( main.ps.playOnAwake ) {
			Play();
		}
	}

	void OnDrawGizmosSelected() {

	}

	public void LoadSubParticleSystem() {
		sub.Clear();
		// The object is activated first because GetComponentsInChildren without includeInactive
		// skips inactive children. It is left inactive afterwards whatever its previous state.
		gameObject.SetActive( true );
		var childs = GetComponentsInChildren<ParticleSystem>();
		for( int i = 0; i < childs.Length; i++ ) {
			sub.Add( new ParticleInfo( childs[i] ) );
			if( childs[i].gameObject == gameObject ) mainIdx = i;
		}
		subCount = sub.Count;
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Copies main's sorting layer and order onto every entry, main included.
	/// </summary>
	public void AllCopyFromMain() {
		foreach( var s in sub ) {
			s.layerName = main.layerName;
			s.renderOrder = main.renderOrder;
		}
	}

	public void Clear() {
		for( int i = 0; i < subCount; i++ ) {
			sub[i].ps.Clear();
		}
	}

	public void Stop() {
		// Stopping cancels any pending delayed Play and AutoStop coroutines before emission is
		// turned off and particles are cleared.
		StopAllCoroutines();
		for( int i = 0; i < subCount; i++ ) {
			sub[i].ps.enableEmission = false;
			sub[i].ps.Clear();
			sub[i].ps.Stop();
		}
		if( useActiveOffAfterStop ) {
			gameObject.SetActive( false );
		}
		if( useDestroyAfterStop ) {
			DestroyImmediate( gameObject );
		}
	}

	public void Play( ) {
		gameObject.SetActive( true );
		Play( 0f );
	}

	public void Play( float delaytime ) {
		StartCoroutine( PlayIE( delaytime ) );
	}

	IEnumerator PlayIE( float delaytime ) {
		yield return new WaitForSeconds( delaytime );
		if( main.ps.isPlaying ) StopAllCoroutines();
		for( int i = 0; i < subCount; i++ ) {
			sub[i].ps.enableEmission = true;
			sub[i].ps.Play();
		}
		// A non-looping main ends the whole group after main's duration by way of AutoStop.
		if( !main.ps.loop ) {
			AutoStop( main.ps.duration );
		}
	}

	void FixedUpdate() {
		if( mainCamera && useCameraLook ) {
			// This acts as a billboard: the effect copies the camera's local rotation each physics
			// step.
			transform.localEulerAngles = mainCamera.transform.localEulerAngles;
		}
	}

	public void AutoStop( float time ) {
		StartCoroutine( AutoStopIE( time ) );
	}

	IEnumerator AutoStopIE( float time ) {
		yield return new WaitForSeconds( time );
		Stop();
	}

	public void Pause() {
		for( int i = 0; i < subCount; i++ ) {
			sub[i].ps.Pause();
		}
	}
}
