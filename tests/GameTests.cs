/*
 * Plays the example's scene through the commands a user would type and checks positions,
 * components and the log the example prints. xUnit makes a new GameTests for each test, so each
 * starts from a freshly built world with standard and error output captured anew. The error output
 * collects exceptions the engine caught from scripts, so an empty one means no script threw.
 */
using System;
using System.IO;
using Howl;
using UnityEngine;
using Xunit;

// Played on the example's scene; one class, so the tests run one at a time on the one world.
public class GameTests
{
	readonly StringWriter log = new(), errors = new();

	public GameTests()
	{
		Console.SetOut(log);
		Console.SetError(errors);
		Example.Build();
	}

	static void Play(params string[] commands) => Array.ForEach(commands, Example.Run);
	static T Get<T>(string name) => Example.Find(name).GetComponent<T>();
	static Vector3 At(string name) => Example.Find(name).transform.position;

	[Fact]
	public void IntroSlidesThePanelInTypesTheWordAndSlidesItOut()
	{
		// 114 frames after Build's one; the panel is expected to still be parked at y -500.
		Play("wait 1.9");
		Assert.Equal(-500, At("Panel").y);
		Play("wait 1.5");
		Assert.InRange(At("Panel").y, -1, 1);
		Assert.InRange(Get<TMPro.TextMeshProUGUI>("Panel").maxVisibleCharacters, 10, 30);
		Play("wait 7");
		Assert.Equal(-500, At("Panel").y);
		Assert.Contains("Cal: HELLO!!! My name is Cal!", log.ToString());
		Assert.Contains("make me... \nLAUGH\n", log.ToString());
	}

	[Fact]
	public void PrintTextCallsBackOnceThePanelIsAway()
	{
		bool done = false;
		Play("wait 10");
		UIManager.Instance.PrintText("Hi", () => done = At("Panel").y == -500);
		Play("wait 3.9");
		Assert.Contains("Cal: Hi", log.ToString());
		Assert.False(done);
		Play("wait .3");
		Assert.True(done);
	}

	[Fact]
	public void OnlyALetterUnderTheAimShowsTheGrabPrompt()
	{
		// On layer 6 like the letters, so the grab ray stops on it though it has no Letter.
		var wall = new GameObject("Wall") { layer = 6 };
		wall.transform.position = new(0, 1, 3);
		wall.AddComponent<Collider>();
		Play("aim L", "aim DropoffL", "aim L", "aim Wall");
		// Build's frame and one frame per aim give times 2/60 to 5/60 s, printed as 0.03, 0.05,
		// 0.07 and 0.08.
		Assert.Contains("prompt: [E] Grab Letter\n[0.05] prompt: none\n[0.07] prompt: [E] Grab Letter\n[0.08] prompt: none\n", log.ToString());
	}

	[Fact]
	public void ETethersTheAimedLetterAndEAgainDropsIt()
	{
		Play("aim L", "e", "wait .1");
		Assert.Equal(Get<Rigidbody>("L"), Get<SpringJoint>("Player").connectedBody);
		// About 0.5, the radius of L's default collider.
		Assert.InRange(Get<SpringJoint>("Player").connectedAnchor.magnitude, .49f, .51f);
		// From the player at (0, 1, 0) to L at (-4, 3, 6).
		Assert.Contains("tether: (0.0, 1.0, 0.0) to (-4.0, 3.0, 6.0)", log.ToString());
		Assert.False(Example.Find("Prompt").activeSelf);
		Play("e", "wait .1");
		Assert.Null(Get<SpringJoint>("Player").connectedBody);
		Assert.EndsWith("tether: none\n", log.ToString());
	}

	[Fact]
	public void AClickThrowsAProjectileAlongTheAimThatLasts20Seconds()
	{
		Play("aim L", "click");
		var velocity = Get<Rigidbody>("Projectile(Clone)").velocity;
		// _projectileForce is 1000, and the stub's AddForce turns that into 1000 * 0.02 / 1 = 20
		// for a mass of 1, the speed expected here.
		Assert.InRange(Vector3.Dot(velocity, Camera.main.transform.forward), 19.9f, 20.1f);
		Play("wait 19.9");
		Assert.NotNull(Example.Find("Projectile(Clone)"));
		Play("wait .2");
		Assert.Null(Example.Find("Projectile(Clone)"));
	}

	[Fact]
	public void AProjectileCutsTheRopeOfTheLetterItHitsAndNoneOfALetterWithout()
	{
		// H loses its rope reference, so a hit on it must leave its rope in place and write
		// nothing to the error output.
		Engine.Set(Get<Letter>("H"), "_rope", null);
		Play("aim L", "click", "aim H", "click", "wait .5");
		Assert.EndsWith("on ropes: A U G H\n", log.ToString());
		Assert.Empty(errors.ToString());
	}

	[Fact]
	public void ARopeLineRunsFromItsLetterToItself()
	{
		Play("move L -4 2 5");
		var line = Get<LineRenderer>("RopeL");
		Assert.Equal((At("L"), At("RopeL")), (line.GetPosition(0), line.GetPosition(1)));
	}

	[Fact]
	public void DeliveringALetterRemovesItAndItsHologramAndCalCountsWhatIsLeft()
	{
		// Seven seconds let the intro finish; L is then moved onto its dropoff at (-4, 1, -6).
		Play("wait 7", "aim L", "e", "move L -4 1 -6", "wait 3");
		Assert.InRange(At("Panel").y, -1, 1);
		Assert.Null(Example.Find("L") ?? Example.Find("HologramL"));
		Assert.Null(Get<SpringJoint>("Player").connectedBody);
		Assert.Contains("delivered: L\n", log.ToString());
		Assert.Contains("Cal: That's the letter L! Just 4 to go.", log.ToString());
	}

	[Fact]
	public void ADropoffIgnoresOtherLettersAndADeliveryKeepsTheHoldOnAnother()
	{
		// A is tethered while L is first put on A's dropoff at x -2, which must ignore it, then on
		// its own at x -4.
		Play("aim A", "e", "move L -2 1 -6", "move L -4 1 -6");
		Assert.EndsWith("delivered: L\n", log.ToString());
		Assert.Equal(Get<Rigidbody>("A"), Get<SpringJoint>("Player").connectedBody);
	}

	[Fact]
	public void CalThanksThePlayerForTheWordThenTheGameQuitsOnceThePanelIsAway()
	{
		for (int i = 0; i < 5; i++)
			Play($"move {"LAUGH"[i]} {i * 2 - 4} 1 -6", "wait 4.5");
		Assert.Contains("Cal: Thank you, thank you, thank you! I will cherish this word forever!", log.ToString());
		Assert.False(Engine.HasQuit);
		Play("wait 1");
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void APlayerBelowMinus20IsPutBackAtTheStart()
	{
		// -19 is above the -20 limit and -21 below it, which sends the player back to (0, 1, 0).
		Play("move Player 3 -19 0");
		Assert.Equal(-19, At("Player").y);
		Play("move Player 3 -21 0");
		Assert.Equal(new(0, 1, 0), At("Player"));
	}

	[Fact]
	public void ARotatorTurnsItsDegreesASecond()
	{
		var hologram = Example.Find("HologramL").transform;
		float before = hologram.eulerAngles.y;
		Play("wait 1");
		// Sixty frames at the 90 degrees a second Build gives the rotator.
		Assert.InRange(hologram.eulerAngles.y - before, 89.9f, 90.1f);
	}

	[Fact]
	public void TheCameraTakesThePlayersPosition()
	{
		Play("move Player 3 1 2");
		Assert.Equal(new(3, 1, 2), At("Camera"));
	}
}
