/*
 * Base computer player: SetupTable stores the shared piece table and then runs InitializePlayer,
 * so subclass setup can use it; each SelectPiece call goes through the overridable AiPlayerTurn.
 */
using UnityEngine;

[System.Serializable]
public class AiPlayer : MonoBehaviour {

protected GamePieceMotor[]	itsGameTable;

	//-- < Function > -------------------------------
	public AiPlayer(){
	}
	public virtual void SetupTable( GamePieceMotor[]  theGameTable) {
		itsGameTable = theGameTable;
		InitializePlayer();
	}
	protected virtual void InitializePlayer() {
	}
	public virtual void ResetGame() {
	}
	public virtual void SelectPiece( int theTurnDirection) {
		AiPlayerTurn( theTurnDirection);
	}
	protected virtual void AiPlayerTurn( int theTurnDirection) {
		// Ignores the turn direction and stops at the first piece whose SelectPiece reports
		// success.
		foreach( GamePieceMotor aPiece in itsGameTable) {
			if( aPiece.SelectPiece()) {
				break;
			}
		}
	}
}
