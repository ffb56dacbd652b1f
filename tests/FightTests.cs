// Selling at the docks, pirates, the turret and damage, and their rules.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a new game through Play and drives it with mouse drags, button presses and
/// whole engine frames.
/// </summary>
public class FightTests
{
	/// <summary>
	/// A new game with the thruster and a crate from the home dock aboard.
	/// </summary>
	static (Ship, ShipComp) Loaded(int seed = 1)
	{
		var ship = Play.NewGame(seed: seed);
		// Drags the thruster from its stand onto the block at cell (-1, 0), so the ship has thrust
		// before any jump.
		Play.Drag(Play.Part("Thruster").transform.position, Play.Cell(-1, 0));
		// The first ShipComp under the home dock, phaseList[0], is the crate that is loaded on
		// cell (0, -1).
		var crate = ship.phaseList[0].GetComponentInChildren<ShipComp>();
		Play.Drag(crate.transform.position, Play.Cell(0, -1));
		return (ship, crate);
	}

	static void JumpAhead(Ship ship)
	{
		// Jump starts the trip, and Forward, as the jump tests expect, lands the ship at the next
		// entry of phaseList at once.
		Play.Press(ship.playWindows, "Jump");
		Play.Press(ship.playWindows, "Forward");
	}

	static Vector3 SellZone(GameObject dock)
	{
		// The sell zone is the dock's circle, so its centre is the dock position plus the collider
		// offset, which the scene sets to (-60, -120).
		return dock.transform.position + (Vector3)dock.GetComponent<CircleCollider2D>().offset;
	}

	[Fact]
	public void DocksBuyCratesFromOtherDocksAndBoughtPartsAtHalf()
	{
		var (ship, crate) = Loaded();
		var gas = Play.Part("Gas Bladder");
		// Three credits pay for the gas bladder, worth 3 in the scene, so the drag onto cell (1,
		// -1) buys it and fits it.
		ship.credits = 3;
		Play.Drag(gas.transform.position, Play.Cell(1, -1));
		Assert.Same(ship, gas.ship);
		// With pirates off in every phase, nothing blocks the four jumps from home through the
		// three phases to the far dock at phaseList[4].
		ship.phaseList.ForEach(x => { if (x.GetComponent<Phase>()) x.GetComponent<Phase>().isPirates = false; });
		for (int i = 0; i < 4; i++)
		{
			JumpAhead(ship);
		}
		var farDock = ship.phaseList[4];
		Engine.Frames(300);

		Play.Drag(gas.transform.position, SellZone(farDock));
		Assert.True(gas == null);
		// The bladder, bought for 3, sells for 2 here, and the fade text reads "+ $ 2".
		Assert.Equal(2, ship.credits);
		Assert.Same(ship.sellSound, CameraControls.inst.soundEffects.lastPlayed);
		Assert.Equal("+ $ 2", ship.mainCanvas.GetComponentsInChildren<FadeText>().Last().text.text);

		Play.Drag(crate.transform.position, SellZone(farDock));
		Assert.True(crate == null);
		// The crate from the home dock adds 3, taking the credits from 2 to 5.
		Assert.Equal(5, ship.credits);

		// Neither the far dock's own cargo nor an unbought turret placed straight into the zone
		// sells: after two frames both still exist, the credits stay at 5 and noSound is the last
		// clip played.
		var own = farDock.GetComponentInChildren<ShipComp>();
		Play.Drag(own.transform.position, SellZone(farDock));
		var unbought = Play.Part("Turret");
		unbought.transform.position = SellZone(farDock);
		Engine.Frames(2);
		Assert.True(own && unbought);
		Assert.Equal(5, ship.credits);
		Assert.Same(ship.noSound, CameraControls.inst.soundEffects.lastPlayed);
	}

	[Fact]
	public void APirateGrabsAPartAndVanishesWithItWhileTheJumpStaysBlocked()
	{
		// With seed 4, the test expects the pirate at phase 1 to grab the crate and leave with it.
		var (ship, crate) = Loaded(seed: 4);
		JumpAhead(ship);
		var phase = ship.phaseList[1];
		var pirate = phase.GetComponentInChildren<PirateDriver>();
		// Runs up to 3000 frames and stops once the pirate is destroyed; while the pirate lives,
		// the status must read "Jump blocked!".
		for (int i = 0; i < 3000 && pirate; i++)
		{
			Engine.Frame();
			Assert.True(pirate == null || Play.JumpPanel.statusText.text == "Jump blocked!");
			// Once the pirate holds a grab joint, its target must be the crate, and the crate must
			// be off the ship's part list.
			if (pirate && pirate.grabJoint)
			{
				Assert.Same(crate, pirate.targetComp);
				Assert.DoesNotContain(crate, ship.shipComps);
			}
		}
		Assert.True(pirate == null && crate == null);
		// No DestroyEmitter appears under the phase, so the pirate and the crate leave without an
		// explosion.
		Assert.Null(phase.GetComponentInChildren<DestroyEmitter>());
		// The status returns to "Ready to jump" only after one more frame.
		Engine.Frame();
		Assert.Equal("Ready to jump", Play.JumpPanel.statusText.text);
		Assert.True(Play.JumpPanel.jumpButton.interactable);
	}

	[Fact]
	public void PiratesComeByJumpAndWorthAndNeverTakeTheLastEye()
	{
		var (ship, crate) = Loaded();
		var phase = ship.phaseList[2].GetComponent<Phase>();
		var eye = ship.blobBlocks[Vector2.zero].connectedShipComp;
		var thruster = ship.GetComponentInChildren<Thruster>().GetComponent<ShipComp>();
		Assert.True(phase.AllowJump());
		eye.worth = 20;
		// The counts are totals after each Trigger, so with the eye worth 20 the three calls add
		// 1, 2 and 5 pirates, one for each jump made.
		foreach (var (jumps, count) in new[] { (1, 1), (2, 3), (5, 8) })
		{
			ship.numberJumps = jumps;
			phase.Trigger();
			Assert.Equal(count, phase.GetComponentsInChildren<PirateDriver>().Length);
		}
		Assert.False(phase.AllowJump());
		Engine.Frame();

		var driver = phase.GetComponentInChildren<PirateDriver>();
		Assert.True(driver.IsLastEye(eye));
		Assert.False(driver.IsLastEye(thruster));
		driver.targetComp = eye;
		// A pirate never takes the last eye: after the stay message the eye is still aboard and
		// connectable, and no grab joint exists.
		driver.OnTriggerStay2D(eye.GetComponent<Collider2D>());
		Assert.Same(ship, eye.ship);
		Assert.False(eye.noBlobConnect);
		Assert.Null(driver.grabJoint);
		// The thruster entering the trigger is taken off the ship and becomes the target, while
		// the crate entering next stays aboard.
		driver.OnTriggerEnter2D(thruster.GetComponent<Collider2D>());
		Assert.Null(thruster.ship);
		Assert.Same(thruster, driver.targetComp);
		driver.OnTriggerEnter2D(crate.GetComponent<Collider2D>());
		Assert.Same(ship, crate.ship);

		// Destroying every part under the phase removes all the pirates, and one frame later the
		// jump is allowed again.
		foreach (var pirate in phase.GetComponentsInChildren<ShipComp>())
		{
			Object.Destroy(pirate.gameObject);
		}
		Engine.Frame();
		Assert.True(phase.AllowJump());
	}

	[Fact]
	public void TheTurretShootsTheNearestPirateWhichExplodes()
	{
		var (ship, crate) = Loaded();
		// Five credits buy the turret, worth 5, which is dragged onto cell (2, 1).
		ship.credits = 5;
		Play.Drag(Play.Part("Turret").transform.position, Play.Cell(2, 1));
		var turret = ship.GetComponentInChildren<Turret>();
		Assert.NotNull(turret);
		JumpAhead(ship);
		var phase = ship.phaseList[1];
		var pirate = phase.GetComponentInChildren<PirateDriver>().GetComponentInParent<ShipComp>();
		float shot = turret.lastFire;
		DestroyEmitter emitter = null;
		// Runs up to 1200 frames, until a DestroyEmitter appears under the phase; each new shot
		// must come at least 1 after the last in lastFire and must aim at the single pirate.
		for (int i = 0; i < 1200 && !emitter; i++)
		{
			Engine.Frame();
			if (turret.lastFire != shot)
			{
				Assert.True(turret.lastFire - shot >= 1f);
				Assert.Same(pirate, turret.lastTarget);
				shot = turret.lastFire;
			}
			emitter = phase.GetComponentInChildren<DestroyEmitter>();
		}
		Assert.True(pirate == null);
		Assert.NotNull(emitter);
		// The smoke has stopped 150 frames after the explosion, and the emitter itself is gone 400
		// frames after that.
		Engine.Frames(150);
		Assert.False(emitter.smoke.isPlaying);
		Engine.Frames(400);
		Assert.True(emitter == null);
	}

	[Fact]
	public void DamageCountsFromThreeBreaksPastMaxDamageAndLifeTimeEndsQuietly()
	{
		var (ship, crate) = Loaded();
		float damage = crate.damage;
		// A hit below 3 leaves the damage as it was, while a hit of 1000 counts in full and the
		// crate stays aboard.
		crate.DoDamage(2.9f);
		Assert.Equal(damage, crate.damage);
		crate.DoDamage(1000);
		Assert.Equal(damage + 1000, crate.damage);
		Assert.Same(ship, crate.ship);

		// With the limit set 3 above the current damage, the first hit of 3 reaches it exactly and
		// the crate stays; the second hit passes it, the crate leaves the ship, is destroyed a
		// frame later and leaves one DestroyEmitter.
		crate.maxDamage = crate.damage + 3;
		crate.DoDamage(3);
		Assert.Same(ship, crate.ship);
		crate.DoDamage(3);
		Assert.DoesNotContain(crate, ship.shipComps);
		Engine.Frame();
		Assert.True(crate == null);
		var emitters = ship.otherObjectsContainer.GetComponentsInChildren<DestroyEmitter>();
		Assert.Single(emitters);

		var turret = Play.Part("Turret");
		var gas = Play.Part("Gas Bladder");
		// The bladder starts 10 above the turret and falls onto it: at speed 9 neither is hurt,
		// while at speed 30 both take the same damage, equal to the relative speed of the contact.
		foreach (var (speed, hurt) in new[] { (9f, false), (30f, true) })
		{
			gas.transform.position = turret.transform.position + new Vector3(0, 10, 0);
			gas.body.velocity = new Vector2(0, -speed);
			Engine.Frames(20);
			Assert.Equal(hurt, turret.damage > 0 && gas.damage == turret.damage);
		}
		Assert.Equal(gas.lastCollision.relativeVelocity.magnitude, turret.damage, 3);

		// A lifeTime of 1 runs out within 70 frames, and the bladder goes without adding a
		// DestroyEmitter.
		gas.lifeTime = 1;
		Engine.Frames(70);
		Assert.True(gas == null);
		Assert.Equal(emitters, ship.otherObjectsContainer.GetComponentsInChildren<DestroyEmitter>());
	}
}
