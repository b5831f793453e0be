/*
 * Heuristic player that tallies, for each row and column, the player's live pieces minus the other
 * side's, then selects the live own piece whose column tally plus row tally is highest. Candidates
 * are scanned from a random start and only a strictly higher score wins, so ties go to a random
 * piece.
 */
using UnityEngine;

[System.Serializable]
public class AiPlayer2 : AiPlayer {

private	int[]	itsTestTableX;
private	int[]	itsTestTableY;

	public AiPlayer2() {}

	protected override void InitializePlayer() {
		itsTestTableX = new int[6];
		itsTestTableY = new int[6];
	}
	protected override void AiPlayerTurn( int theTurnDirection) {
		GamePieceMotor	aPiece=null;
		int	
			aForecast, 
			aMaxForecast, aTargetIndex, aStartIndex, 
			aMod6, aMod36, aCount, aIndex;
		// Tallies are cleared each turn because they are rebuilt from the current board.
		for( aCount=0; aCount<6; ++aCount) {
			itsTestTableX[aCount] = 0;
			itsTestTableY[aCount] = 0;
		}
		for( aMod6=0; aMod6<6; ++aMod6) {
			for( aMod36=0; aMod36<6; ++aMod36) {
				aCount = aMod6*6 + aMod36;
				aPiece = itsGameTable[aCount];
				// Only pieces with a positive status count; for example, two own pieces and one
				// other piece in column 3 give itsTestTableX[3] = 1.
				if( 0 < aPiece.GetStatus()) {
					if( aPiece.GetDirection() == theTurnDirection) {
						itsTestTableX[aMod36] = 
							itsTestTableX[aMod36] + 1;
						itsTestTableY[aMod6]  = 
							itsTestTableY[aMod6] + 1;
					} else {
						itsTestTableX[aMod36] = 
							itsTestTableX[aMod36] - 1;
						itsTestTableY[aMod6] = 
							itsTestTableY[aMod6] - 1;
					}
				}
			}
		}
		aMaxForecast = -99;
		aTargetIndex = -1;
		aStartIndex  = UnityEngine.Random.Range( 0, 36);
		for( aCount=0; aCount<36; ++aCount) {
			aIndex = ( aCount + aStartIndex)%36;
			// The variable roles swap here: aMod6 is now the column and aMod36 the row, so X is
			// still read by column and Y by row, as in the tally loop.
			aMod6  = aIndex%6;
			aMod36 = aIndex/6;
			aPiece = itsGameTable[aIndex];
			if( 0 < aPiece.GetStatus()
				&& aPiece.GetDirection() == theTurnDirection) {
				aForecast = itsTestTableX[aMod6]
					+ itsTestTableY[aMod36];
				if( aMaxForecast < aForecast) {
					aMaxForecast = aForecast;
					aTargetIndex = aIndex;
				}
			}
		}
		// aTargetIndex stays -1 when no live own piece exists.
		if( 0 <= aTargetIndex) {
			if( !itsGameTable[aTargetIndex].SelectPiece()) {
					print( "AiPlayer2:Turn failed.(1)");
			}
		} else {
			print( "AiPlayer2:Turn failed.(2)");
		}
	}
}
