/*
 * Turns a knob by horizontal mouse drag to set a volume position from 0 to 1000. OnMouseDown
 * records the start point and sets phase 1. While phase is 1, Update tracks the mouse and OnGUI
 * shows a help picture. OnMouseUp applies the final position, saves prefs, stops the loop audio
 * and resets the phase. The shaft angle is derived from the position, and ChangeGuiMatrix matches
 * the message ScreenManagerGui sends.
 */
using UnityEngine;

[System.Serializable]
public class VolumeKnobController : MonoBehaviour {

	public Texture2D itsHelpPictuure;

	private Transform itsShaftTransform;
	private Collider itsCollider;
	private Renderer itsRendererIn;
	private Renderer itsRendererOut;
	private AudioVolumeManager itsAudioVolumeManager;
	private LoopAudio itsLoopAudio;
	private int itsVolumePosition;
	private int itsBasePosition;
	private int itsMouseDownPointX;
	private int itsAdjustScale;
	private int itsPhase;
	private Matrix4x4 itsGuiMatrix;

	public void Awake() {
		itsCollider = GetComponent<Collider>();
		itsAudioVolumeManager = GetComponent<AudioVolumeManager>();
		itsLoopAudio = GetComponent<LoopAudio>();
		itsPhase = 0;
	}

	public void Start () {
		Transform thisTransform = null;
		thisTransform = transform;
		itsShaftTransform = thisTransform.Find("KnobShaft").transform;
		itsRendererIn = thisTransform.Find("Inner").GetComponent< Renderer >();
		itsRendererOut = itsShaftTransform.Find("Outer").GetComponent< Renderer >();
		itsVolumePosition = itsAudioVolumeManager.RefVolumePosition();
		// Position 0 maps to 150 degrees, 500 to 0, and 1000 to -150.
		float theZAngle = 150 - itsVolumePosition * 0.3f;
		Vector3 eulerAngles = itsShaftTransform.eulerAngles;
		eulerAngles.z = theZAngle;
		itsShaftTransform.eulerAngles = eulerAngles;
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}

	public void Update () {
		if (itsPhase == 1) TrackMouse();
	}

	public void OnMouseDown() {
		itsBasePosition = itsVolumePosition;
		itsMouseDownPointX = (int) Input.mousePosition.x;
	    bool shiftPressed = Input.GetKey("right shift") || Input.GetKey("left shift");
		// Holding shift gives fine control of one unit per pixel instead of seven.
		itsAdjustScale = shiftPressed ? 1 : 7;
		itsLoopAudio.PlayAudio(0.1f);
		// Phase 1 marks an active drag, which Update and OnGUI check.
		itsPhase = 1;
	}

	public void OnMouseUp() {
		// Ignores a release that had no matching press on the knob.
		if (itsPhase == 1) {
			TrackMouse();
			// Prefs are saved once per drag, on release, not on every move.
			itsAudioVolumeManager.SavePrefs();
			itsLoopAudio.StopAudio(0.2f);
			itsPhase = 0;
		}
	}

	// We use OnGui so that the help picture shows on top of everything
	public void OnGUI() {
		if (itsPhase == 1) {
			useGUILayout = false;
			GUI.matrix = itsGuiMatrix;
			// Coordinates are in the space of the GUI matrix set just above.
			GUI.Label(new Rect(34, 340, 96, 192), itsHelpPictuure);
		}
	}

	void TrackMouse () {
		int dx = 0;
		int thePosition = 0;
		dx = (int) (Input.mousePosition.x - itsMouseDownPointX);
		// For example, a base of 500 with a 20 pixel drag at scale 7 gives 640, clamped to 0 to
		// 1000.
		thePosition = Mathf.Clamp(itsBasePosition + dx * itsAdjustScale, 0, 1000);
		// Skips volume and rotation updates when the position is unchanged.
		if (thePosition != itsVolumePosition) {
			itsVolumePosition = thePosition;
			itsAudioVolumeManager.SetVolumePosition(itsVolumePosition);
			float theZAngle = 150 - itsVolumePosition * 0.3f;
			Vector3 eulerAngles = itsShaftTransform.eulerAngles;
			eulerAngles.z = theZAngle;
			itsShaftTransform.eulerAngles = eulerAngles;
		}
	}

    public void SetVisible(bool theValue) {
        // Disabling the collider also stops the knob receiving mouse events while hidden.
        itsCollider.enabled = theValue;
        itsRendererIn.enabled = theValue;
        itsRendererOut.enabled = theValue;
    }

    public void DeleteObject() {
        Destroy(gameObject);
    }

    public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
        itsGuiMatrix = theGuiMatrix;
    }
}
