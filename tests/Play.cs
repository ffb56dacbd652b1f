// Plays the host's part for the tests: a fresh scene, frames, the mouse and the UI buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>
	/// Loads the scene, runs its first frame and, unless told not to, presses Start.
	/// </summary>
	public static Ship NewGame(bool start = true, int seed = 1)
	{
		MainScene.Register();
		Random.InitState(seed);
		Time.timeScale = 1f;
		Engine.Load(MainScene.Name);
		Engine.Frame();
		if (start)
		{
			Press(Ship.inst.optionsWindow, "Start");
			Engine.Frames(2);
		}
		return Ship.inst;
	}

	public static Button Button(GameObject window, string name)
	{
		return window.GetComponentsInChildren<Button>().First(x => x.gameObject.name == name);
	}

	public static void Press(GameObject window, string name)
	{
		Button(window, name).Click();
		Engine.Frame();
	}

	public static ShipWindow ShipPanel
	{
		get { return Ship.inst.playWindows.GetComponentInChildren<ShipWindow>(); }
	}

	public static JumpWindow JumpPanel
	{
		get { return Ship.inst.playWindows.GetComponentInChildren<JumpWindow>(); }
	}

	/// <summary>
	/// Puts the mouse over a world point.
	/// </summary>
	public static void MouseAt(Vector3 world)
	{
		var screen = Camera.main.WorldToScreenPoint(world);
		Input.SetMouse(new Vector3(screen.x, screen.y, 0));
	}

	public static void Click(Vector3 world, int button = 0)
	{
		Stroke(button, 0, world);
	}

	/// <summary>
	/// Presses over the first point, moves to each other point a frame at a time, waits, lets go.
	/// </summary>
	public static void Stroke(int button, int hold, params Vector3[] points)
	{
		MouseAt(points[0]);
		Engine.Frame();
		Input.Hold(button, true);
		Engine.Frame();
		foreach (var point in points.Skip(1))
		{
			MouseAt(point);
			Engine.Frame();
		}
		Engine.Frames(hold);
		Input.Hold(button, false);
		Engine.Frame();
	}

	public static void Drag(Vector3 from, Vector3 to, int button = 0)
	{
		Stroke(button, 60, from, to);
	}

	/// <summary>
	/// Where a grid cell of the ship is now.
	/// </summary>
	public static Vector3 Cell(float x, float y)
	{
		return Ship.inst.transform.position + new Vector3(x * 10, y * 10, 0);
	}

	public static ShipComp Part(string name)
	{
		return Ship.inst.otherObjectsContainer.GetComponentsInChildren<ShipComp>().First(x => x.textName == name);
	}
}
