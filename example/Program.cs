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
	}
}
