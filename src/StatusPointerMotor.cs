/*
 * Turns a pointer about Z toward a target angle set from a 0..1 power rate. When the pointer
 * settles at either extreme, it plays a sound and shows a winner picture for 3 s in its GUI.
 * SetVisible toggles the renderer and the GUI phase together.
 */
using UnityEngine;

[System.Serializable]
public class StatusPointerMotor : MonoBehaviour {
	
	public	Texture2D	itsFramePicture;
	public	Texture2D	itsWinner0Picture;
	public	Texture2D	itsWinner1Picture;
	
	private Transform	itsTransform;
	private Renderer	itsRenderer;
	
	private float	itsPowerRate;
	private float	itsAngle;
	private int		itsWinner;
	private float	itsWinnerLimit;
	private int		itsPhase;
	
	private Matrix4x4	itsGuiMatrix;

	// Methods---------------------------------------
	public void Awake() {
		itsTransform	= transform;
		itsRenderer		= GetComponent<Renderer>();
		
		itsPowerRate	= 0.5f;
		itsAngle		= 90;
		itsWinner		= -1;
		itsWinnerLimit	= 0;
		
		itsPhase		= 0;
	}
	
	public void Start() {
		itsTransform.eulerAngles = (Vector3.forward*itsAngle);
		
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}
	
	public void Update() {
		float RotateAngle;
		float RotateSpeed;
		
		// Adding 450, wrapping at 360 and subtracting 90 maps Z into -90..270 so it compares
		// directly with targets of 0..180. For example, 350 gives 80 - 90 = -10.
		RotateAngle = Mathf.Repeat(itsTransform.eulerAngles.z+450, 360)-90;
		
		RotateSpeed = itsAngle-RotateAngle;
		
		// Within 0.5 degrees the pointer holds still. Beyond 5 degrees it turns at 90 degrees per
		// second; in between it snaps to the target.
		if(0.5f<Mathf.Abs(RotateSpeed)) {
			if(5<Mathf.Abs(RotateSpeed)) {
				float Angle;
				
				Angle = itsTransform.eulerAngles.z+Mathf.Sign(RotateSpeed)*90*Time.deltaTime;
				
				Vector3 vAngle;
				
				vAngle = itsTransform.eulerAngles;
				vAngle.z = Angle;
				
				itsTransform.eulerAngles = vAngle;
			} else {
				Vector3 pAngle;
				
				pAngle = itsTransform.eulerAngles;
				pAngle.z = itsAngle;
				
				itsTransform.eulerAngles = pAngle;
				
				// The snap fires once per arrival, since the next frame finds the gap under 0.5.
				// 180 marks winner 1 and 0 marks winner 0.
				if((itsAngle==0) || (itsAngle==180)) {
					itsWinner =	(90 <= itsAngle) ? 1 : 0;
					itsWinnerLimit = Time.time+3;
					GetComponent<AudioSource>().Play();
				}
			}
		}
	}
	
	public void OnGUI() {
		if(itsPhase == 1) {
			GUI.matrix = itsGuiMatrix;
			
			GUI.DrawTexture(new Rect(670,252,96,96), itsFramePicture);
			
			if(Time.time < itsWinnerLimit)
				switch(itsWinner) {
					case 0:
						GUI.DrawTexture(new Rect(670,364,96,48), itsWinner0Picture);
						break;
					
					case 1:
						GUI.DrawTexture(new Rect(670,188,96,48), itsWinner1Picture);
						break;
				}
		}
	}
	
	public void SetPowerRate(float theValue) {
		itsPowerRate = theValue;
		
		if(0.99f<itsPowerRate)
			itsAngle = 0;
		else if(itsPowerRate<0.01f)
			itsAngle = 180;
		else {
			// A rate r gives 135-90r, so 0.5 gives 90. Above 0.99 the target is 0, below 0.01 it
			// is 180, and only mid values clear the winner.
			itsAngle = (90+45)-(90*itsPowerRate);
			itsWinner = -1;
		}
	}
	
	public void SetVisible(bool theValue) {
		itsRenderer.enabled = theValue;
		
		itsPhase = (!theValue) ? 0 : 1;
	}
	
	public void DeleteObject() {
		Destroy(gameObject);
	}
	
	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
}
