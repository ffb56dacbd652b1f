// Start a game, the pause menu, reset and exit, the ship and jump panels.
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SceneLoadStartsAGameAtTheHomeDock()
	{
		// Start is not pressed, so the state before the options window closes can be checked.
		var ship = Play.NewGame(start: false);

		Assert.Equal(6, ship.blobBlocks.Count);
		// Only gas is compared: the part on the origin block must carry the same gas as the eye
		// prefab.
		Assert.Equal(ship.eyePrefab.GetComponent<ShipComp>().gas, ship.blobBlocks[Vector2.zero].connectedShipComp.gas);
		Assert.Equal(0, ship.currentPhase);
		Assert.Equal(8, ship.phaseList[0].GetComponentsInChildren<ShipComp>().Count(x => x.isCargo));
		Assert.Equal(1, ship.credits);
		Assert.Equal(31f, ship.days);
		Assert.True(ship.optionsWindow.activeSelf);
		Assert.False(ship.playWindows.activeSelf);

		Play.Press(ship.optionsWindow, "Start");
		Assert.False(ship.optionsWindow.activeSelf);
		Assert.True(ship.playWindows.activeSelf);
	}

	[Fact]
	public void EscapeOpensThePauseMenuAndClosesIt()
	{
		var ship = Play.NewGame();
		// The first Escape press opens the menu and stops time; the second closes it and sets the
		// time scale back to 1.
		foreach (bool open in new[] { true, false })
		{
			Input.Hold(KeyCode.Escape, true);
			Engine.Frame();
			Input.Hold(KeyCode.Escape, false);
			Engine.Frame();
			Assert.Equal(open, ship.optionsWindow.activeSelf);
			Assert.Equal(open ? 0f : 1f, Time.timeScale);
		}
	}

	[Fact]
	public void ResetBuildsAFreshSceneAndExitQuits()
	{
		var ship = Play.NewGame();
		// Changing credits from the default 1 lets the later check prove the new ship did not keep
		// the old one's state.
		ship.credits = 7;
		Play.Press(ship.playWindows, "Menu");
		Play.Press(ship.optionsWindow, "Reset");
		Engine.Frame();

		// Unity's overloaded equality reports a destroyed object as equal to null, which a plain
		// null assertion would not see.
		Assert.True(ship == null);
		Assert.NotSame(ship, Ship.inst);
		Assert.Equal(1, Ship.inst.credits);
		Assert.Equal(1f, Time.timeScale);

		// Quit is cleared first so only the Exit press can set it.
		Engine.quit = false;
		Play.Press(Ship.inst.optionsWindow, "Exit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void PanelsShowANewGame()
	{
		Play.NewGame();
		var panel = Play.ShipPanel;

		// These values tie to the scene checks: 8 cargo parts, 6 blocks, 1 credit and 31 days.
		Assert.Equal(new[] { "8", "6", "$ 1", "$ 0", "0", "1", "0", "0.0", "31.0" },
			new[] { panel.nebulousText, panel.sizeText, panel.creditsText, panel.haulText, panel.threatText, panel.massText, panel.thrustText, panel.speedText, panel.daysText }.Select(x => x.text));
		Assert.Equal("No thrust!", Play.JumpPanel.statusText.text);
		Assert.False(Play.JumpPanel.jumpButton.interactable);
		Assert.False(Play.JumpPanel.forwardButton.interactable);
	}
}
