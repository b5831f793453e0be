/*
 * Runs a two-player game on a 6x6 board of piece objects, in which either side may be a human or
 * an AI. An integer phase gates input and drives OnGUI: 1 is waiting for a move, 2 is a move
 * settling, 3 is game over, 5 is help, 9 and 10 are quitting, and 0 is a short transition. Pieces
 * call TurnTest to claim a move, which starts BusyTestSequence. That sequence counts pieces per
 * direction, updates the power pointer, and either passes the turn (prompting an AI if one is set)
 * or ends the game.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameMasterController : MonoBehaviour
{
	public GameObject	itsGamePiece;
	public GameObject	itsStatusPointer;
	public GameObject	itsVolumeKnob;
	public GameObject	itsAiSelector;
	public GameObject[]	itsAiPlayer;
	public GameObject	itsGameHelp;
	
	public Texture2D	itsTitlePlanePicture;
	
	public TextAsset	itsVersionText;
	public GUIStyle		itsVersionStyle;
	
	public GUIStyle		itsStartButtonStyle;
	public Texture2D	itsStartButtonDsPicture;
	public GUIStyle		itsQuitButtonStyle;
	public Texture2D	itsQuitButtonDsPicture;
	public GUIStyle		itsHelpButtonStyle;
	public Texture2D	itsHelpButtonDsPicture;
	public GUIStyle		itsAbortButtonStyle;
	public Texture2D	itsAbortButtonDsPicture;
	
	public Texture2D	itsTurnDisp0aPicture;
	public Texture2D	itsTurnDisp0bPicture;
	public Texture2D	itsTurnDisp1aPicture;
	public Texture2D	itsTurnDisp1bPicture;
	
	public GUIStyle		itsQuitMessageStyle;
	
	/// <summary>
	/// Holds the 36 board pieces in row-major order, index j * 6 + i, with row j = 0 at the bottom.
	/// </summary>
	private GamePieceMotor[]		itsGameTable;
	private StatusPointerMotor		itsStatusPointerMotor;
	private VolumeKnobController	itsVolumeKnobController;
	private AiSelectorController[]	itsAiSelectorController;
	private int			itsTurn;
	private int			itsTurnDirection;
	/// <summary>
	/// Holds one entry per turn slot: 0 means a human, and a value above 0 is an index into
	/// itsAiPlayer.
	/// </summary>
	private int[]		itsTurnPlayer;
	private AiPlayer[]	itsTurnAiPlayer;
	/// <summary>
	/// Holds the share of counted pieces facing direction 0, from 0 to 1, as shown by the status
	/// pointer.
	/// </summary>
	private float		itsPowerRate;
	private int			itsGamePhase;
	private HelpDisplay	itsHelpDisplay;
	private string		itsVersionString;
	private Matrix4x4	itsGuiMatrix;
	
	
	public void Awake()
	{
		itsTurnPlayer = new[] { 0, 0 };
		itsTurnAiPlayer = new[] { (AiPlayer) null, (AiPlayer) null };
		itsPowerRate = 0.5f;
		itsGamePhase = 0;
		// itsVersionText must be assigned in the inspector, or Awake throws here.
		itsVersionString = itsVersionText.text;
	}
	
	public IEnumerator Start()
	{
		// The board must exist before StartGame runs, and before SetTurnPlayer is called, because
		// AI players receive itsGameTable.
		MakeGameTable();
		
		itsAiSelectorController = new[] { (AiSelectorController) null, (AiSelectorController) null };
		itsAiSelectorController[0] =
			((GameObject) Object.Instantiate(itsAiSelector,
				new Vector3(1.0f, -3.575f, 0.0f),
				Quaternion.identity)).GetComponent<AiSelectorController>();
		itsAiSelectorController[0].Setup(0, 0, this);
		itsAiSelectorController[1] =
			((GameObject) Object.Instantiate(itsAiSelector,
				new Vector3(-1.0f, 3.575f, 0.0f),
				Quaternion.identity)).GetComponent<AiSelectorController>();
		itsAiSelectorController[1].Setup(1, 3, this);
		
		itsStatusPointerMotor =
			((GameObject) Object.Instantiate(itsStatusPointer,
				new Vector3(4.25f, 0.0f, 0.0f),
				Quaternion.identity)).GetComponent<StatusPointerMotor>();
		itsVolumeKnobController =
			((GameObject) Object.Instantiate(itsVolumeKnob,
				new Vector3(-4.25f, 0.0f, 0.0f),
				Quaternion.identity)).GetComponent<VolumeKnobController>();
		
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		
		yield return new WaitForSeconds(0.1f);
		
		itsStatusPointerMotor.SetVisible(true);
		itsVolumeKnobController.SetVisible(true);
		// StartGame needs itsStatusPointerMotor, which is instantiated above.
		StartGame();
		
		itsGamePhase = 1;
		// When slot 0 is an AI, it is reset and, after 0.5 s, asked to move for direction 1.
		if (itsTurnPlayer[itsTurn] > 0)
		{
			itsTurnAiPlayer[itsTurn].ResetGame();
			yield return new WaitForSeconds(0.5f);
			itsTurnAiPlayer[itsTurn].SelectPiece(itsTurnDirection);
		}
	}

	public void OnGUI()
	{
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		switch (itsGamePhase)
		{
			case 1:
				GUI.DrawTexture(new Rect(34,  34, 96, 192), itsTitlePlanePicture);
				GUI.Label(new Rect(42, 198, 80, 18), itsVersionString, itsVersionStyle);
				// Each button sets the phase to 0 before starting its coroutine, so later frames
				// draw the disabled layout and the click cannot fire twice during the 0.1 s delay.
				if (GUI.Button(new Rect(34, 518, 96, 48), string.Empty, itsQuitButtonStyle))
				{
					itsGamePhase = 0;
					StartCoroutine(QuitGameSequence());
				}
				if (GUI.Button(new Rect(34, 446, 96, 48), string.Empty, itsHelpButtonStyle))
				{
					itsGamePhase = 4;
					StartCoroutine(HelpSequence(1));
				}
				// While a game runs, Start is drawn disabled and only Abort is active.
				GUI.DrawTexture(new Rect(670, 518, 96, 48), itsStartButtonDsPicture);
				if (GUI.Button(new Rect(670, 446, 96, 48), string.Empty, itsAbortButtonStyle))
				{
					itsGamePhase = 0;
					StartCoroutine(AbortGameSequence());
				}
				// The pair of turn indicator pictures swaps to show whose turn it is.
				if (itsTurn == 0)
				{
					GUI.DrawTexture(new Rect(368,  16, 64, 32), itsTurnDisp1aPicture);
					GUI.DrawTexture(new Rect(368, 552, 64, 32), itsTurnDisp0bPicture);
				}
				else
				{
					GUI.DrawTexture(new Rect(368,  16, 64, 32), itsTurnDisp1bPicture);
					GUI.DrawTexture(new Rect(368, 552, 64, 32), itsTurnDisp0aPicture);
				}
				break;
			
			case 3:
				GUI.DrawTexture(new Rect(34,  34, 96, 192), itsTitlePlanePicture);
				GUI.Label(new Rect(42, 198, 80, 18), itsVersionString, itsVersionStyle);
				if (GUI.Button(new Rect(34, 518, 96, 48), string.Empty, itsQuitButtonStyle))
				{
					itsGamePhase = 0;
					StartCoroutine(QuitGameSequence());
				}
				if (GUI.Button(new Rect(34, 446, 96, 48), string.Empty, itsHelpButtonStyle))
				{
					itsGamePhase = 4;
					StartCoroutine(HelpSequence(3));
				}
				// After a game ends, Start is active and restarts through ResetGameSequence, while
				// Abort is drawn disabled.
				if (GUI.Button(new Rect(670, 518, 96, 48), string.Empty, itsStartButtonStyle))
				{
					itsGamePhase = 0;
					StartCoroutine(ResetGameSequence());
				}
				GUI.DrawTexture(new Rect(670, 446, 96, 48), itsAbortButtonDsPicture);
				GUI.DrawTexture(new Rect(368,  16, 64, 32), itsTurnDisp1aPicture);
				GUI.DrawTexture(new Rect(368, 552, 64, 32), itsTurnDisp0aPicture);
				break;
			
			// In phase 5 the help display owns the screen, and in phase 9 objects are being torn
			// down, so nothing is drawn.
			case 5:
			case 9:
				break;
			
			case 10:
				GUI.Label(new Rect(50, 50, 700, 500), "終了しました。ウインドウを閉じてください。", itsQuitMessageStyle);
				break;
			
			// Phases 0, 2 and 4 draw every button as a disabled picture, which blocks input during
			// transitions and while a move settles.
			default:
				GUI.DrawTexture(new Rect(34,  34, 96, 192), itsTitlePlanePicture);
				GUI.Label(new Rect(42, 198, 80, 18), itsVersionString, itsVersionStyle);
				GUI.DrawTexture(new Rect(34, 518, 96, 48), itsQuitButtonDsPicture);
				GUI.DrawTexture(new Rect(34, 446, 96, 48), itsHelpButtonDsPicture);
				GUI.DrawTexture(new Rect(670, 518, 96, 48), itsStartButtonDsPicture);
				GUI.DrawTexture(new Rect(670, 446, 96, 48), itsAbortButtonDsPicture);
				GUI.DrawTexture(new Rect(368,  16, 64, 32), itsTurnDisp1aPicture);
				GUI.DrawTexture(new Rect(368, 552, 64, 32), itsTurnDisp0aPicture);
				break;
		}
	}
	
	/// <summary>
	/// Each call with a value above 0 instantiates a new AI from the prefab array and gives it the
	/// board. A value of 0 clears the slot, so that turn is played by a human.
	/// </summary>
	public void SetTurnPlayer(int theTurn, int theValue)
	{
		itsTurnPlayer[theTurn] = theValue;
		if (theValue > 0)
		{
			itsTurnAiPlayer[theTurn] = ((GameObject) Object.Instantiate(itsAiPlayer[theValue])).GetComponent<AiPlayer>();
			itsTurnAiPlayer[theTurn].SetupTable(itsGameTable);
		}
		else
		{
			itsTurnAiPlayer[theTurn] = null;
		}
	}

	private void MakeGameTable()
	{
		Transform	aTransform;
		GameObject	aGameObject;
		GamePieceMotor	aGamePieceMotorD;
		GamePieceMotor	aGamePieceMotorR;
		GamePieceMotor	aGamePieceMotorU;
		GamePieceMotor	aGamePieceMotorL;
		int		i;
		int		j;
		int		k;
		
		aTransform = this.transform;
		itsGameTable = new GamePieceMotor[36];
		for (j = 0; j < 6; j++)
		{
			for (i = 0; i < 6; i++)
			{
				// Piece (i, j) sits at (i - 2.5, j - 2.5), which centres the grid on the origin;
				// for example, (0, 0) goes to (-2.5, -2.5) and (5, 5) to (2.5, 2.5).
				k = j * 6 + i;
				aGameObject =
					((GameObject) Object.Instantiate(itsGamePiece,
						new Vector3(i - 2.5f, j - 2.5f, 0.0f), 
						Quaternion.identity));
				aGameObject.transform.parent = aTransform;
				aGameObject.name = "GamePiece_" + i.ToString("D2") + "_" + j.ToString("D2");
				itsGameTable[k] = aGameObject.GetComponent<GamePieceMotor>();
			}
		}
		for (j = 0; j < 6; j++)
		{
			for (i = 0; i < 6; i++)
			{
				k = j * 6 + i;
				// Neighbours are linked down, right, up and left by index offsets of -6, +1, +6
				// and -1, with null at the board edges. For example, k = 6, which is (0, 1), gets
				// down = 0, right = 7, up = 12 and left = null.
				aGamePieceMotorD = (j <= 0) ? null : itsGameTable[k - 6];
				aGamePieceMotorR = (i >= 5) ? null : itsGameTable[k + 1];
				aGamePieceMotorU = (j >= 5) ? null : itsGameTable[k + 6];
				aGamePieceMotorL = (i <= 0) ? null : itsGameTable[k - 1];
				itsGameTable[k].Setup(this, aGamePieceMotorD, aGamePieceMotorR, aGamePieceMotorU, aGamePieceMotorL);
			}
		}
	}

	private IEnumerator QuitGameSequence()
	{
		yield return new WaitForSeconds(0.1f);
		ClearGame();
		itsStatusPointerMotor.DeleteObject();
		itsVolumeKnobController.DeleteObject();
		itsAiSelectorController[0].DeleteObject();
		itsAiSelectorController[1].DeleteObject();
		itsGamePhase = 9;
		yield return new WaitForSeconds(0.2f);
		// Application.Quit has no effect in the editor, so phase 10 shows a closing message
		// instead.
		if (Application.isEditor)
		{
			itsGamePhase = 10;
		}
		else
		{
			Application.Quit();
		}
	}
	
	private IEnumerator AbortGameSequence()
	{
		yield return new WaitForSeconds(0.1f);
		// Abort only moves to phase 3, leaving the pieces where they are until Start is pressed.
		itsGamePhase = 3;
	}

	private IEnumerator ResetGameSequence()
	{
		yield return new WaitForSeconds(0.1f);
		ClearGame();
		yield return new WaitForSeconds(0.5f);
		StartGame();
		itsGamePhase = 1;
		if (itsTurnPlayer[itsTurn] > 0)
		{
			itsTurnAiPlayer[itsTurn].ResetGame();
			yield return new WaitForSeconds(0.5f);
			itsTurnAiPlayer[itsTurn].SelectPiece(itsTurnDirection);
		}
	}

	private void StartGame()
	{
		int	i;
		int	j;
		
		for (j = 0; j < 6; j++)
		{
			for (i = 0; i < 6; i++)
			{
				// Pieces are shown in a checkerboard pattern: ShowPiece receives true where i + j
				// is odd, so (1, 0) gets true and (0, 0) gets false.
				itsGameTable[j * 6 + i].ShowPiece(((i + j) % 2) > 0);
			}
		}
		// Turn 0 always starts and plays direction 1, and turn 1 plays direction 0.
		itsTurn = 0;
		itsTurnDirection = 1;
		itsPowerRate = 0.5f;
		itsStatusPointerMotor.SetPowerRate(itsPowerRate);
		GetComponent<AudioSource>().Play();
	}

	private void ClearGame()
	{
		int	i;
		
		for (i = 0; i < 36; i++)
		{
			itsGameTable[i].HidePiece();
		}
		itsPowerRate = 0.5f;
		itsStatusPointerMotor.SetPowerRate(itsPowerRate);
	}

	public bool IsUserTurn()
	{
		return (itsTurnPlayer[itsTurn] == 0);
	}
	
	/// <summary>
	/// A move is accepted only while waiting in phase 1 and only for the current turn's direction.
	/// Accepting it switches to phase 2 at once, so a second piece cannot claim the same turn.
	/// </summary>
	public bool TurnTest(int theDirection)
	{
		bool result;
		
		if (itsGamePhase == 1)
		{
			if (theDirection == itsTurnDirection)
			{
				result = true;
				itsGamePhase = 2;
				StartCoroutine(BusyTestSequence());
			}
			else
			{
				result = false;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}
	
	private IEnumerator BusyTestSequence()
	{
		bool	theTestFlag;
		int		theTestCount0;
		int		theTestCount1;
		float	theTurnWait;
		
		// Waiting one frame lets the triggering piece update its status before the polling begins.
		yield return null;
		
		theTestFlag = true;
		// The loop polls every 0.1 s until no piece reports status 2, which means the move's
		// effects have finished.
		while (theTestFlag)
		{
			theTestFlag = false;
			foreach (GamePieceMotor theGamePieceMotor in itsGameTable)
			{
				if (theGamePieceMotor.GetStatus() == 2)
				{
					theTestFlag = true;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		theTestCount0 = 0;
		theTestCount1 = 0;
		foreach (GamePieceMotor theGamePieceMotor in itsGameTable)
		{
			if (theGamePieceMotor.GetStatus() > 0)
			{
				if (theGamePieceMotor.GetDirection() == 0)
				{
					theTestCount0++;
				}
				else
				{
					theTestCount1++;
				}
			}
		}
		// The game continues only while both directions still have pieces. For example, 10 pieces
		// facing 0 and 15 facing another way give a power rate of 10 / 25 = 0.4.
		if (theTestCount0 * theTestCount1 > 0)
		{
			itsPowerRate = (1.0f * theTestCount0) / (theTestCount0 + theTestCount1);
			if (itsTurn == 0)
			{
				itsTurn = 1;
				itsTurnDirection = 0;
			}
			else
			{
				itsTurn = 0;
				itsTurnDirection = 1;
			}
			itsGamePhase = 1;
			if (itsTurnPlayer[itsTurn] > 0)
			{
				// For an AI turn, the loop waits 0.5 s while staying in phase 1 before calling
				// SelectPiece. It gives up if the phase reaches 0, as on a reset, or goes above 8,
				// as when quitting.
				theTurnWait = Time.time + 0.5f;
				while (itsGamePhase > 0)
				{
					if (itsGamePhase == 1)
					{
						if (theTurnWait < Time.time)
						{
							itsTurnAiPlayer[itsTurn].SelectPiece(itsTurnDirection);
							break;
						}
					}
					else if (itsGamePhase > 8)
					{
						break;
					}
					yield return null;
				}
			}
		}
		else
		{
			// When one side has no pieces, the rate is pinned to 0 or 1 and phase 3 ends the game.
			// If no pieces are counted at all, the rate is 0.
			itsPowerRate = ((theTestCount0 <= 0) ? 0 : 1.0f);
			itsGamePhase = 3;
		}
		itsStatusPointerMotor.SetPowerRate(itsPowerRate);
	}

	/// <summary>
	/// theReturnPhase is the phase to restore afterwards, either 1 or 3, so help can be opened
	/// during or after a game.
	/// </summary>
	private IEnumerator HelpSequence(int theReturnPhase)
	{
		yield return new WaitForSeconds(0.1f);
		itsStatusPointerMotor.SetVisible(false);
		itsVolumeKnobController.SetVisible(false);
		itsAiSelectorController[0].SetVisible(false);
		itsAiSelectorController[1].SetVisible(false);
		itsGamePhase = 5;
		yield return null;
		itsHelpDisplay = ((GameObject) Instantiate(itsGameHelp)).GetComponent<HelpDisplay>();
		// The loop waits until the help object is destroyed, when Unity's object comparison turns
		// false.
		while (itsHelpDisplay)
		{
			yield return null;
		}
		itsGamePhase = theReturnPhase;
		itsStatusPointerMotor.SetVisible(true);
		itsVolumeKnobController.SetVisible(true);
		itsAiSelectorController[0].SetVisible(true);
		itsAiSelectorController[1].SetVisible(true);
	}
	
	/// <summary>
	/// Returns true only in phase 3, after a game has ended or been aborted.
	/// </summary>
	public bool InquireGameReady()
	{
		return (itsGamePhase == 3);
	}
	
	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
	
	public void Main()
	{
	}
	
}
