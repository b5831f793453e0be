/*
 * Adapts a reference design resolution to the real screen. It polls the screen size every 0.1 s,
 * and on a change it recomputes the aspect scale and the pillarbox or letterbox placement. It then
 * pushes the new aspect to every ScreenManagerCamera and a fresh GUI matrix to every
 * ScreenManagerGui. Results live in static fields, so GetGuiMatrix and GetAspectScale serve
 * callers anywhere.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScreenManager : MonoBehaviour {
	
	public	int	itsStandardWidth;
	public	int	itsStandardHeight;
	
	[System.NonSerialized]
	private static float	itsAspectScale	= 1;
	[System.NonSerialized]
	private static float	itsGuiScale		= 0;
	
	[System.NonSerialized]
	private static Vector2	itsGuiOffset	= Vector2.zero;
	[System.NonSerialized]
	private static Vector2	itsGuiView		= Vector2.one;
	
	[System.NonSerialized]
	private static Vector2	itsStandardSize;
	[System.NonSerialized]
	private static Vector2	itsCurrentSize;
	
	private	Camera	itsCamera;
	
	private int		itsCurrentWidth;
	private int		itsCurrentHeight;
	private float	itsCurrentAspect;
	private float	itsStandardAspect;
	
	public void Awake() {
		itsCamera			= GetComponent<Camera>();
		
		itsStandardSize		= new Vector2(itsStandardWidth, itsStandardHeight);
		// Aspect is stored as 90*width/height; the factor cancels in the ratio used for the scale.
		itsStandardAspect	= 90f*itsStandardWidth/itsStandardHeight;
		
		// Starting from the standard size means the first poll in Start sees a mismatch whenever
		// the real screen differs, and runs the full update.
		itsCurrentWidth	= itsStandardWidth;
		itsCurrentHeight	= itsStandardHeight;
		
		SetupAspect();
	}
	
	public IEnumerator Start() {
		while(true) {
			if(((itsCurrentWidth != Screen.width)) || (itsCurrentHeight != Screen.height)) {
				itsCurrentWidth	= Screen.width;
				itsCurrentHeight	= Screen.height;
				
				SetupAspect();
				
				ScreenManagerCamera[] theScreenManagerCameras;
				
				theScreenManagerCameras = FindObjectsOfType<ScreenManagerCamera>();
				
				if(theScreenManagerCameras != null) {
					foreach(ScreenManagerCamera theScreenManagerCamera in theScreenManagerCameras)
						theScreenManagerCamera.ChangeAspect(itsAspectScale);
				}
				
				
				
				ScreenManagerGui[] theScreenManagerGuis;
				
				theScreenManagerGuis = FindObjectsOfType<ScreenManagerGui>();
				
				if(theScreenManagerGuis != null) {
					foreach(ScreenManagerGui theScreenManagerGui in theScreenManagerGuis)
						theScreenManagerGui.ChangeMatrix(GetGuiMatrix(Vector2.zero, 1, 0));
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	private void SetupAspect() {
		itsCurrentAspect	= 90f*itsCurrentWidth/itsCurrentHeight;
		itsAspectScale		= itsCurrentAspect/itsStandardAspect;
		
		itsCurrentSize	= new Vector2(itsCurrentWidth,itsCurrentHeight);
		
		// Only an exact aspect match disables this camera; any other aspect enables it.
		if(itsAspectScale == 1) {
			if(itsCamera)
				itsCamera.enabled = false;
			
			itsGuiScale		= (1.0f*itsCurrentWidth)/itsStandardWidth;// gui Scale
			itsGuiOffset	= Vector2.zero;
			itsGuiView		= Vector2.one;// Display Rate
		} else {
			if(itsCamera)
				itsCamera.enabled = true;
			
			// For a wider screen, scale by height and centre horizontally. For example, 800x600 on
			// 1920x1080 gives scale 1.8, content width 1440, Percent 0.75 and an offset of 0.125
			// on each side.
			if(1 < itsAspectScale) {
				itsGuiScale		= (1.0f*itsCurrentHeight)/itsStandardHeight;// gui Scale
				float Percent	= ((itsStandardWidth*itsGuiScale))/itsCurrentWidth;
				itsGuiOffset	= new Vector2((1-Percent)/2, 0);
				itsGuiView		= new Vector2(Percent, 1);// Display Rate
			} else {
				// For a narrower screen, scale by width and centre vertically.
				itsGuiScale		= (1.0f*itsCurrentWidth)/itsStandardWidth;// gui Scale
				float Percent	= ((itsStandardHeight*itsGuiScale))/itsCurrentHeight;
				itsGuiOffset	= new Vector2(0, (1-Percent)/2);
				itsGuiView		= new Vector2(1, Percent);// Display Rate
			}
		}
	}
	
	public static float GetAspectScale() {
		return itsAspectScale;
	}
	
	public static Matrix4x4 GetGuiMatrix(Vector2 thePosition, float theSize, float theAngle) {
		Vector3		mPos;
		Quaternion	mAngle;
		Vector3		mScale;
		
		// The scale starts at 0, so before any SetupAspect runs, the matrix stretches the standard
		// size over the whole screen without keeping aspect.
		if(0 < itsGuiScale) {
			// The position is the bar offset plus the normalized position scaled into the visible
			// area, turned into pixels by the current screen size.
			mPos = Vector3.Scale(itsCurrentSize, (itsGuiOffset+Vector2.Scale(thePosition, itsGuiView)));
			mAngle = Quaternion.Euler(0,0,theAngle);
			mScale = new Vector3(itsGuiScale, itsGuiScale, 1)*theSize;
		} else {
			mPos = Vector3.zero;
			mAngle = Quaternion.Euler(0,0,theAngle);
			mScale =  new Vector3((1.0f*Screen.width)/itsStandardSize.x, (1.0f*Screen.height)/itsStandardSize.y, 1)*theSize;
		}
		
		return Matrix4x4.TRS(mPos, mAngle, mScale);
	}
}
