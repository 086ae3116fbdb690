using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests : SceneTest
{
	[Fact]
	public void NothingInReachOrInHandDoesNothing()
	{
		Run(40);
		Duck(0).transform.position = new Vector3(-6, 0, -6);
		Run(1);
		Run(1, "LeftShift");
		Run(30, "LeftShift", "W");
		// The sound lines read "sound: <object> plays <clip>", so no "duck0 plays" means no source
		// on duck0 started a sound.
		Assert.DoesNotContain("duck0 plays", output.ToString());
		Assert.Equal(new Vector3(-6, 0.4f, 1.2f), Find("crate").transform.position);
		Duck(0).ResetPosition();
		Run(1);
		Run(1, "E");
		Run(30);
		// A single E frame beside nothing builds nothing, and the state stays WAIT.
		Assert.Equal(0, Duck(0).GetThingsConstructed());
		Assert.Equal(GameState.WAIT, GameFlow.GetGameState());
	}

	[Fact]
	public void GlueStartsBuildOnlyFromWait()
	{
		Run(40);
		GameFlow.SwitchState(GameState.GAME);
		Run(20, "LeftShift");
		Run(1, "LeftShift", "E");
		Run(30);
		Assert.Equal(1, Duck(0).GetThingsConstructed());
		Assert.Equal(GameState.GAME, GameFlow.GetGameState());
		// With the state already GAME, gluing still counts one construction but plays no intro and
		// keeps GAME.
		Assert.DoesNotContain("game plays intro", output.ToString());
	}

	[Fact]
	public void JumpsOnlyFromGroundOrWater()
	{
		Run(2);
		Run(1, "Space");
		Run(20);
		Run(1, "Space");
		Run(2);
		// The second press comes 20 frames after the first, and the asserted upward speed is only
		// 0.5 to 2.
		Assert.InRange(Duck(0).GetComponent<Rigidbody>().velocity.y, 0.5f, 2);
		Duck(0).transform.position = new Vector3(0, -12, -13);
		Run(60);
		Run(1, "Space");
		Run(2);
		// After 60 frames at y -12, a press gives an upward speed above 3.
		Assert.True(Duck(0).GetComponent<Rigidbody>().velocity.y > 3);
	}

	[Fact]
	public void OneEmoteAFrame()
	{
		Run(1);
		// Both emote keys are held in the same frame, yet only one emote is counted and no "sad"
		// line appears.
		Run(1, "Alpha1", "Alpha2");
		Assert.Equal(1, Duck(0).GetNumEmotes());
		Assert.DoesNotContain("duck0 plays sad", output.ToString());
	}

	[Fact]
	public void WavesComeFasterAndStrongerEveryFourth()
	{
		Run(1);
		GameFlow.SwitchState(GameState.GAME);
		int[] counts = { 0, 1, 1, 4, 4, 5 };
		float[] times = { 19.9f, 20.1f, 26.9f, 41.1f, 46.9f, 47.1f };
		Transform barrel = Find("barrel").transform;
		for (int i = 0; i < times.Length; i++) {
			if (i == 5) {
				// The barrel is placed and stilled before the last wave, so three frames later its
				// x speed can be checked at -0.3.
				barrel.position = new Vector3(10.2f, 0.4f, -3);
				barrel.GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
			// Frames to run are the target seconds minus the seconds already in the state, times
			// 60, truncated; the first step is about 19.9 × 60 = 1194 frames.
			Run((int)(times[i] * 60 - GameFlow.GetTimeInState() * 60));
			Assert.Equal(counts[i], Engine.objects.Count(o => o.name == "wave"));
		}
		Run(3);
		Assert.Equal(-0.3f, barrel.GetComponent<Rigidbody>().velocity.x, 3);
	}

	[Fact]
	public void SeaRisesFasterWithTimeUpToItsCap()
	{
		Run(1);
		GameFlow.SwitchState(GameState.GAME);
		float[] rises = new float[13];
		for (int i = 0; i < 13; i++) {
			SetY(Sea, -10);
			Run(600);
			// The sea is reset to -10 before each 600-frame sample, so adding 10 gives the rise in
			// that sample.
			rises[i] = GameFlow.GetSeaHeight() + 10;
		}
		Assert.Equal(2, rises[5], 1);
		Assert.Equal(4, rises[6], 1);
		Assert.Equal(8, rises[12], 1);
		// Starting at 72.9, the sea is checked to stop at exactly 73 after 60 frames.
		SetY(Sea, 72.9f);
		Run(60);
		Assert.Equal(73, GameFlow.GetSeaHeight());
	}

	[Fact]
	public void ScoreLabelsArePlacedForTheNumberOfDucks()
	{
		Vector3[][] places = {
			new[] { new Vector3(0, -120, 0), new Vector3(0, -120, 0), new Vector3(0, -120, 0), new Vector3(0, -120, 0) },
			new[] { new Vector3(-180, 120, 0), new Vector3(180, 120, 0) },
			new[] { new Vector3(-220, 180, 0), new Vector3(220, 180, 0), new Vector3(0, -60, 0) },
			new[] { new Vector3(-180, 180, 0), new Vector3(180, 180, 0), new Vector3(-180, -60, 0), new Vector3(180, -60, 0) },
		};
		Run(1);
		// With n ducks left, labels "0" to "3" are read from places[n - 1]; destroying Duck(n)
		// leaves indices 0 to n-1.
		for (int n = 4; n >= 1; n--) {
			GameFlow.SwitchState(GameState.WAIT);
			if (n < 4)
				Object.Destroy(Duck(n).gameObject);
			Run(1);
			GameFlow.SwitchState(GameState.SCORE);
			for (int i = 0; i < places[n - 1].Length; i++)
				Assert.Equal(places[n - 1][i], Find("scorescreen").transform.Find("" + i).localPosition);
		}
	}

	[Fact]
	public void CameraFramesFewerThanFourDucks()
	{
		// Three ducks in the inspector's list; a pad in and nobody joined, so the camera centres on all three.
		Find("game").GetComponent<GameFlow>().ducks = Scene.ducks.Take(3).ToArray();
		Run(1, "plug1");
		Run(900);
		Assert.Equal(-2, Camera.main.transform.position.x, 1);
	}

	[Fact]
	public void AirStaysBetweenEmptyAndFull()
	{
		Run(60);
		Assert.Equal(1, Duck(0).GetAirLeft());
		Assert.False(Duck(0).transform.Find("breath").GetComponent<Canvas>().enabled);
		SetY(Sea, 1);
		Run(120);
		SetY(Sea, -10);
		Run(30);
		// 120 frames under water and 30 above leave 1 - 0.3 + 0.15 = 0.85, checked to two places.
		Assert.Equal(1 - 0.3f + 0.15f, Duck(0).GetAirLeft(), 2);
		SetY(Sea, 1);
		Run(7 * 60);
		Assert.Equal(0, Duck(0).GetAirLeft());
		Assert.False(Duck(0).transform.Find("breath").GetComponent<Canvas>().enabled);
		// Over the 7 seconds at zero air, the drown sound is printed exactly once.
		Assert.Single(Regex.Matches(output.ToString(), "duck0 plays drown"));
	}

	[Fact]
	public void GameOverWaitsForTheLastDuck()
	{
		Run(1);
		Duck(3).transform.position = new Vector3(4, 1, 4);
		SetY(Sea, 1.5f);
		Run(8 * 60);
		Assert.False(Duck(0).IsAlive());
		Assert.True(Duck(3).IsAlive());
		Assert.Equal(GameState.WAIT, GameFlow.GetGameState());
		SetY(Sea, 3);
		Run(8 * 60);
		Assert.Equal(GameState.DEAD, GameFlow.GetGameState());
	}

	[Fact]
	public void InputHintsPastTwentyAreLeftAlone()
	{
		Run(1);
		GameObject[] hints = Enumerable.Range(0, 20).Select(i => new GameObject("hint")).ToArray();
		foreach (GameObject hint in hints)
			GameFlow.RegisterKeyboardOnlyObject(hint);
		Run(1, "plug1");
		// Of the 20 registered hints, index 18 is hidden after plug1 but index 19 stays active.
		Assert.False(hints[18].activeSelf);
		Assert.True(hints[19].activeSelf);
	}
}
