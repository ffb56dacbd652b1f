// Stand-in for the Unity scene and its prefabs, which are not in these sources: the same objects
// built in code with plain values, single-circle parts and no art.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
	public const string Name = "Main";

	public static void Register()
	{
		Engine.Register(Name, Build);
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool ui = false)
	{
		var go = new GameObject(name);
		if (ui)
		{
			go.AddComponent<RectTransform>();
		}
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	static CircleCollider2D Circle(GameObject go, float radius, bool trigger = false)
	{
		return Add<CircleCollider2D>(go, c => { c.radius = radius; c.isTrigger = trigger; });
	}

	/// <summary>
	/// A part: body, drag and connect joints, a circle of radius 4 and its ShipComp values.
	/// </summary>
	static ShipComp Part(string name, Transform parent, float x, float y, Action<ShipComp> set, float radius = 4, float mass = 1)
	{
		var go = Make(name, parent, x, y);
		Add<Rigidbody2D>(go, b => b.mass = mass);
		Add<TargetJoint2D>(go);
		Add<FixedJoint2D>(go);
		Circle(go, radius);
		return Add<ShipComp>(go, c => { c.textName = name; set(c); });
	}

	static GameObject Ui(string name, Transform parent)
	{
		return Make(name, parent, ui: true);
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		return Add<Text>(Ui(name, parent), t => t.text = text);
	}

	static Button Press(string name, Transform parent, Action onClick)
	{
		var button = Add<Button>(Ui(name, parent));
		Label("Label", button.transform, name);
		button.onClick.AddListener(onClick);
		return button;
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		return Add<ParticleSystem>(Make(name, parent));
	}

	static void Build()
	{
		// Prefabs
		var blobBlock = Make("Blob Block");
		Add<Rigidbody2D>(blobBlock);
		Circle(blobBlock, 5, true);
		Add<RelativeJoint2D>(blobBlock, j => j.enabled = false);
		Add<BlobBlock>(blobBlock);
		Particles("Blob Particles", blobBlock.transform);
		Engine.Prefab(blobBlock);

		var eye = Part("Eye", null, 0, 0, c => { c.gas = 8; c.isBought = true; });
		Add<EyeSprite>(eye.gameObject);
		var lid = Make("Lid", eye.transform);
		Add<SpriteRenderer>(lid, r => r.enabled = false);
		Add<EyeBallLid>(lid);
		var pupil = Make("Pupil", eye.transform);
		Add<SpriteRenderer>(pupil);
		Add<EyeBallPupil>(pupil);
		Engine.Prefab(eye.gameObject);

		var scrap = Engine.Prefab(Part("Scrap", null, 0, 0, c => { c.isCargo = true; c.worth = 1; }).gameObject);
		var normal = Engine.Prefab(Part("Cargo", null, 0, 0, c => { c.isCargo = true; c.worth = 3; }).gameObject);
		var precious = Engine.Prefab(Part("Precious Cargo", null, 0, 0, c => { c.isCargo = true; c.worth = 10; }).gameObject);

		var pirate = Part("Pirate", null, 0, 0, c => { c.isEnemy = true; c.maxDamage = 60; }, mass: 2);
		Add<SpriteRenderer>(pirate.gameObject);
		var driver = Make("Pirate Driver", pirate.transform);
		Circle(driver, 5, true);
		Add<PirateDriver>(driver);
		Engine.Prefab(pirate.gameObject);

		var bullet = Engine.Prefab(Part("Bullet", null, 0, 0, c => { c.lifeTime = 1.5f; c.maxDamage = 1; c.noBlobConnect = true; }, 1, 0.1f).gameObject);

		var emitter = Make("Destroy Emitter");
		Add<Rigidbody2D>(emitter);
		Add<DestroyEmitter>(emitter, d =>
		{
			d.smoke = Particles("Smoke", emitter.transform);
			d.sparks = Particles("Sparks", emitter.transform);
			d.blackSmoke = Particles("Black Smoke", emitter.transform);
		});
		Engine.Prefab(emitter);

		var fadeText = Ui("Fade Text", null);
		var fadeLabel = Add<Text>(fadeText);
		var fadeOutline = Add<Outline>(fadeText);
		Add<FadeText>(fadeText, f => { f.text = fadeLabel; f.outline = fadeOutline; });
		Engine.Prefab(fadeText);

		// Camera, sky and the world
		var camera = Make("Main Camera", null, 0, 0, -100);
		Add<Camera>(camera);
		var sound = Add<AudioSource>(camera);
		var skybox = Add<RandomSkyboxColor>(Make("Skybox"), s => s.mat = new Material());
		var others = Make("Other Objects");
		Add<World>(others);

		var homeDock = Make("Home Dock", null, 0, 0);
		var farDock = Make("Far Dock", null, 4000, 0);
		foreach (var dock in new[] { homeDock, farDock })
		{
			// The sell zone lies beside the dock, off the ship's path through the jump point.
			Circle(dock, 20, true).offset = new Vector2(-60, -120);
			Add<Dock>(dock, d => { d.scrapCargoPrefab = scrap; d.normalCargoPrefab = normal; d.preciousCargoPrefab = precious; });
		}
		var phases = new[]
		{
			Make("Phase 1", null, 1000, 0),
			Make("Phase 2", null, 2000, 0),
			Make("Phase 3", null, 3000, 0),
		};
		string[] titles = { "The Outer Drift", "Pirate Reach", "The Long Dark" };
		string[] intros =
		{
			"The home station is a speck behind you.\nOut here the gas is thin and cold.\n\nPirates lurk in the drift. They grab what they can reach and flee with it.\n\nKeep your cargo close, and keep your eye on the eye.",
			"Hulls drift past, stripped bare.\n\nMore pirates here. A turret would help.",
			"Nearly there. The far dock pays well for cargo from home.",
		};
		for (int i = 0; i < phases.Length; i++)
		{
			int n = i;
			Add<Phase>(phases[i], p => { p.piratePrefab = pirate.gameObject; p.titleText = titles[n]; p.introText = intros[n]; });
		}

		// Parts for sale near home
		var thruster = Part("Thruster", others.transform, -60, 50, c => { c.thrust = 1; c.worth = 1; });
		Add<Thruster>(thruster.gameObject, t => t.system = Particles("Exhaust", thruster.transform));
		Part("Gas Bladder", others.transform, -30, 50, c => { c.gas = 3; c.worth = 3; });
		var turret = Part("Turret", others.transform, 0, 50, c => { c.threat = 3; c.worth = 5; });
		Add<Turret>(turret.gameObject, t => t.bulletPrefab = bullet);

		// Canvas
		var canvas = Add<Canvas>(Ui("Canvas", null));
		var selectCircle = Ui("Select Circle", canvas.transform);
		Add<Image>(selectCircle);
		Add<SelectCircle>(selectCircle, s => { s.normalColor = new Color(1, 1, 1, 0.3f); s.focusColor = new Color(1, 0.8f, 0.2f); });

		var shipObject = Make("Ship");
		var body = Add<Rigidbody2D>(shipObject);
		Add<TargetJoint2D>(shipObject, j => { j.enabled = false; j.maxForce = 10000; j.frequency = 0.1f; });
		Add<FixedJoint2D>(shipObject);
		var ship = Add<Ship>(shipObject);

		var options = Ui("Options Window", canvas.transform);
		Add<OptionsMenu>(options);
		Press("Start", options.transform, ship.StartGame);
		Press("Reset", options.transform, ship.ResetGame);
		Press("Exit", options.transform, ship.Exit);

		var play = Ui("Play Windows", canvas.transform);
		var shipWindow = Ui("Ship Window", play.transform);
		Add<ShipWindow>(shipWindow, w =>
		{
			w.ship = ship;
			w.nebulousText = Label("Nebulous", shipWindow.transform);
			w.sizeText = Label("Size", shipWindow.transform);
			w.creditsText = Label("Credits", shipWindow.transform);
			w.haulText = Label("Haul", shipWindow.transform);
			w.threatText = Label("Threat", shipWindow.transform);
			w.massText = Label("Mass", shipWindow.transform);
			w.thrustText = Label("Thrust", shipWindow.transform);
			w.speedText = Label("Speed", shipWindow.transform);
			w.daysText = Label("Days", shipWindow.transform);
		});
		var jumpWindow = Ui("Jump Window", play.transform);
		var jump = Add<JumpWindow>(jumpWindow, w =>
		{
			w.statusText = Label("Status", jumpWindow.transform);
			w.jumpButton = Press("Jump", jumpWindow.transform, ship.Jump);
			w.forwardButton = Press("Forward", jumpWindow.transform, ship.FastForward);
		});
		Press("Menu", play.transform, ship.ToggleMenu);
		var talkWindow = Ui("Talk Window", play.transform);
		var talk = Add<TalkWindow>(talkWindow, t =>
		{
			t.titleBox = Label("Title", talkWindow.transform);
			t.talkTextBox = Label("Talk", talkWindow.transform);
			t.upButton = Press("Up", talkWindow.transform, t.UpText);
			t.downButton = Press("Down", talkWindow.transform, t.DownText);
		});
		var infoWindow = Ui("Info Window", play.transform);
		var stats = Ui("Stats", infoWindow.transform);
		Func<string, Text> row = name =>
		{
			var line = Ui(name, stats.transform);
			Label(name + " Label", line.transform, name);
			return Label(name + " Value", line.transform);
		};
		Add<InfoWindow>(infoWindow, w =>
		{
			w.titleText = Label("Title", infoWindow.transform);
			w.statBlock = stats;
			w.gasText = row("Gas");
			w.worthText = row("Cost");
			w.worthDescText = w.worthText.transform.parent.GetComponentInChildren<Text>();
			w.threatText = row("Threat");
			w.massText = row("Mass");
			w.thrustText = row("Thrust");
		});

		var end = Ui("End Window", canvas.transform);
		Add<GameEnd>(end, g =>
		{
			g.creditsText = Label("Credits", end.transform);
			g.finishText = Label("Finish", end.transform);
			g.starsText = Label("Stars", end.transform);
		});
		Press("Restart", end.transform, ship.ResetGame);
		end.SetActive(false);

		Add<CameraControls>(camera, c => { c.soundEffects = sound; c.lookAt = homeDock.transform; });

		ship.blobBlockPrefab = blobBlock;
		ship.eyePrefab = eye.gameObject;
		ship.otherObjectsContainer = others;
		ship.fromDockingPoint = Make("Home Docking Point", null, -10, 0);
		ship.toDockingPoint = Make("Far Docking Point", null, 3990, 0);
		ship.jumpButton = jump.jumpButton;
		ship.forwardButton = jump.forwardButton;
		ship.phaseList.AddRange(new[] { homeDock, phases[0], phases[1], phases[2], farDock });
		ship.body = body;
		ship.skybox = skybox;
		ship.buySound = new AudioClip();
		ship.denySound = new AudioClip();
		ship.collisionSound = new AudioClip();
		ship.sellSound = new AudioClip();
		ship.explosionSound = new AudioClip();
		ship.noSound = new AudioClip();
		ship.optionsWindow = options;
		ship.playWindows = play;
		ship.endWindow = end;
		ship.talkWindow = talk;
		ship.fadeTextPrefab = fadeText;
		ship.mainCanvas = canvas;
		ship.creditColor = new Color(0.4f, 1, 0.4f);
		ship.denyColor = new Color(1, 0.3f, 0.3f);
		ship.destroyEmitterPrefab = emitter;
	}
}
