// The host's part: loads the scene, runs frames, feeds the mouse and presses the UI buttons,
// then prints what the ship, jump and talk panels show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	static Button Find(GameObject window, string name)
	{
		return window.GetComponentsInChildren<Button>().First(x => x.gameObject.name == name);
	}

	static void Print(string when)
	{
		var ship = Ship.inst.playWindows.GetComponentInChildren<ShipWindow>();
		var jump = Ship.inst.playWindows.GetComponentInChildren<JumpWindow>();
		var talk = Ship.inst.talkWindow;
		Console.WriteLine("== " + when);
		Console.WriteLine("ship: nebulous " + ship.nebulousText.text + ", size " + ship.sizeText.text + ", credits " + ship.creditsText.text
			+ ", haul " + ship.haulText.text + ", threat " + ship.threatText.text + ", mass " + ship.massText.text
			+ ", thrust " + ship.thrustText.text + ", speed " + ship.speedText.text + ", days " + ship.daysText.text);
		Console.WriteLine("jump: " + jump.statusText.text + " [Jump " + (jump.jumpButton.interactable ? "on" : "off")
			+ ", Forward " + (jump.forwardButton.interactable ? "on" : "off") + "]");
		Console.WriteLine("talk: " + talk.titleBox.text + " | " + talk.talkTextBox.text.Replace("\n", " / "));
	}

	public static void Main()
	{
		MainScene.Register();
		UnityEngine.Random.InitState(1);
		Engine.Load(MainScene.Name);
		Engine.Frame();
		Find(Ship.inst.optionsWindow, "Start").Click();
		Engine.Frames(2);
		Print("a new game");

		// Buy the thruster, fit it on a free block, then fit a crate from the dock.
		var thruster = Ship.inst.otherObjectsContainer.GetComponentsInChildren<ShipComp>().First(x => x.textName == "Thruster");
		Click(thruster.transform.position);
		Drag(thruster.transform.position, Ship.inst.blobBlocks[new Vector2(-1, 0)].transform.position);
		var crate = Ship.inst.phaseList[0].GetComponentsInChildren<ShipComp>().First(x => x.isCargo);
		Drag(crate.transform.position, Ship.inst.blobBlocks[new Vector2(0, -1)].transform.position);
		Print("thruster bought and fitted, a crate aboard");

		// Jump to the first phase, and print the panels on the way and on arrival.
		Find(Ship.inst.playWindows, "Jump").Click();
		Engine.Frames(60);
		Print("on the way");
		int frames = 0;
		while (Ship.inst.nextJumpPoint != null && frames++ < 3000)
		{
			Engine.Frame();
		}
		Engine.Frame();
		Print("at the first phase after " + frames + " frames");
	}

	static void MouseAt(Vector3 world)
	{
		var screen = Camera.main.WorldToScreenPoint(world);
		Input.SetMouse(new Vector3(screen.x, screen.y, 0));
		Engine.Frame();
	}

	static void Click(Vector3 world)
	{
		MouseAt(world);
		Input.Hold(0, true);
		Engine.Frame();
		Input.Hold(0, false);
		Engine.Frame();
	}

	static void Drag(Vector3 from, Vector3 to)
	{
		MouseAt(from);
		Input.Hold(0, true);
		Engine.Frame();
		for (int i = 1; i <= 20; i++)
		{
			MouseAt(from + (to - from) * (i / 20f));
		}
		Engine.Frames(60);
		Input.Hold(0, false);
		Engine.Frame();
	}
}
