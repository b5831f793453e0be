/*
 * Drives one board piece through a cycle of phases: 0 hidden, 1 resting at angle 0, 4 resting at
 * 180, and the flips 2→3 and 5→6, which rotate it about X. A click counts only on the user's turn.
 * The owner decides whether the move is allowed; if so, the piece hides and sends a flip wave out
 * to its four neighbours, each step one delay further. Status and direction are read from static
 * tables indexed by phase.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GamePieceMotor : MonoBehaviour {
	
	// Variables-------------------------------------
	
	private Transform	itsTransform;
	private AudioSource	itsAudio;
	
	private GameMasterController	itsOwner;
	private GamePieceMotor[]		itsNeighbor;
	private float					itsAngle;
	private int						itsPhase;
	
	// Constants-------------------------------------
	
	[System.NonSerialized]
	private static int[]	itsStatusTable;
	[System.NonSerialized]
	private static int[]	itsDirectionTable;
	[System.NonSerialized]
	private static Vector3	itsRotateSpeed2;
	[System.NonSerialized]
	private static Vector3	itsRotateSpeed4;
	
	// Methods---------------------------------------
	
	public void Awake() {
		// The first piece to wake fills the shared tables. Status gives 0 hidden, 1 resting and 2
		// flipping. Direction gives -1 hidden, 0 for the angle-0 side and 1 for the 180 side,
		// switching when the rotation phase (3 or 6) begins.
		if(itsStatusTable == null) {
			itsStatusTable		= new int[7];
			itsStatusTable[0]	= 0;
			itsStatusTable[1]	= 1;
			itsStatusTable[2]	= 2;
			itsStatusTable[3]	= 2;
			itsStatusTable[4]	= 1;
			itsStatusTable[5]	= 2;
			itsStatusTable[6]	= 2;
			
			itsDirectionTable		= new int[7];
			itsDirectionTable[0]	= -1;
			itsDirectionTable[1]	= 0;
			itsDirectionTable[2]	= 0;
			itsDirectionTable[3]	= 1;
			itsDirectionTable[4]	= 1;
			itsDirectionTable[5]	= 1;
			itsDirectionTable[6]	= 0;

			itsRotateSpeed2	= Vector3.right*-360;
			itsRotateSpeed4	= Vector3.right*360;
		}

		itsTransform = transform;
		
		Vector3 vPosition;
		
		vPosition = itsTransform.position;
		// The piece starts at z 100 until ShowPiece puts it at z 0; HidePiece uses -100.
		vPosition.z = 100;
		itsTransform.position = vPosition;
		
		itsAudio		= GetComponent<AudioSource>();
		
		itsNeighbor = new GamePieceMotor[4];
		
		itsAngle	= 0;
		itsPhase	= 0;
	}
	
	public void Update() {// Called Every Frame
		float Angle;
		
		// Motion
		switch(itsPhase) {
			case 3:
				itsTransform.Rotate(itsRotateSpeed2*Time.deltaTime);
				
				// The angle from world forward grows while turning toward 180. Once it drops below
				// last frame's value, the piece has passed 180, so it snaps to exactly 180 and
				// rests in phase 4.
				Angle = Vector3.Angle(itsTransform.forward, Vector3.forward);
				
				if(Angle < itsAngle) {
					itsTransform.eulerAngles	= new Vector3(180,0,0);
					itsAngle					= 180;
					itsPhase					= 4;
				} else
					itsAngle	= Angle;
			break;
			
			case 6:
				itsTransform.Rotate(itsRotateSpeed4*Time.deltaTime);
				
				Angle = Vector3.Angle(itsTransform.forward, Vector3.forward);
				
				// This mirrors phase 3: the angle shrinks toward 0, and when it grows again the
				// piece has passed 0, so it snaps back and rests in phase 1.
				if(itsAngle < Angle) {
					itsTransform.eulerAngles	= new Vector3(0,0,0);
					itsAngle					= 0;
					itsPhase					= 1;
				} else
					itsAngle	= Angle;
			break;
		}
	}
	
	public void OnMouseDown() {
		if(itsOwner && itsOwner.IsUserTurn())
			SelectPiece();
	}
	
	public bool SelectPiece() {
		bool Result = false;
		
		// The owner judges the move from this piece's direction; a hidden piece passes -1.
		Result = itsOwner.TurnTest(itsDirectionTable[itsPhase]);
		
		if(Result) {
			HidePiece();
			// Each direction is started at delay 0. RelayFlip adds one, so the first neighbour
			// waits 0.1 s, the next 0.2 s, and so on along the line.
			RelayFlip(0,0);
			RelayFlip(1,0);
			RelayFlip(2,0);
			RelayFlip(3,0);
			GetComponent<ParticleSystem>().Play();
			itsAudio.Play();
		}
		
		return Result;
	}
	
	public void Setup(GameMasterController theOwner, GamePieceMotor theDown, GamePieceMotor theRight, GamePieceMotor theUp, GamePieceMotor theLeft) {
		itsOwner			= theOwner;
		
		// Slots are stored as down, left, right, up, so relay direction 0 goes down, 1 left, 2
		// right and 3 up.
		itsNeighbor[0]		= theDown;
		itsNeighbor[1]		= theLeft;
		itsNeighbor[2]		= theRight;
		itsNeighbor[3]		= theUp;
	}
	
	public void ShowPiece(bool theDirection) {
		// Position
		Vector3 vPosition;
		
		vPosition = itsTransform.position;
		vPosition.z = 0;
		itsTransform.position = vPosition;

		// AngleBy Status
		if(theDirection) {
			itsTransform.eulerAngles	= new Vector3(0,0,0);
			itsAngle					= 0;
			itsPhase					= 1;
		} else {
			itsTransform.eulerAngles	= new Vector3(180,0,0);
			itsAngle					= 180;
			itsPhase					= 4;
		}
	}
	
	public void HidePiece() {
		// Position
		Vector3 vPosition;
		
		vPosition = itsTransform.position;
		vPosition.z = -100;
		itsTransform.position = vPosition;

		// Rotate
		itsTransform.eulerAngles	= new Vector3(0,0,0);
		itsAngle					= 0;
		itsPhase					= 0;
	}
	
	public void FlipPiece(int theDirection, int theDelay) {
		// Only resting pieces start a flip. A hidden or already flipping piece is left as is but
		// still relays, so the wave passes through it.
		switch(itsPhase) {
			case 1:
				itsPhase = 2;
				StartCoroutine(FlipSequence(theDelay));
			break;
			
			case 4:
				itsPhase = 5;
				StartCoroutine(FlipSequence(theDelay));
			break;
		}
		
		RelayFlip(theDirection, theDelay);
	}
	
	// Coroutine-------------------------------------
	
	private IEnumerator FlipSequence(int theDelay) {
		// A delay of n waits n*0.1 s. Phases 2 and 5 hold the piece still until then.
		yield return new WaitForSeconds(theDelay*0.1f);
		
		switch(itsPhase) {
			case 2:
				itsPhase = 3;
			break;
			
			case 5:
				itsPhase = 6;
			break;
		}
	}
	
	private void RelayFlip(int theDirection, int theDelay) {
		// The wave stops at a null neighbour slot.
		if(itsNeighbor[theDirection])
			itsNeighbor[theDirection].FlipPiece(theDirection, (theDelay+1));
	}
	
	public int GetStatus() {
		return itsStatusTable[itsPhase];
	}
	
	public int GetDirection() {
		return itsDirectionTable[itsPhase];
	}
}
