/*
 * Drives the game's scene through the SceneTest base, pressing named keys during Run and then
 * checking game state, transforms, materials and the sounds written to output. Each test starts
 * from the scene the start builds, with duck 0 at x = -6 near a crate, plank, barrel and
 * driftwood, and the sea at -10. Several tests skip ahead with GameFlow.SwitchState or move the
 * sea with SetY, so their later asserts rest on the state those shortcuts leave. Checks on output
 * search the whole log, so a sound played at any earlier step also passes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job the game offers, through the scene that the start builds.
public class JobTests : SceneTest
{
	[Fact]
	public void TitleFadesInFromBlackAndFramesTheDucks()
	{
		Run(1);
		Assert.Equal(GameState.WAIT, GameFlow.GetGameState());
		Assert.Contains("game plays ambience (loop)", output.ToString());
		// The camera starts 9 units from duck 0, to two decimals.
		Assert.Equal(9, (Camera.main.transform.position - Duck(0).transform.position).magnitude, 2);
		Run(59);
		// Halfway through the fade the amount reads 0.5 but the shader intensity reads 0.125, so
		// the material value is not the amount itself.
		Assert.Equal(0.5f, BlackOut.GetAmount(), 3);
		Assert.Equal(0.125f, Find("camera").GetComponent<BlackOut>().blackOutMat.GetFloat("_BlackOutIntensity"), 3);
		Run(61);
		Assert.Equal(0, BlackOut.GetAmount());
	}

	[Fact]
	public void WalkTurnJumpAndRaiseHands()
	{
		Run(1);
		Run(60, "D");
		// Holding D for 60 steps moves the duck between 2.3 and 2.45 units right of -6, with its
		// mesh facing +x.
		Assert.InRange(Duck(0).transform.position.x, -6 + 2.3f, -6 + 2.45f);
		Assert.Equal(1, Duck(0).transform.Find("mesh").forward.x, 1);
		float hand = Duck(0).transform.Find("hand1").position.y;
		Run(30, "F");
		// F raises hand1 by about 0.5 over 30 steps, and Space for 10 steps lifts the duck above
		// 0.5.
		Assert.Equal(hand + 0.5f, Duck(0).transform.Find("hand1").position.y, 0.1);
		Run(10, "Space");
		Assert.True(Duck(0).transform.position.y > 0.5f);
	}

	[Fact]
	public void GrabDragAndLetGo()
	{
		Run(40);
		BuilderController duck = Duck(0);
		Renderer crate = Find("crate part").GetComponent<Renderer>();
		// By step 40 the crate part wears the duck's own outline material, tinted with its player
		// colour; letting go puts obj_mat back.
		Assert.Same(duck.outline_mat, crate.material);
		Assert.Equal(duck.playercol, duck.outline_mat.GetColor("_OutlineColour"));
		Run(1, "LeftShift");
		// Either sound passes, since the grab may log thud or pickup.
		Assert.Matches("duck0 plays (thud|pickup)", output.ToString());
		Run(60, "LeftShift", "A");
		Assert.True(Find("crate").transform.position.x < -7);
		Run(60, "D");
		// Once Shift is released the crate stays past x = -7 while the duck walks right.
		Assert.True(Find("crate").transform.position.x < -7);
		Assert.Same(duck.obj_mat, crate.material);
	}

	[Fact]
	public void GlueSnapsAddsMassAndStartsBuild()
	{
		Run(2);
		Run(20, "LeftShift");
		// E on the 21st step, with Shift still held, glues the crate part onto the plank.
		Run(1, "LeftShift", "E");
		Run(30);
		Transform plank = Find("plank").transform;
		Assert.Same(plank, Find("crate part").transform.parent);
		// The expected mass is (2 + 2) * 0.75 = 3 once the crate part joins the plank.
		Assert.Equal((2 + 2) * 0.75f, plank.GetComponent<Rigidbody>().mass);
		Assert.Matches("duck0 plays glue", output.ToString());
		Assert.Equal(1, Duck(0).GetThingsConstructed());
		// The first construction moves the game from WAIT to BUILD.
		Assert.Equal(GameState.BUILD, GameFlow.GetGameState());
		Assert.Contains("game plays intro", output.ToString());
	}

	[Fact]
	public void BuildTurnsToGameAndTheSeaRises()
	{
		Run(1);
		GameFlow.SwitchState(GameState.BUILD);
		// From BUILD, 30 * 60 + 2 steps bring GAME; 60 steps later the sea is at -10 + 0.2 = -9.8.
		Run(30 * 60 + 2);
		Assert.Equal(GameState.GAME, GameFlow.GetGameState());
		Assert.Contains("game plays loop (loop)", output.ToString());
		Assert.Contains("game plays waves (loop)", output.ToString());
		Run(60);
		Assert.Equal(-10 + 0.2f, GameFlow.GetSeaHeight(), 2);
	}

	[Fact]
	public void WavesPushThingsAndGo()
	{
		Run(1);
		GameFlow.SwitchState(GameState.GAME);
		Run(20 * 60 + 5);
		GameObject wave = Engine.objects.Single(o => o.name == "wave");
		// At 20 * 60 + 5 steps into GAME a single wave exists and the barrel moves left at 0.1.
		Assert.Equal(-0.1f, Find("barrel").GetComponent<Rigidbody>().velocity.x, 3);
		float x = wave.transform.position.x;
		Run(60);
		Assert.Equal(x - 0.05f, wave.transform.position.x, 3);
		SetX(wave.transform, Camera.main.transform.position.x - 61);
		Run(1);
		// The wave moves 0.05 left per 60 steps; placed 61 units left of the camera it is
		// destroyed within one step, so Unity's bool test on it reads false.
		Assert.False(wave);
	}

	[Fact]
	public void EmotesShowBubblesAndPlayVoices()
	{
		Run(1);
		Transform speech = Duck(0).transform.Find("speech");
		string[] bubbles = { "happy", "sad", "angry", "alarmed" };
		for (int i = 0; i < 4; i++) {
			Run(1, "Alpha" + (i + 1));
			// Each of Alpha1 to Alpha4 shows the ambient bubble plus its own bubble among speech's
			// first five children, with a matching voice; 61 steps later all five are hidden
			// again.
			Assert.Equal(new[] { "ambient", bubbles[i] }, Enumerable.Range(0, 5).Select(speech.GetChild).Where(b => b.gameObject.activeSelf).Select(b => b.gameObject.name));
			Assert.Contains("duck0 plays " + bubbles[i], output.ToString());
			Run(61);
			Assert.DoesNotContain(Enumerable.Range(0, 5), b => speech.GetChild(b).gameObject.activeSelf);
		}
		Assert.Equal(4, Duck(0).GetNumEmotes());
	}

	[Fact]
	public void AirDrainsUnderTheSeaAndTheDuckDrowns()
	{
		Run(1);
		// A sea at height 1 covers the duck: 60 steps drain 0.15 of its air, and the breath bar's
		// width equals the air left.
		SetY(Sea, 1);
		Run(60);
		BuilderController duck = Duck(0);
		Assert.Equal(1 - 0.15f, duck.GetAirLeft(), 2);
		Transform breath = duck.transform.Find("breath");
		Assert.True(breath.GetComponent<Canvas>().enabled);
		Assert.Equal(duck.GetAirLeft(), breath.Find("bar").GetComponent<RectTransform>().sizeDelta.x, 2);
		Run(6 * 60);
		// After 6 * 60 more steps the duck has drowned, floats, scores 11 and no longer answers D.
		Assert.False(duck.IsAlive());
		Assert.Contains("duck0 plays drown", output.ToString());
		Assert.NotNull(duck.GetComponent<FloatingObject>());
		Assert.Equal(11, duck.GetScore(), 3);
		Vector3 p = duck.transform.position;
		Run(10, "D");
		Assert.Equal(p.x, duck.transform.position.x, 3);
	}

	[Fact]
	public void ThingsFloatInTheSea()
	{
		Rigidbody wood = Find("driftwood").GetComponent<Rigidbody>();
		wood.velocity = new Vector3(2, 0, 0);
		Run(3 * 60);
		Assert.InRange(wood.transform.position.y, -11, -9);
		// Driftwood pushed at 2 along x settles between -11 and -9 and keeps 2 * 0.125 = 0.25 of
		// that speed, within 0.05.
		Assert.InRange(wood.velocity.x, 2 * 0.125f - 0.05f, 2 * 0.125f + 0.05f);
	}

	[Fact]
	public void GameOverBlacksOutAndGoesBackToTheTitle()
	{
		Run(1);
		GameFlow.SwitchState(GameState.GAME);
		SetY(Sea, 1);
		Run(7 * 60);
		Assert.Equal(GameState.DEAD, GameFlow.GetGameState());
		// DEAD stops the sea rising; after 2 * 60 + 1 steps the blackout is on, and 2 * 60 more
		// reload to WAIT with the duck alive.
		float sea = GameFlow.GetSeaHeight();
		Run(2 * 60 + 1);
		Assert.Equal(sea, GameFlow.GetSeaHeight());
		Assert.True(BlackOut.black_out);
		Run(2 * 60);
		// The scene name is sought only after the first DEAD in the log, so the load at the start
		// does not count.
		Assert.Contains("scene: main_Draranix", output.ToString().Substring(output.ToString().IndexOf("DEAD")));
		Assert.Equal(GameState.WAIT, GameFlow.GetGameState());
		Assert.True(Duck(0).IsAlive());
	}

	[Fact]
	public void ScoreScreenFadesLabelsInAndOut()
	{
		Run(1);
		GameFlow.SwitchState(GameState.SCORE);
		Transform screen = Find("scorescreen").transform;
		Text label = screen.Find("3").GetComponent<Text>();
		Assert.True(label.gameObject.activeSelf);
		// Label 3 shows at once at (180, -60, 0) and is half faded in after 30 steps.
		Assert.Equal(new Vector3(180, -60, 0), label.rectTransform.localPosition);
		Run(30);
		Assert.Equal(0.5f, label.color.a, 1);
		Run(7 * 60 + 60);
		Assert.Equal(0.5f, label.transform.Find("text").GetComponent<Text>().color.a, 1);
		Run(31);
		// The newline makes the match the main scene alone, not a longer name that starts with it.
		Assert.Contains("scene: main\n", output.ToString());
		Assert.Equal(GameState.WAIT, GameFlow.GetGameState());
	}

	[Fact]
	public void InputHintsFollowTheMode()
	{
		Run(1);
		Assert.True(Find("keyboard hint").activeSelf);
		Assert.False(Find("gamepad hint").activeSelf);
		// Plugging a pad swaps the keyboard hint for the gamepad hint.
		Run(1, "plug1");
		Assert.False(Find("keyboard hint").activeSelf);
		Assert.True(Find("gamepad hint").activeSelf);
	}

	[Fact]
	public void DuckAndSeaCalls()
	{
		Run(1);
		BuilderController duck = Duck(0);
		Run(60, "D", "Alpha1");
		// 60 steps of D with Alpha1 give about 1 of movement, 1 on land, none in water and one
		// emote.
		Assert.Equal(1, duck.GetTotalMovement(), 1);
		Assert.Equal(1, duck.GetTimeOnLand(), 1);
		Assert.Equal(0, duck.GetTimeInWater());
		Assert.Equal(1, duck.GetNumEmotes());
		Assert.Equal(0, duck.GetThingsConstructed());
		Assert.Equal(0, duck.GetScore());
		duck.SetLocked(false);
		Vector3 p = duck.transform.position;
		Run(30, "D");
		// After SetLocked(false) the duck does not move under D.
		Assert.Equal(p.x, duck.transform.position.x, 3);
		duck.ResetPosition();
		Assert.Equal(new Vector3(-6, 0, 0), duck.transform.position);
		SetY(Sea, 3);
		// Reset brings the sea back to -10 from 3.
		Find("game").GetComponent<SeaControl>().Reset();
		Assert.Equal(-10, GameFlow.GetSeaHeight());
	}
}
