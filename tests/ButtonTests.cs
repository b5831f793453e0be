/*
 * Checks the GUI buttons by matching prefixes of the Engine.Drawn lines. A button that a phase
 * offers appears as a "button" line; otherwise only a texture is drawn in its place. Clicks go to
 * fixed screen points: (670,446) abort, (670,518) start, (34,446) help, and (34,518) quit, which
 * is also return inside help.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ButtonTests : GameTest
{
	/// <summary>
	/// Six rows of six dots joined by newlines: the board as Scene.Board gives it with no piece
	/// showing.
	/// </summary>
	static readonly string Empty = string.Join("\n", Enumerable.Repeat("......", 6));

	static void Abort()
	{
		// One frame carries the click, then 0.2 s lets what it started run.
		Click(670, 446);
		Scene.Wait(0.2f);
	}

	[Fact]
	public void EachPhaseOffersItsButtons()
	{
		Assert.True(Drew("button itsQuitButtonStyle") && Drew("button itsHelpButtonStyle") && Drew("button itsAbortButtonStyle"));
		Assert.True(Drew("texture itsStartButtonDsPicture"));
		Scene.Press(Scene.Piece(0, 0));
		// 0.1 s into a move, no button at all is drawn.
		Scene.Wait(0.1f);
		Assert.DoesNotContain(Engine.Drawn, d => d.StartsWith("button"));
		Scene.Wait(1.5f);
		Abort();
		// Once aborted, Start is offered as a button and Abort only as a texture.
		Assert.True(Drew("button itsQuitButtonStyle") && Drew("button itsHelpButtonStyle") && Drew("button itsStartButtonStyle"));
		Assert.True(Drew("texture itsAbortButtonDsPicture"));
	}

	[Fact]
	public void AbortStopsTheGameWhereItStands()
	{
		Scene.Press(Scene.Piece(0, 0));
		Scene.Wait(1.5f);
		Abort();
		Assert.True(Scene.Game.InquireGameReady());
		// After the abort, a press on piece (2,0) changes nothing, so the board stays as the first
		// move left it.
		Scene.Press(Scene.Piece(2, 0));
		Scene.Wait(1);
		Assert.Equal(AfterMove, Scene.Board());
	}

	[Fact]
	public void StartClearsTheBoardAndStartsANewGame()
	{
		Scene.Press(Scene.Piece(0, 0));
		Scene.Wait(1.5f);
		Abort();
		// The start point. 0.2 s later every place is empty, and 0.5 s after that the checkerboard
		// is back with the needle at 90.
		Click(670, 518);
		Scene.Wait(0.2f);
		Assert.Equal(Empty, Scene.Board());
		Scene.Wait(0.5f);
		Assert.Equal(Checkerboard, Scene.Board());
		Assert.False(Scene.Game.InquireGameReady());
		Scene.Wait(0.5f);
		Assert.Equal(90, Needle, 1);
	}

	[Fact]
	public void HelpHidesTheBoardsControlsShowsThePagesAndReturns()
	{
		Click(34, 446);
		Scene.Wait(0.4f);
		Assert.False(Scene.Find<StatusPointerMotor>().GetComponent<Renderer>().enabled);
		Assert.False(Scene.Find<VolumeKnobController>().GetComponent<Collider>().enabled);
		Assert.False(Scene.Selector(0).GetComponent<Renderer>().enabled || Scene.Selector(1).GetComponent<Renderer>().enabled);
		// Page 1 of 4, because the GameTest constructor resets HelpDisplay's static page.
		Assert.True(Drew("label itsPageLtStyle \"Page :\"") && Drew("label itsPageRtStyle \"1 / 4\""));
		Assert.True(Drew("texture itsNav1ButtonDsPicture") && Drew("texture itsNav2ButtonDsPicture"));
		Assert.True(Drew("button itsNav3ButtonStyle") && Drew("button itsNav4ButtonStyle"));
		Click(412, 518);
		// Click runs the frame in which the button takes the click. This second frame makes Drawn
		// show the new page.
		Engine.Frame();
		Assert.True(Drew("label itsPageRtStyle \"2 / 4\"") && Drew("button itsNav1ButtonStyle") && Drew("button itsNav4ButtonStyle"));
		// This button jumps from page 2 straight to the last page, 4.
		Click(484, 518);
		Engine.Frame();
		Assert.True(Drew("label itsPageRtStyle \"4 / 4\"") && Drew("texture itsNav3ButtonDsPicture") && Drew("texture itsNav4ButtonDsPicture"));
		// Inside help, the quit point returns to the board instead of quitting.
		Click(34, 518);
		Scene.Wait(0.5f);
		Assert.True(Drew("button itsAbortButtonStyle"));
		Assert.True(Scene.Find<StatusPointerMotor>().GetComponent<Renderer>().enabled);
		Assert.True(Scene.Find<VolumeKnobController>().GetComponent<Collider>().enabled);
		Click(34, 446);
		Scene.Wait(0.4f);
		// Reopening help shows page 4 again, since the static page is kept between visits.
		Assert.True(Drew("label itsPageRtStyle \"4 / 4\""));
	}

	[Fact]
	public void QuitClearsTheBoardSavesTheSelectorsAndEndsTheProgram()
	{
		// Quit sets Engine.HasQuit, empties the board, removes the pointer, knob and selectors,
		// and saves selector 0 as 0.
		Click(34, 518);
		Scene.Wait(0.5f);
		Assert.True(Engine.HasQuit);
		Assert.Equal(Empty, Scene.Board());
		Assert.Null(Scene.Find<StatusPointerMotor>());
		Assert.Null(Scene.Find<VolumeKnobController>());
		Assert.Null(Scene.Selector(0));
		Assert.Contains("UsetSetPlayer0=0", File.ReadAllLines(PlayerPrefs.File));
	}
}
