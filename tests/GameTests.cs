/*
 * Plays moves from the start that GameTest sets up and checks the board string, the turn pictures
 * and the status needle's z angle. Setup leaves only chosen pieces, so the test can reach a game
 * end.
 */
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	[Fact]
	public void GameStartsFromTheCheckerboard()
	{
		Assert.Equal(Checkerboard, Scene.Board());
		Assert.True(Scene.Game.IsUserTurn());
		Assert.Equal(90, Needle, 1);
		Assert.True(Scene.Game.GetComponent<AudioSource>().isPlaying);
		foreach (string drawn in new[] { "texture itsTitlePlanePicture", "label itsVersionStyle \"Ver 1.00\"", "button itsQuitButtonStyle",
			"button itsHelpButtonStyle", "button itsAbortButtonStyle", "texture itsTurnDisp1aPicture", "texture itsTurnDisp0bPicture" })
			Assert.True(Drew(drawn), drawn);
	}

	[Fact]
	public void AMoveHidesThePieceFlipsItsRowAndColumnAndPassesTheTurn()
	{
		Scene.Press(Scene.Piece(0, 0));
		Scene.Wait(1.5f);
		Assert.Equal(AfterMove, Scene.Board());
		Assert.True(Drew("texture itsTurnDisp1bPicture") && Drew("texture itsTurnDisp0aPicture"));
		// AfterMove holds 16 'o' among 35 pieces, so this expects 135 − 90·16/35 ≈ 93.86 degrees,
		// to one decimal.
		Assert.Equal(135 - 90 * 16f / 35, Needle, 1);
	}

	[Fact]
	public void FlipsRunOutwardOneAfterAnotherAndPassOverHiddenPlaces()
	{
		// Hides the place next but one to the pressed piece.
		Scene.Piece(2, 0).HidePiece();
		Scene.Press(Scene.Piece(0, 0));
		Scene.Wait(0.15f);
		// At 0.15 s, (1,0) has flipped but the places beyond the hidden one have not yet. By the
		// end, they flip across the gap too.
		Assert.Equal(".x.oxo", Scene.Board()[^6..]);
		Scene.Wait(1);
		Assert.Equal("xxoxox\nooxoxo\nxxoxox\nooxoxo\nxxoxox\n.x.xox", Scene.Board());
	}

	[Fact]
	public void OnlyTheSideToMoveMovesAndNotWhilePiecesTurn()
	{
		// Piece (1,0) does not belong to the side to move, so the board stays unchanged.
		Scene.Press(Scene.Piece(1, 0));
		Scene.Wait(0.5f);
		Assert.Equal(Checkerboard, Scene.Board());
		Scene.Press(Scene.Piece(0, 0));
		// This second press, while the first move plays, leaves no trace.
		Scene.Press(Scene.Piece(2, 2));
		Scene.Wait(1.5f);
		Assert.Equal(AfterMove, Scene.Board());
	}

	[Theory]
	[InlineData('o', 0, "texture itsWinner0Picture")]
	[InlineData('x', 180, "texture itsWinner1Picture")]
	public void TheGameEndsWhenAColourIsGoneAndItsSideWins(char left, float needle, string winner)
	{
		// (1,1) shares neither i nor j with (0,0). After the press it is the only piece left, so
		// its colour decides the winner and the needle end, 0 or 180.
		Setup((0, 0, 'x'), (1, 1, left));
		Scene.Press(Scene.Piece(0, 0));
		Scene.Wait(1.5f);
		Assert.True(Scene.Game.InquireGameReady());
		Assert.True(Drew("button itsStartButtonStyle") && Drew("texture itsAbortButtonDsPicture"));
		Assert.Equal(needle, Needle, 1);
		Assert.True(Drew(winner));
		// The winner picture is gone 3 s later.
		Scene.Wait(3);
		Assert.False(Drew(winner));
	}
}
