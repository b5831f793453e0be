/*
 * Shows paged help built from text assets, with return and first/previous/next/last buttons drawn
 * by immediate-mode GUI under a scaling matrix. Start runs the whole lifetime: after 0.25 s it
 * shows the page (phase 1) and polls every 0.1 s until the return button sets phase 2. It then
 * keeps the disabled view briefly, hides it (phase 3) and destroys the object. The current page is
 * static, so the next help display opens where the last one left off.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HelpDisplay : MonoBehaviour {
	
	// Variables-------------------------------------
	
	public	TextAsset[]	itsHelpTexts;
	public	GUIStyle	itsHelpStyle;
	public	GUIStyle	itsPageLtStyle;
	public	GUIStyle	itsPageRtStyle;
	public	GUIStyle	itsReturnButtonStyle;
	public	Texture2D	itsReturnButtonDsPicture;
	public	GUIStyle	itsNav1ButtonStyle;
	public	Texture2D	itsNav1ButtonDsPicture;
	public	GUIStyle	itsNav2ButtonStyle;
	public	Texture2D	itsNav2ButtonDsPicture;
	public	GUIStyle	itsNav3ButtonStyle;
	public	Texture2D	itsNav3ButtonDsPicture;
	public	GUIStyle	itsNav4ButtonStyle;
	public	Texture2D	itsNav4ButtonDsPicture;
	
	private	Matrix4x4	itsGuiMatrix;
	
	[System.NonSerialized]
	private static int	itsCurrentPage = 0;
	
	private	string[]	itsHelpStrings;
	private	string		itsPageStringL;
	private	string[]	itsPageStringR;
	private int			itsHelpSize;
	
	private int			itsPhase;
	/*
		0	: Wait enabled
		1	: Display
		2	: Wait Return
		3	: Hide
	*/
	
	// Methods---------------------------------------
	public void Awake() {
		itsHelpSize = itsHelpTexts.Length;
		
		itsHelpStrings = new string[itsHelpSize];
		itsPageStringR = new string[itsHelpSize];
		
		for(int iii=0; iii<itsHelpSize; iii++) {
			itsHelpStrings[iii] = itsHelpTexts[iii].text;
			// Page labels are 1-based: with 3 texts they read "1 / 3", "2 / 3" and "3 / 3".
			itsPageStringR[iii] = ((iii+1)+" / "+itsHelpSize);
		}
		
		itsPageStringL = "Page :";
		
		itsPhase = 0;
	}
	
	public IEnumerator Start() {
		// The matrix is taken once here; ChangeGuiMatrix replaces it afterwards.
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		
		yield return new WaitForSeconds(0.25f);
		
		itsPhase = 1;
		
		// The page stays in phase 1 until the return button in OnGUI sets phase 2.
		while(itsPhase == 1)
			yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(0.1f);
		
		itsPhase = 3;
		
		yield return new WaitForSeconds(0.1f);
		
		Destroy(gameObject);
	}
	
	public void OnGUI() {// Called by Rendering Event
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		
		// Phases 0 and 3 draw nothing.
		switch(itsPhase) {
			case 1 :
				GUI.Label(new Rect(50,35,700,480), itsHelpStrings[itsCurrentPage], itsHelpStyle);
				
				// Both labels use the same rect, so their placement within it comes from the two
				// styles.
				GUI.Label(new Rect(678,518,80,48), itsPageStringL, itsPageLtStyle);
				GUI.Label(new Rect(678,518,80,48), itsPageStringR[itsCurrentPage], itsPageRtStyle);
				
				if(GUI.Button(new Rect(34,518,96,48),string.Empty,itsReturnButtonStyle))
					itsPhase = 2;
				
				// First and previous work only past page 0; otherwise their disabled pictures are
				// drawn in the same spots. Next and last follow the same rule at the final page.
				if(0 < itsCurrentPage) {
					if(GUI.Button(new Rect(268,518,48,48),string.Empty,itsNav1ButtonStyle))
						itsCurrentPage = 0;
					if(GUI.Button(new Rect(340,518,48,48),string.Empty,itsNav2ButtonStyle))
						itsCurrentPage--;
				} else {
					GUI.DrawTexture(new Rect(268,518,48,48),itsNav1ButtonDsPicture);
					GUI.DrawTexture(new Rect(340,518,48,48),itsNav2ButtonDsPicture);
				}
				
				if(itsCurrentPage < itsHelpSize-1 ) {
					if(GUI.Button(new Rect(412,518,48,48),string.Empty,itsNav3ButtonStyle))
						itsCurrentPage = itsCurrentPage+1;
					if(GUI.Button(new Rect(484,518,48,48),string.Empty,itsNav4ButtonStyle))
						itsCurrentPage = itsHelpSize-1;
				} else {
					GUI.DrawTexture(new Rect(412,518,48,48),itsNav3ButtonDsPicture);
					GUI.DrawTexture(new Rect(484,518,48,48),itsNav4ButtonDsPicture);
				}
			break;
			
			// After return is pressed, the page stays visible with every button disabled until
			// Start hides it.
			case 2 :
				GUI.Label(new Rect(50,35,700,480), itsHelpStrings[itsCurrentPage], itsHelpStyle);
				
				GUI.Label(new Rect(678,518,80,48), itsPageStringL, itsPageLtStyle);
				GUI.Label(new Rect(678,518,80,48), itsPageStringR[itsCurrentPage], itsPageRtStyle);
				
				GUI.DrawTexture(new Rect(34,518,96,48),itsReturnButtonDsPicture);
				
				GUI.DrawTexture(new Rect(268,518,48,48),itsNav1ButtonDsPicture);
				GUI.DrawTexture(new Rect(340,518,48,48),itsNav2ButtonDsPicture);
				GUI.DrawTexture(new Rect(412,518,48,48),itsNav3ButtonDsPicture);
				GUI.DrawTexture(new Rect(484,518,48,48),itsNav4ButtonDsPicture);
			break;
		}
	}
	
	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
}
