/*
 * Changes Screen.width and height and waits frames so the camera scripts react. 800×600 is the
 * reference size, where the second camera is off. It checks the main camera's letterboxed rect and
 * the GUI places drawn, which are scaled and centred.
 */
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	static Camera Main => Scene.Find<ScreenManagerCamera>().GetComponent<Camera>();
	static Camera Own => Scene.Find<ScreenManager>().GetComponent<Camera>();

	static void Resize(int width, int height)
	{
		Screen.width = width;
		Screen.height = height;
		Scene.Wait(0.1f);
	}

	[Fact]
	public void ResizingLetterboxesTheCameraAndScalesAndCentresTheGui()
	{
		// At 1600×600 the height sets scale 1. The 800-wide area is centred 400 px in, so the
		// camera rect starts at 0.25 and quit is drawn at 34 + 400 = 434.
		Resize(1600, 600);
		Assert.True(Own.enabled);
		Assert.Equal(new Rect(0.25f, 0, 0.5f, 1), Main.rect);
		Assert.True(Drew("button itsQuitButtonStyle at 434,518 96x48") && Drew("texture itsFramePicture at 1070,252 96x96"));
		// The old help point now misses the shifted button, so help is still offered. The click at
		// 434 opens it.
		Click(34, 446);
		Scene.Wait(0.5f);
		Assert.True(Drew("button itsHelpButtonStyle"));
		Click(434, 446);
		Scene.Wait(0.5f);
		Assert.True(Drew("label itsHelpStyle") && Drew("button itsReturnButtonStyle at 434,518"));
		Click(434, 518);
		Scene.Wait(0.5f);

		// At 800×1200 the width sets scale 1 and the area is centred 300 px down, so 518 becomes
		// 818.
		Resize(800, 1200);
		Assert.Equal(new Rect(0, 0.25f, 1, 0.5f), Main.rect);
		Assert.True(Drew("button itsQuitButtonStyle at 34,818 96x48"));

		Resize(800, 600);
		Assert.False(Own.enabled);
		Assert.Equal(new Rect(0, 0, 1, 1), Main.rect);
		Assert.True(Drew("button itsQuitButtonStyle at 34,518 96x48"));
	}

	[Theory]
	[InlineData(1600, 600, 1, 400, 0)]
	[InlineData(800, 1200, 1, 0, 300)]
	[InlineData(1600, 1200, 2, 0, 0)]
	public void TheGuiMatrixScalesToTheHeightOrWidthAndCentres(int width, int height, float scale, float x, float y)
	{
		Resize(width, height);
		Matrix4x4 m = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		// m00 and m11 hold the scale and m03 and m13 the offset. At 1600×1200 both sides double,
		// so the scale is 2 and there is no offset.
		Assert.Equal(new[] { scale, scale, x, y }, new[] { m.m00, m.m11, m.m03, m.m13 });
	}
}
