/*
 * Lookahead player: it copies the board's piece directions, simulates each own move with
 * ForecastTurn, and selects the move with the best blended score. ForecastTurn and ForecastNext
 * recurse alternately for the two sides under a depth limit and a half-second budget measured from
 * the start of the turn. With 28 or more pieces on the board it picks a random own piece instead,
 * and with a single own piece it selects that piece.
 */
using UnityEngine;

[System.Serializable]
public class AiPlayer3 : AiPlayer {

private	int[]		itsTargetTable;
private	float		itsAggressiveness;
private	float		itsStartTime;

	public AiPlayer3() {}

	protected override void InitializePlayer() {
		itsTargetTable = new int[36];
		// Fixed per instance at setup within 0.1..0.9; it weights the optimistic x score against
		// the pessimistic y score when ranking moves.
		itsAggressiveness = UnityEngine.Random.Range( 0.1f, 0.9f);
		if( Application.isEditor) {
			print( "Aggressiveness is " + itsAggressiveness);
		}
	}
	protected override void AiPlayerTurn( int theTurnDirection) {
		int[]	aPieceTable=null;
		int	
			i, aTurnCount, aPieceCount, aOtherTurnCount, 
			aMax, aForecastDepth, aForecast, 
			aTargetCount, aIndex, aTargetIndex;
		Vector2	aTestScore;
		itsStartTime = Time.realtimeSinceStartup;
		aPieceTable = new int[36];

		aOtherTurnCount = aTurnCount = 0;
		for( i=0; i<36; ++i) {
			// A negative direction marks an empty cell; own piece indices are packed into the
			// front of itsTargetTable, and entries past aTurnCount are left stale.
			aPieceTable[i] = itsGameTable[i].GetDirection();
			if( 0 <= aPieceTable[i]) {
				if( aPieceTable[i] == theTurnDirection) {
					itsTargetTable[aTurnCount] = i;
					++aTurnCount;
				} else {
					++aOtherTurnCount;
				}
			}
		}
		aPieceCount = aTurnCount + aOtherTurnCount;
		if( 0 < aTurnCount) {
			if( 1 < aTurnCount) {
				// Deep lookahead is used only when fewer than 19 pieces remain, which keeps the
				// branching small.
				if( aPieceCount < 19) {
					aForecastDepth = 10;
				} else {
					aForecastDepth = 1;
				}
				if( aPieceCount < 28) {
					aTargetCount = UnityEngine.Random.Range( 0, aTurnCount);
					aMax = -99;
					aTargetIndex = 0;
					for( i=0; i<aTurnCount; ++i) {
						// Candidates start at a random offset and only a strictly better score
						// replaces the best, so ties break randomly.
						aIndex = (i + aTargetCount)%aTurnCount;
						aTestScore = ForecastTurn( 
							aPieceTable, 
							itsTargetTable[aIndex], 
							theTurnDirection, 
							aForecastDepth
						);
						// Lerp runs from y toward x; with aggressiveness 0.5, a score of (9, 3)
						// gives a forecast of 6.
						aForecast = 
							Mathf.RoundToInt( Mathf.Lerp( 
								aTestScore.y, 
								aTestScore.x, 
								itsAggressiveness));
						if( aMax < aForecast) {
							aMax = aForecast;
							aTargetIndex = aIndex;
						}
					}
					if( !itsGameTable[ itsTargetTable[ 
						aTargetIndex]].SelectPiece()
					) {
						print( 
						"AiPlayer3:Turn failed.(1)");
					}
				} else {
					aTargetCount = UnityEngine.Random.Range( 
						0, aTurnCount);
					if( !itsGameTable[
						itsTargetTable[ aTargetCount]
					].SelectPiece()) {
						print( 
						"AiPlayer3:Turn failed.(2)");
					}
				}
			} else {
				if( !itsGameTable[ itsTargetTable[0]].
					SelectPiece()
				) {
					print( 
					"AiPlayer3:Turn failed.(3)");
				}
			}
		} else {
			print( "AiPlayer3:Turn failed.(4)");
		}
	}
	private Vector2 ForecastTurn(
		int[]	thePieceTable, 
		int	theTargetIndex,
		int	theTurnDirection, 
		int	theForecastDepth
	) {
		Vector2	aScore = Vector2.zero;
		int[]	aPieceTable=null;
		int	
			aColumn, aRow, aStatus, 
			i, aLocation1, aLocation2;

		// The move removes the target, then flips every present piece sharing its column or row
		// between directions 0 and 1, adding 2 per flipped piece; starting from (1, 1), two pieces
		// in the column and one in the row score (7, 7).
		if( thePieceTable[theTargetIndex] == theTurnDirection) {
			aScore = new Vector2( 1, 1);
			aPieceTable = new int[36];
			// Works on a copy, so sibling moves evaluated from the same board see it unchanged.
			for( i=0; i<36; ++i) aPieceTable[i] = thePieceTable[i];
			// Emptied before the loops, so the target cell, which both loops visit, is skipped.
			aPieceTable[theTargetIndex] = -1;
			aColumn = theTargetIndex % 6;
			aRow = theTargetIndex / 6;
			for( i=0; i<6; ++i) {
				aLocation1 = i*6 + aColumn;
				aStatus = aPieceTable[ aLocation1];
				if( 0 <= aStatus) {
					aScore += new Vector2( 2, 2);
					aPieceTable[ aLocation1] = 
						(aStatus == 0) ? 1 : 0;
				}
				aLocation2 = aRow*6 + i;
				aStatus = aPieceTable[ aLocation2];
				if( 0 <= aStatus) {
					aScore += new Vector2( 2, 2);
					aPieceTable[ aLocation2] = 
						(aStatus == 0) ? 1 : 0;
				}
			}
			// Recursion for the other side continues only while depth remains and less than half a
			// second has passed since the turn began.
			if( (1 < theForecastDepth)
			&& ( Time.realtimeSinceStartup - itsStartTime < 0.5f)
			) {
				aScore += ForecastNext( 
					aPieceTable, 
					(theTurnDirection == 1) ? 0 : 1, 
					theForecastDepth-1
				);
			}
		} else {
			aScore = new Vector2( -99, -99);
		}
		return aScore;
	}
	private Vector2 ForecastNext( 
	int[]	thePieceTable, 
	int	theTurnDirection, 
	int	theForecastDepth
	) {
		Vector2	aMyScore;
		Vector2	aNextScore;
		int	i;

		// x keeps the highest x and y the lowest y among this side's moves; if the side has no
		// pieces, (-99, 99) is returned unchanged.
		aMyScore = new Vector2( -99, 99);
		for( i=0; i<36; ++i) {
			if( thePieceTable[i] == theTurnDirection) {
				aNextScore = ForecastTurn(
					thePieceTable,
					i,
					theTurnDirection,
					theForecastDepth
				);
				if( aMyScore.x < aNextScore.x) {
					aMyScore.x = aNextScore.x;
				}
				if( aNextScore.y < aMyScore.y) {
					aMyScore.y = aNextScore.y;
				}
			}
		}
		return aMyScore;
	}
}
