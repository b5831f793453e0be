/*
 * Random-choice player: scans the 36 slots from a random start, wrapping around, and selects the
 * first piece facing the turn direction that accepts selection.
 */
using UnityEngine;

[System.Serializable]
public class AiPlayer1 : AiPlayer {

	public AiPlayer1() {}

	protected override void AiPlayerTurn( int theTurnDirection) {
		GamePieceMotor	aPiece=null;
		int	aTryCount, aStartIndex, i;
		aTryCount = 0;
		aStartIndex = UnityEngine.Random.Range( 0, 36);
		for( i=0; i<36; ++i) {
			aPiece = itsGameTable[( i + aStartIndex)%36];
			if( aPiece.GetDirection() == theTurnDirection) {
				if( aPiece.SelectPiece()) {
					++aTryCount;
					break;
				}
			}
		}
		// aTryCount is 1 only when a selection succeeded; zero means no matching piece accepted
		// it.
		if( aTryCount != 1)
			print( "AiPlayer1:Turn failed." + aTryCount);
	}
}
