/*
 * Drags the volume knob with Engine.Press and mouse moves. It checks AudioListener.volume, the
 * shaft angle, the loop sound and the saved VolumeKnob pref. Volume maps a position from 0 to 1000
 * onto 0 to 1 along a curve. For example, 800 gives (101^0.8 − 1) / 100 ≈ 0.39.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class KnobTests : GameTest
{
	static VolumeKnobController Knob => Scene.Find<VolumeKnobController>();
	static AudioSource Loop => Knob.GetComponent<AudioSource>();
	static float Volume(int position) => (Mathf.Pow(101, position / 1000f) - 1) / 100;

	static void Drag(int dx, bool shift = false)
	{
		Input.shift = shift;
		Input.mousePosition = new Vector3(100, 300, 0);
		// The press frame takes the mouse at x 100. The next frame sees it moved by dx while the
		// knob is held.
		Engine.Press(Knob.gameObject);
		Engine.Frame();
		Input.mousePosition = new Vector3(100 + dx, 300, 0);
		Engine.Frame();
	}

	static void Release()
	{
		Engine.Release();
		Engine.Frame();
		Input.shift = false;
	}

	[Fact]
	public void DraggingTheKnobSetsTheVolumeTurnsTheShaftAndIsSaved()
	{
		Assert.Equal(Volume(800), AudioListener.volume, 4);
		Drag(20);
		// 20 px moves the position from 800 to 940, 7 units a pixel.
		Assert.Equal(Volume(940), AudioListener.volume, 4);
		// 150 − 0.3 × 940 = −132, which wraps to 228 degrees.
		Assert.Equal(Mathf.Repeat(150 - 0.3f * 940, 360), Knob.transform.Find("KnobShaft").eulerAngles.z, 2);
		Assert.True(Drew("label itsHelpPictuure") && Loop.isPlaying);
		Release();
		Assert.False(Drew("label itsHelpPictuure"));
		Assert.Contains("VolumeKnob=940", File.ReadAllLines(PlayerPrefs.File));
		Scene.Wait(0.3f);
		Assert.False(Loop.isPlaying);
		// Restarts without the GameTest constructor, so the PlayerPrefs file keeps VolumeKnob=940.
		Engine.Clear();
		Start();
		Assert.Equal(Volume(940), AudioListener.volume, 4);
	}

	[Fact]
	public void ThePositionIsClampedAndShiftMovesItOneAPixel()
	{
		Drag(-200);
		Assert.Equal(0, AudioListener.volume, 4);
		// 200 px would add 1400 units, so the position stops at 1000.
		Drag(200);
		Assert.Equal(1, AudioListener.volume, 4);
		Release();
		// With shift, one unit per pixel: 1000 − 50 = 950.
		Drag(-50, true);
		Assert.Equal(Volume(950), AudioListener.volume, 4);
	}

	[Fact]
	public void TheLoopSoundFadesInOnPressAndOutAfterRelease()
	{
		// The press starts the loop fading in. It reaches full volume within 0.1 s more, and after
		// release it fades to 0 and stops within 0.3 s.
		Drag(0);
		Assert.InRange(Loop.volume, 0.1f, 0.5f);
		Scene.Wait(0.1f);
		Assert.Equal(1, Loop.volume);
		Release();
		Scene.Wait(0.1f);
		Assert.InRange(Loop.volume, 0.3f, 0.7f);
		Assert.True(Loop.isPlaying);
		Scene.Wait(0.2f);
		Assert.Equal(0, Loop.volume);
		Assert.False(Loop.isPlaying);
	}
}
