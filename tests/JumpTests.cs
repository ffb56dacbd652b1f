// Jumps, the talk window, the game end, the camera, the skybox and the thrusters.
using System.Linq;
using UnityEngine;
using Xunit;

public class JumpTests
{
	/// <summary>
	/// A new game with the thruster bought and fitted: each jump costs 2 days.
	/// </summary>
	static Ship Fitted()
	{
		var ship = Play.NewGame();
		Play.Drag(Play.Part("Thruster").transform.position, Play.Cell(-1, 0));
		return ship;
	}

	static void Jump(Ship ship)
	{
		Play.Press(ship.playWindows, "Jump");
	}

	static void Forward(Ship ship)
	{
		Play.Press(ship.playWindows, "Forward");
	}

	[Fact]
	public void JumpTravelsDrainsDaysOverTheLastStretchAndArrivesAtAPhase()
	{
		var ship = Fitted();
		Jump(ship);
		// Pressing Jump shows a "Thoughts" text, sets the status and makes Forward pressable.
		Assert.Equal("Thoughts", ship.talkWindow.titleBox.text);
		Assert.StartsWith("Jump with your nebulous", ship.talkWindow.talkTextBox.text);
		Assert.Equal("Forrwarrrd~", Play.JumpPanel.statusText.text);
		Assert.True(Play.JumpPanel.forwardButton.interactable);

		var phase = ship.phaseList[1];
		bool drained = false;
		// Frames run until nextJumpPoint is null, which marks the arrival; more than 600 from the
		// phase the days stay at 31, and the loop records a frame with the days between 29.5 and
		// 30.5 as they drain over the last stretch.
		for (int i = 0; i < 3000 && ship.nextJumpPoint != null; i++)
		{
			float distance = phase.transform.position.x - ship.transform.position.x;
			Assert.True(distance < 600 || ship.days == 31f);
			drained |= ship.days < 30.5f && ship.days > 29.5f;
			Engine.Frame();
		}
		Engine.Frame();
		Assert.True(drained);
		// The days end at 31 - 2 = 29, and the phase title shows in the talk window.
		Assert.Equal(29f, ship.days);
		Assert.Equal(1, ship.currentPhase);
		Assert.Equal("The Outer Drift", ship.talkWindow.titleBox.text);
		// One pirate spawns at the first phase and blocks the next jump.
		Assert.Single(phase.GetComponentsInChildren<PirateDriver>());
		Assert.Equal("Jump blocked!", Play.JumpPanel.statusText.text);
		Assert.False(Play.JumpPanel.jumpButton.interactable);
	}

	[Fact]
	public void ForwardArrivesAtOnceAndTheFarDockTurnsTheShipRound()
	{
		var ship = Fitted();
		// Pirates are turned off so that each Forward arrives and the next Jump is allowed.
		ship.phaseList.ForEach(x => { if (x.GetComponent<Phase>()) x.GetComponent<Phase>().isPirates = false; });
		for (int jump = 1; jump <= 4; jump++)
		{
			Jump(ship);
			Forward(ship);
			Assert.Equal(jump, ship.currentPhase);
			// Each jump costs 2 days, leaving 29, 27, 25 and 23 after jumps one to four.
			Assert.Equal(31f - 2 * jump, ship.days);
		}
		var farDock = ship.phaseList[4];
		// At the far dock there are 8 cargo parts, the ship has stopped, jumpDirection is -1 and
		// the ship's target joint aims at the far docking point.
		Assert.Equal(8, farDock.GetComponentsInChildren<ShipComp>().Count(x => x.isCargo));
		Assert.False(ship.isJumping);
		Assert.Equal(-1, ship.jumpDirection);
		Assert.Equal((Vector2)ship.toDockingPoint.transform.position, ship.GetComponent<TargetJoint2D>().target);

		// The next jump heads back and arrives at phase 3.
		Jump(ship);
		Forward(ship);
		Assert.Equal(3, ship.currentPhase);
	}

	[Fact]
	public void TalkWindowPagesLongTextsBySevenLines()
	{
		var ship = Play.NewGame();
		var talk = ship.talkWindow;
		// Fifteen lines make pages of 7, 7 and 1, and each full page ends with a trailing newline.
		talk.SetText(string.Join("\n", Enumerable.Range(1, 15)));
		Assert.Equal("1\n2\n3\n4\n5\n6\n7\n", talk.talkTextBox.text);
		Assert.False(talk.upButton.gameObject.activeSelf);

		Play.Press(talk.gameObject, "Down");
		Play.Press(talk.gameObject, "Down");
		Assert.Equal("15", talk.talkTextBox.text);
		Assert.False(talk.downButton.gameObject.activeSelf);

		Play.Press(talk.gameObject, "Up");
		Assert.Equal("8\n9\n10\n11\n12\n13\n14\n", talk.talkTextBox.text);
		Assert.True(talk.upButton.gameObject.activeSelf);
		Assert.True(talk.downButton.gameObject.activeSelf);
	}

	[Fact]
	public void DaysRunningOutEndTheGameWithStarsForTheTotal()
	{
		// The end text gives the total as credits plus 1; totals of 10, 11, 50 and 51 give one,
		// two, four and five stars, so the star steps fall between 10 and 11 and between 50 and
		// 51.
		foreach (var (credits, stars) in new[] { (9, "★☆☆☆☆"), (10, "★★☆☆☆"), (49, "★★★★☆"), (50, "★★★★★") })
		{
			var ship = Fitted();
			ship.credits = credits;
			// With one day left and a jump costing 2, the game ends: time stops and the end window
			// opens.
			ship.days = 1;
			Jump(ship);
			Forward(ship);
			Engine.Frame();
			Assert.Equal(0f, Time.timeScale);
			var end = ship.endWindow.GetComponent<GameEnd>();
			Assert.True(end.gameObject.activeSelf);
			Assert.Equal("$ " + credits + " + $ 1 = $ " + (credits + 1), end.creditsText.text);
			Assert.Equal("Success: " + stars, end.starsText.text);
		}
	}

	[Fact]
	public void CameraSkyboxAndThrustersFollowTheJump()
	{
		var ship = Fitted();
		var skybox = ship.skybox;
		var thruster = ship.GetComponentInChildren<Thruster>();
		Assert.Same(skybox.mat, RenderSettings.skybox);
		// The skybox uses the material in RenderSettings, with a green value from 0.2 to 0.4;
		// after 600 idle frames the exhaust is off.
		Assert.InRange(skybox.mat.color.g, 0.2f, 0.4f);
		Engine.Frames(600);
		Assert.False(thruster.system.emission.enabled);

		Jump(ship);
		Engine.Frames(300);
		Assert.True(thruster.system.emission.enabled);
		// During the jump the exhaust is on, and the camera's x matches the ship's to one decimal
		// place.
		Assert.Equal(ship.transform.position.x, Camera.main.transform.position.x, 1);
		float angle = skybox.transform.eulerAngles.y;
		Engine.Frame();
		Assert.Equal(30f, skybox.movementSpeed);
		// At movementSpeed 30, one frame turns the skybox 30 / 60 = 0.5 degrees about y.
		Assert.Equal(angle + 30f / 60, skybox.transform.eulerAngles.y, 3);

		Forward(ship);
		Engine.Frames(900);
		// After arrival the camera settles on the phase, and the skybox slows to 6.
		Assert.Equal(ship.phaseList[1].transform.position.x, Camera.main.transform.position.x);
		Assert.Equal(6f, skybox.movementSpeed);
	}
}
