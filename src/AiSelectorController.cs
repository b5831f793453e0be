/*
 * Clickable selector that cycles one turn's player setting through the values 0 to 3, shown as the
 * object's yaw in 90-degree steps. Setup loads the stored value from PlayerPrefs and reports it to
 * the shared host. Clicks are ignored before Setup runs and while an animation plays. If the host
 * reports the game ready, a click turns the object a quarter turn over half a second and advances
 * the value; otherwise it plays a short shake. DeleteObject saves the value before destroying the
 * object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AiSelectorController : MonoBehaviour {

private	Transform	itsTransform;
private	Renderer	itsRenderer;
private	int		itsTurn;
private	int		itsValue;
private	string		itsPrefsKey;
private	bool		isBusy;

/// <summary>
/// Static, so every selector shares the host from the first Setup call; later hosts are ignored
/// while that host exists.
/// </summary>
[System.NonSerialized]	static GameMasterController itsHost;

	//-- < Function > -------------------------------
	public void Awake() {
		itsTransform = transform;
		itsRenderer = GetComponent<Renderer>();
		itsTurn = 0;
		itsValue = 0;
		// Stays busy until Setup runs, so earlier clicks do nothing.
		isBusy = true;
	}
	public void OnMouseDown() {
		if( !isBusy) {
			isBusy = true;
			if( itsHost.InquireGameReady()) {
			StartCoroutine( SwitchSequence());
			} else {
			StartCoroutine( RejectSequence());
			}
		}
	}
	IEnumerator SwitchSequence() {
		float	theLapsTime = 0.0f;

		yield return null;
		//-- < rotate to value> -------------
		theLapsTime = Time.deltaTime;
		while( theLapsTime < 0.25f) {
			itsTransform.localEulerAngles = new Vector3(
				itsTransform.localEulerAngles.x, 
				itsValue*90 + theLapsTime*180, 
				itsTransform.localEulerAngles.z
			);
			yield return null;
			theLapsTime += Time.deltaTime;
		}
		//-- < update value > ---------------
		itsValue = (itsValue + 1)%4;
		// The value wraps from 3 to 0 and is reported to the host at the midpoint; the second
		// phase subtracts 90 so the angle continues smoothly, e.g. going from value 1 to 2 at 0.25
		// s gives 135 degrees on both sides.
		itsHost.SetTurnPlayer( 
			itsTurn, 
			itsValue
		);
		while( theLapsTime < 0.50f) {
			itsTransform.localEulerAngles = new Vector3(
				itsTransform.localEulerAngles.x, 
				itsValue*90 - 90 + theLapsTime*180, 
				itsTransform.localEulerAngles.z
			);
			yield return null;
			theLapsTime += Time.deltaTime;
		}
		// Snaps to the exact multiple of 90 to absorb frame-time overshoot.
		yield return null;
		//-- < reset model rotation > -------
		itsTransform.localEulerAngles = new Vector3( 
			itsTransform.localEulerAngles.x, 
			itsValue*90, 
			itsTransform.localEulerAngles.z
		);
		yield return null;
		isBusy = false;
	}
	IEnumerator RejectSequence() {
		float	theLapsTime = 0.0f;

		yield return null;
		//-- < rotate to value> -------------
		theLapsTime = Time.deltaTime;
		// The reject shake swings forward by up to about 18 degrees within 0.1 s and returns by
		// 0.2 s, leaving the value unchanged.
		while( theLapsTime < 0.1f) {
			itsTransform.localEulerAngles = new Vector3(
				itsTransform.localEulerAngles.x, 
				itsValue*90 + theLapsTime*180, 
				itsTransform.localEulerAngles.z
			);
			yield return null;
			theLapsTime += Time.deltaTime;
		}
		//-- < Come back > ------------
		while( theLapsTime < 0.2f) {
			itsTransform.localEulerAngles = new Vector3(
				itsTransform.localEulerAngles.x, 
				itsValue*90 + (0.2f - theLapsTime)*180, 
				itsTransform.localEulerAngles.z
			);
			yield return null;
			theLapsTime += Time.deltaTime;
		}
		yield return null;
		//-- < reset model rotation > -------
		itsTransform.localEulerAngles = new Vector3( 
			itsTransform.localEulerAngles.x, 
			itsValue*90, 
			itsTransform.localEulerAngles.z
		);
		yield return null;
		isBusy = false;
	}

	public void Setup( 
		int	theTurn, 
		int	theDefaultValue,
		GameMasterController theHost
	) {
		if( !itsHost) itsHost = theHost;
		itsTurn   = theTurn;
		// One key per turn; a stored value is clamped to 0..3, and the default is used when
		// nothing is stored.
		itsPrefsKey = "UsetSetPlayer" + theTurn.ToString( "D1");
		itsValue  = Mathf.Clamp(
			PlayerPrefs.GetInt( 
				itsPrefsKey,
				theDefaultValue
			), 
			0, 
			3
		);
		// Reports the loaded value right away, so the host's turn setting matches before any
		// click.
		itsHost.SetTurnPlayer(
			itsTurn, 
			itsValue
		);
		itsTransform.localEulerAngles = new Vector3( 
			itsTransform.localEulerAngles.x, 
			itsValue*90, 
			itsTransform.localEulerAngles.z
		);
		isBusy = false;
	}
	public void SetVisible( bool theValue) {
		itsRenderer.enabled = theValue;
	}
	public void  DeleteObject() {
		// The only place the value is written back to PlayerPrefs.
		PlayerPrefs.SetInt( 
					itsPrefsKey, 
					itsValue
				);
		Destroy( gameObject);
	}
}
