// Buying, fitting, turning and building, part info, parts knocked loose, the eyes and the fade
// text: all by mouse input alone.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game with Play's clicks, drags, strokes and pointer moves, then checks
/// parts, credits and windows.
/// </summary>
public class MouseTests
{
	static FadeText[] FadeTexts()
	{
		// Returns every FadeText under the main canvas; the tests take the last one as the newest.
		return Ship.inst.mainCanvas.GetComponentsInChildren<FadeText>();
	}

	[Fact]
	public void ClickBuysAPartOnlyWithCreditsAndNeverCargoOrBoughtParts()
	{
		var ship = Play.NewGame();
		var thruster = Play.Part("Thruster");
		// One click buys the thruster, worth 1; the credits fall to 0, and the fade text reads "-
		// $ 1 " with a trailing space.
		Play.Click(thruster.transform.position);
		Assert.True(thruster.isBought);
		Assert.Equal(0, ship.credits);
		Assert.Equal("- $ 1 ", FadeTexts().Single().text.text);

		var gas = Play.Part("Gas Bladder");
		ship.credits = 2;
		// The bladder's worth of 3 is above the 2 credits, so the click only shows the price "$ 3"
		// in the deny colour.
		Play.Click(gas.transform.position);
		Assert.False(gas.isBought);
		Assert.Equal(2, ship.credits);
		var deny = FadeTexts().Last();
		Assert.Equal("$ 3", deny.text.text);
		Assert.Equal(ship.denyColor.r, deny.color.r);

		// With 20 credits, clicks on the bought thruster, the home dock's crate and a bladder set
		// to noBlobConnect all leave the credits at 20.
		ship.credits = 20;
		Play.Click(thruster.transform.position);
		Play.Click(ship.phaseList[0].GetComponentInChildren<ShipComp>().transform.position);
		gas.noBlobConnect = true;
		Play.Click(gas.transform.position);
		Assert.Equal(20, ship.credits);
	}

	[Fact]
	public void DraggedPartsFitOnBlocksAndComeOffAgain()
	{
		var ship = Play.NewGame();
		var gas = Play.Part("Gas Bladder");
		var start = gas.transform.position;
		// The unbought bladder, dropped on a cell, goes back to where it started and stays off the
		// ship.
		Play.Drag(start, Play.Cell(-1, 0));
		Assert.Equal(start, gas.transform.position);
		Assert.Null(gas.ship);

		var thruster = Play.Part("Thruster");
		// Dragging the thruster buys it and fits it on block (-1, 0); thrust 1 gives speed 2, and
		// with no cargo the status asks about it, yet Jump stays pressable.
		Play.Drag(thruster.transform.position, Play.Cell(-1, 0));
		Assert.Same(ship, thruster.ship);
		Assert.Same(ship.blobBlocks[new Vector2(-1, 0)], thruster.blobBlock);
		Assert.Equal(1, ship.thrust);
		Assert.Equal(2f, ship.speed);
		Assert.Equal("No cargo loaded?", Play.JumpPanel.statusText.text);
		Assert.True(Play.JumpPanel.jumpButton.interactable);

		var crate = ship.phaseList[0].GetComponentInChildren<ShipComp>();
		// Loading the crate on cell (0, -1) sets the status to ready and the haul to the crate's
		// worth.
		Play.Drag(crate.transform.position, Play.Cell(0, -1));
		Assert.Contains(crate, ship.shipComps);
		Assert.Equal("Ready to jump", Play.JumpPanel.statusText.text);
		Assert.Equal("$ " + crate.worth, Play.ShipPanel.haulText.text);

		// Dropped at cell (-3, 3), away from the blocks, the thruster comes off, thrust falls to 0
		// and the status reads "No thrust!".
		Play.Drag(thruster.transform.position, Play.Cell(-3, 3));
		Assert.Null(thruster.ship);
		Assert.DoesNotContain(thruster, ship.shipComps);
		Assert.Equal(0, ship.thrust);
		Assert.Equal("No thrust!", Play.JumpPanel.statusText.text);

		// A part that also covers a cell with no block does not fit, and takes no block.
		thruster.colliders[new Vector2(0, -30)] = thruster.GetComponent<Collider2D>();
		Play.Drag(thruster.transform.position, Play.Cell(-1, 0));
		Assert.Null(thruster.ship);
		Assert.Null(ship.blobBlocks[new Vector2(-1, 0)].connectedShipComp);
	}

	[Fact]
	public void RightDragTurnsAPartAndAGasPartGrowsTheShipToItsLimit()
	{
		var ship = Play.NewGame();
		var gas = Play.Part("Gas Bladder");
		var above = gas.transform.position + new Vector3(0, 40, 0);
		// A right-button stroke from the bladder to a point 40 above turns it to -90 degrees about
		// z and leaves the block count at 6.
		Play.Stroke(1, 0, gas.transform.position, above);
		Assert.Equal(-90f, gas.transform.eulerAngles.z, 1);
		Assert.Equal(6, ship.blobBlocks.Count);

		// A right stroke over cells (3.1, 0), (-2, 0.2) and (2, 1) adds blocks at (3, 0) and (-2,
		// 0), taking the count to 8.
		Play.Stroke(1, 0, gas.transform.position, Play.Cell(3.1f, 0), Play.Cell(-2, 0.2f), Play.Cell(2, 1));
		Assert.Equal(8, ship.blobBlocks.Count);
		Assert.True(ship.blobBlocks.ContainsKey(new Vector2(3, 0)));
		Assert.True(ship.blobBlocks.ContainsKey(new Vector2(-2, 0)));
	}

	[Fact]
	public void DragOnABlockPaintsBlocksToTheLimitAndRightDragRemovesIt()
	{
		var ship = Play.NewGame();
		var edge = ship.blobBlocks[new Vector2(2, 0)];
		// A left stroke from the edge block at (2, 0) paints blocks through (3, 0) and (4, 0),
		// reaching 8 blocks, and no block goes to (5, 0).
		Play.Stroke(0, 0, edge.transform.position, Play.Cell(3, 0), Play.Cell(3.5f, 0.5f), Play.Cell(4, 0), Play.Cell(5, 0));
		Assert.Equal(8, ship.blobBlocks.Count);
		Assert.True(ship.blobBlocks.ContainsKey(new Vector2(4, 0)));
		Assert.False(ship.blobBlocks.ContainsKey(new Vector2(5, 0)));

		var end = ship.blobBlocks[new Vector2(4, 0)];
		// A right stroke from the block at (4, 0) takes it off the ship at once, and its object is
		// destroyed within 200 frames.
		Play.Stroke(1, 0, end.transform.position, Play.Cell(6, 2));
		Assert.Equal(7, ship.blobBlocks.Count);
		Engine.Frames(200);
		Assert.True(end == null);
	}

	[Fact]
	public void HoverShowsPartInfoAndAClickFocusesIt()
	{
		var ship = Play.NewGame();
		var turret = Play.Part("Turret");
		var info = InfoWindow.inst;
		var circle = SelectCircle.inst;
		Assert.False(info.gameObject.activeSelf);
		// Hovering over the turret opens the info window with its name, "Cost", "$ 5", threat 3
		// and mass 1; the gas and thrust rows are hidden, the window is 95 high, and the select
		// circle sits at the pointer in focusColor.
		Play.MouseAt(turret.transform.position);
		Engine.Frames(2);
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal(new[] { "Turret", "Cost", "$ 5", "3", "1" }, new[] { info.titleText, info.worthDescText, info.worthText, info.threatText, info.massText }.Select(x => x.text));
		Assert.False(info.gasText.transform.parent.gameObject.activeSelf);
		Assert.False(info.thrustText.transform.parent.gameObject.activeSelf);
		Assert.Equal(95f, info.GetComponent<RectTransform>().sizeDelta.y);
		Assert.Equal(Input.mousePosition, circle.transform.position);
		Assert.Equal(circle.focusColor, circle.GetComponent<Image>().color);

		var crate = ship.phaseList[0].GetComponentInChildren<ShipComp>();
		Play.MouseAt(crate.transform.position);
		Engine.Frames(2);
		// Over cargo the worth row is labelled "Worth"; over empty space the window closes and the
		// circle turns normalColor.
		Assert.Equal("Worth", info.worthDescText.text);
		var empty = crate.transform.position + new Vector3(0, 100, 0);
		Play.MouseAt(empty);
		Engine.Frames(2);
		Assert.False(info.gameObject.activeSelf);
		Assert.Equal(circle.normalColor, circle.GetComponent<Image>().color);

		// After a click focuses the turret, its info stays shown when the pointer moves away.
		Play.Click(turret.transform.position);
		Assert.Same(turret, circle.focus);
		Play.MouseAt(empty);
		Engine.Frames(2);
		Assert.Same(turret, info.comp);
		Assert.True(info.gameObject.activeSelf);
	}

	[Fact]
	public void APartPushedFarFromItsBlockDropsOff()
	{
		var ship = Play.NewGame();
		var crate = ship.phaseList[0].GetComponentInChildren<ShipComp>();
		Play.Drag(crate.transform.position, Play.Cell(1, -1));
		Assert.Same(ship, crate.ship);
		// Pushed 10 up, the crate stays; pushed 30 further across, about 31.6 from where it sat,
		// it drops off and frees its block.
		crate.transform.position += new Vector3(0, 10, 0);
		Engine.Frame();
		Assert.Same(ship, crate.ship);
		crate.transform.position += new Vector3(30, 0, 0);
		Engine.Frame();
		Assert.Null(crate.ship);
		Assert.Null(ship.blobBlocks[new Vector2(1, -1)].connectedShipComp);
	}

	[Fact]
	public void EyesFollowThePointerAndTheLidShowsWhilePressed()
	{
		var ship = Play.NewGame();
		var eye = ship.blobBlocks[Vector2.zero].connectedShipComp;
		var pupil = eye.GetComponentInChildren<EyeBallPupil>();
		var lid = eye.GetComponentInChildren<EyeBallLid>().GetComponent<SpriteRenderer>();
		// With the pointer 100 to the right and button 0 held, the pupil moves more than 15 right
		// of the eye and the lid shows; releasing the button hides the lid.
		Play.MouseAt(eye.transform.position + new Vector3(100, 0, 0));
		Input.Hold(0, true);
		Engine.Frame();
		Assert.True(pupil.transform.position.x > eye.transform.position.x + 15);
		Assert.True(lid.enabled);
		Input.Hold(0, false);
		Engine.Frame();
		Assert.False(lid.enabled);
	}

	[Fact]
	public void FadeTextRisesFadesAndGoes()
	{
		Play.NewGame();
		Play.Click(Play.Part("Thruster").transform.position);
		var fade = FadeTexts().Single();
		var (y, alpha) = (fade.transform.position.y, fade.text.color.a);
		// After 60 frames the text has risen and faded, and 150 frames later it is destroyed.
		Engine.Frames(60);
		Assert.True(fade.transform.position.y > y);
		Assert.True(fade.text.color.a < alpha);
		Engine.Frames(150);
		Assert.True(fade == null);
	}
}
