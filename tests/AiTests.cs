/*
 * Tests the player selectors and the AI players. Each selector's value is read from its y
 * rotation. Restart reloads the scene with the given PlayerPrefs lines, and clicks and presses go
 * through Engine frames. Ai copies one of Scene.Game's itsAiPlayer objects and gives it all 36
 * pieces, so SelectPiece can be called straight on a board that Setup laid out.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AiTests : GameTest
{
	static void Restart(params string[] prefs)
	{
		Engine.Clear();
		File.WriteAllLines(PlayerPrefs.File, prefs);
		Start();
	}

	/// <summary>
	/// A quarter turn per value: 270 degrees reads as 3. The asserts compare to two decimals, so a
	/// selector caught mid-turn counts as neither value.
	/// </summary>
	static float Value(int n) => Scene.Selector(n).transform.localEulerAngles.y / 90;

	static AiPlayer Ai(int value)
	{
		var ai = ((GameObject) Object.Instantiate(Scene.Game.itsAiPlayer[value])).GetComponent<AiPlayer>();
		// k % 6 is i and k / 6 is j, so k = 7 gives Piece(1, 1), and the array runs along i first.
		ai.SetupTable(Enumerable.Range(0, 36).Select(k => Scene.Piece(k % 6, k / 6)).ToArray());
		return ai;
	}

	[Fact]
	public void SelectorsStartAsHumanAndAiPlayer3AndCycleOnlyWhileTheGameIsReady()
	{
		Restart();
		Assert.Equal(0, Value(0), 2);
		Assert.Equal(3, Value(1), 2);
		Assert.Single(Object.FindObjectsOfType<AiPlayer3>());

		// While a game runs, a press turns selector 0 away from 0 for a moment, but it comes back
		// to 0 and the user keeps the turn.
		Scene.Press(Scene.Selector(0));
		Scene.Wait(0.05f);
		Assert.NotEqual(0, Value(0), 2);
		Scene.Wait(0.5f);
		Assert.Equal(0, Value(0), 2);
		Assert.True(Scene.Game.IsUserTurn());

		// The abort point, as in ButtonTests. From then on each press steps selector 0 by one, and
		// 4 wraps to 0. After five presses it rests at 1, and the user no longer has the turn.
		Click(670, 446);
		Scene.Wait(0.2f);
		for (int value = 1; value <= 5; value++)
		{
			Scene.Press(Scene.Selector(0));
			Scene.Wait(0.6f);
			Assert.Equal(value % 4, Value(0), 2);
		}
		Assert.False(Scene.Game.IsUserTurn());

		// The quit point writes the selectors to PlayerPrefs. Restarting from the file's own lines
		// shows that value 1 came back.
		Click(34, 518);
		Scene.Wait(0.5f);
		Assert.Contains("UsetSetPlayer0=1", File.ReadAllLines(PlayerPrefs.File));
		Restart(File.ReadAllLines(PlayerPrefs.File));
		Assert.Equal(1, Value(0), 2);
	}

	[Fact]
	public void AnAiMovesHalfASecondAfterItsTurnAndAiAgainstAiPlaysToTheEnd()
	{
		Restart("UsetSetPlayer0=1", "UsetSetPlayer1=2");
		// With both sides set to AI values, the board is still the checkerboard at 0.48 s. At 0.52
		// s one piece has gone and 35 remain.
		Scene.Wait(0.48f);
		Assert.Equal(Checkerboard, Scene.Board());
		Scene.Wait(0.04f);
		Assert.Equal(35, Scene.Board().Count(c => c == 'o' || c == 'x'));
		// At most 1500 waits of 0.1 s, which is 150 s of game time. The loop stops as soon as the
		// game is ready.
		for (int n = 0; n < 1500 && !Scene.Game.InquireGameReady(); n++)
			Scene.Wait(0.1f);
		Assert.True(Scene.Game.InquireGameReady());
		// At the end, at least one of the two colours is gone.
		Assert.True(Scene.Board().IndexOf('o') < 0 || Scene.Board().IndexOf('x') < 0);
	}

	[Fact]
	public void AiPlayer2TakesThePieceWhoseRowAndColumnHoldTheMostOfItsOwnAgainstTheOthers()
	{
		// Pieces sharing i or j with (0,0): four 'x' (itself counted twice) and no 'o'. For (5,5):
		// two 'x' and four 'o'. So for side 1, (0,0) is the expected choice.
		Setup((0, 0, 'x'), (1, 0, 'x'), (0, 1, 'x'), (5, 5, 'x'), (5, 4, 'o'), (5, 3, 'o'), (4, 5, 'o'), (3, 5, 'o'));
		Ai(2).SelectPiece(1);
		Assert.Equal(-1, Scene.Piece(0, 0).GetDirection());
	}

	[Fact]
	public void AiPlayer3TakesThePieceThatFlipsTheMostWith19To27PiecesLeft()
	{
		// 17 pieces in a checkerboard, where (i + j) even gives 'x', plus three more that fill
		// column i = 0. That makes 20 pieces in all.
		Setup(Enumerable.Range(0, 17).Select(k => (k % 6, k / 6, "xo"[(k % 6 + k / 6) % 2]))
			.Concat(new[] { (0, 3, 'o'), (0, 4, 'x'), (0, 5, 'o') }).ToArray());
		Ai(3).SelectPiece(1);
		Assert.Equal(-1, Scene.Piece(0, 0).GetDirection());
	}
}
