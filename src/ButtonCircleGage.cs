/*
 * Shows a cooldown on an NGUI button. Enabling the object calls Run, which fills the gage sprite
 * and dims the background. Update then drains the fill each frame until Complete marks the button
 * usable again.
 */
using UnityEngine;

public class ButtonCircleGage : MonoBehaviour {

	public UISprite gage;
	public UISprite background;
	public float chargeTime = 100.0f;
	public AudioClip chargeSound;

	public bool canUse;
	public bool init;

	void Awake() {
	}

	void OnEnable() {
		Run();
	}

	/// <summary>
	/// Once canUse is true, Update stops, so the gage stays hidden until Run is called again.
	/// </summary>
	void Update() {
		if( canUse == true ) return;

		float calc = gage.fillAmount;
		// The fill drops by deltaTime/chargeTime each frame, so a full gage empties in chargeTime
		// seconds. With the default of 100, that is 100 seconds.
		calc -= Time.deltaTime / chargeTime;
		if( calc <= 0 ) {
			Complete();
		} else {
			gage.fillAmount = calc;
		}
	}

	public void Run() {
		canUse = false;
		gage.gameObject.SetActive( true );
		gage.fillAmount = 1f;
		background.alpha = 0.5f;
	}

	public void Complete() {
		canUse = true;
		gage.fillAmount = 0;
		gage.gameObject.SetActive( false );
		background.alpha = 1f;
		if( chargeSound ) {
			AudioSource.PlayClipAtPoint( chargeSound, Vector3.zero );
		}
	}

	void OnDrawGizmosSelected() {
		// This is editor-side wiring. When init is ticked and either sprite is missing, it picks
		// up child sprites named Gage/gage and Background/background and makes the gage a Filled
		// sprite. It then clears init so the search runs once.
		if( init == true ) {
			if( !gage || !background ) {
				print( "init" );
				UISprite[] array = gameObject.GetComponentsInChildren<UISprite>();
				foreach( var obj in array ) {
					if( obj.gameObject.name == "Background" || obj.gameObject.name == "background" ) {
						background = obj;
					}
					if( obj.gameObject.name == "Gage" || obj.gameObject.name == "gage" ) {
						gage = obj;
					}
				}
				gage.type = UIBasicSprite.Type.Filled;
				init = false;
			}
		}
	}
}
