/*
 * Moves the local Soldier by holding input over frames and checks his position, controller height,
 * sent stream, sounds and weapon pose. It covers walking, sprinting, crouching, jumping, head
 * room, falls, mouse look, weapon sway, and the map's ladder, lift and pickups. Before places the
 * Soldier in front of a named map object for the map-bound tests, and they then walk along +z into
 * it.
 */
using UnityEngine;
using Xunit;

public class SoldierMovingTests
{
	[Fact]
	public void TheSoldierWalksSprintsCrouchesAndJumps()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			FPScontroller fps = Game.On<FPScontroller>(me);
			CharacterController cc = Game.On<CharacterController>(me);
			float z = me.transform.position.z;
			// Thirty frames, one second, of up cover 2.5 to 3.5 m. With run pressed, the same 30
			// frames cover 6 to 9 m.
			game.Hold("up", 30);
			Assert.InRange(me.transform.position.z - z, 2.5f, 3.5f);
			game.Press("run");
			z = me.transform.position.z;
			game.Hold("up", 30);
			Assert.InRange(me.transform.position.z - z, 6f, 9f);
			game.Release("run");
			// A single crouch frame toggles crouching. The controller shrinks to 1.4, and the
			// stream sent for the Soldier carries his position, his rotation and 1.
			game.Hold("crouch", 1);
			game.Frames(10);
			Assert.Equal(1.4f, cc.height);
			Assert.Equal(new object[] { me.transform.position, me.transform.rotation, 1 }, PhotonCloud.streams[Game.On<PhotonView>(me)]);
			// A second crouch tap stands him back up to height 2.
			game.Hold("crouch", 1);
			game.Frames(10);
			Assert.Equal(2f, cc.height);
			float ground = me.transform.position.y;
			// With jump held he is more than 0.5 m up after 8 frames and back on the ground by
			// frame 48. He is still there 10 frames later, so holding the key does not jump again.
			game.Press("jump");
			game.Frames(8);
			Assert.True(me.transform.position.y > ground + 0.5f);
			game.Frames(40);
			Assert.Equal(ground, me.transform.position.y, 2);
			game.Frames(10);
			Assert.Equal(ground, me.transform.position.y, 2);
			game.Release("jump");
		}
	}

	[Fact]
	public void StandingUpNeedsHeadRoom()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			game.Hold("crouch", 1);
			game.Frames(10);
			// A 0.2 m thick roof sits 1.2 m above the crouched Soldier, so the tap to stand up
			// must leave the height at 1.4.
			GameObject roof = new GameObject("Roof");
			roof.transform.position = me.transform.position + new Vector3(0, 1.2f, 0);
			((BoxCollider)roof.AddComponent(typeof(BoxCollider))).size = new Vector3(4, 0.2f, 4);
			game.Hold("crouch", 1);
			game.Frames(10);
			Assert.Equal(1.4f, Game.On<CharacterController>(me).height);
		}
	}

	[Fact]
	public void AHighFallHurtsAndALowOneOnlyLands()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			// The Soldier gets 60 frames to settle before he is lifted.
			game.Frames(60);
			// A 9 m drop must show "+ 29" with fallDamage heard. The following 2 m drop leaves "+
			// 29" unchanged and plays land.
			me.transform.position = me.transform.position + new Vector3(0, 9, 0);
			game.Frames(60);
			Assert.True(game.Shows("+ 29"), game.Screen);
			Assert.Contains("fallDamage", AudioSource.heard);
			me.transform.position = me.transform.position + new Vector3(0, 2, 0);
			game.Frames(60);
			Assert.True(game.Shows("+ 29"), game.Screen);
			Assert.Contains("land", AudioSource.heard);
		}
	}

	[Fact]
	public void TheMouseTurnsTheSoldierUnlessTheCursorIsFree()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			Transform camera = Game.Below<Camera>(me).transform;
			// One unit on both mouse axes for 10 frames turns the yaw to 20 and the camera pitch
			// to 340, which is -20. That is 2 degrees per frame: 10 × 2 = 20.
			Input.SetAxis("MouseX", 1);
			Input.SetAxis("MouseY", 1);
			game.Frames(10);
			Input.SetAxis("MouseX", 0);
			Input.SetAxis("MouseY", 0);
			Assert.Equal(20f, me.transform.eulerAngles.y, 1);
			Assert.Equal(340f, camera.localEulerAngles.x, 1);
			// With the menu open, mouse and movement keys must change neither the yaw nor the z
			// position.
			game.Menu();
			Vector3 at = me.transform.position;
			Input.SetAxis("MouseX", 1);
			game.Hold("up", 20);
			Input.SetAxis("MouseX", 0);
			Assert.Equal(20f, me.transform.eulerAngles.y, 1);
			Assert.Equal(at.z, me.transform.position.z, 2);
		}
		using (Game game = new Game())
		{
			// The Inverted preference is set before Play, so the same upward mouse input pitches
			// the camera to +20.
			PlayerPrefs.SetInt("Inverted", 1);
			GameObject me = game.Play();
			Input.SetAxis("MouseY", 1);
			game.Frames(10);
			Input.SetAxis("MouseY", 0);
			Assert.Equal(20f, Game.Below<Camera>(me).transform.localEulerAngles.x, 1);
		}
	}

	[Fact]
	public void TheWeaponSwaysTiltsAndTakesItsWalkAndRunPoses()
	{
		using (Game game = new Game())
		{
			GameObject me = game.Play();
			WeaponManager wm = Game.Below<WeaponManager>(me);
			WeaponController carrier = Game.On<WeaponController>(wm.myWeapons[0].wepController);
			game.Press("up");
			game.Frames(10);
			Assert.Contains("WalkAnimation", carrier.walkRunAnim.played);
			game.Press("run");
			game.Frames(20);
			Assert.True(wm.myWeapons[0].weapon.running);
			// While running, the weapon carrier is turned -60 to -5 degrees in yaw, and the sway
			// clip plays.
			Assert.InRange(carrier.transform.localEulerAngles.y, 300f, 355f);
			Assert.Contains("SwayAnimRifle", carrier.walkRunAnim.played);
			game.Release("run");
			game.Release("up");
			game.Frames(30);
			Assert.False(wm.myWeapons[0].weapon.running);
			// Strafing right for 30 frames rolls the WeaponManager to 354 to 358, which is -6 to
			// -2 degrees.
			Input.SetAxis("Horizontal", 1);
			game.Frames(30);
			Input.SetAxis("Horizontal", 0);
			Assert.InRange(wm.transform.localEulerAngles.z, 354f, 358f);
			// Turning right makes the weapon lag to the left, so the local x becomes negative.
			Input.SetAxis("MouseX", 1);
			game.Frames(3);
			Input.SetAxis("MouseX", 0);
			Assert.True(wm.transform.localPosition.x < 0);
		}
	}

	// The local Soldier, placed on the floor 2 m before one of the map's objects, facing it.
	static GameObject Before(Game game, string objectName)
	{
		GameObject me = game.Play();
		Vector3 at = GameObject.Find(objectName).transform.position;
		// The height is set to 1 and the Soldier stands 2 m short of the object on z, so walking
		// up (+z) reaches it.
		me.transform.position = new Vector3(at.x, 1, at.z - 2);
		return me;
	}

	[Fact]
	public void TheLadderIsClimbedAndLeftAtItsTop()
	{
		using (Game game = new Game())
		{
			GameObject me = Before(game, "Ladder");
			FPScontroller fps = Game.On<FPScontroller>(me);
			// Thirty frames into the ladder he is on it at z 33 to 34. After 60 more frames of
			// climbing and a release, he must have left it at height 5, past z 35.
			game.Press("up");
			game.Frames(30);
			Assert.True(fps.onLadder);
			Assert.InRange(me.transform.position.z, 33, 34);
			game.Frames(60);
			game.Release("up");
			game.Frames(30);
			Assert.False(fps.onLadder);
			Assert.Equal(5f, me.transform.position.y, 1);
			Assert.True(me.transform.position.z > 35, me.transform.position.ToString());
		}
	}

	[Fact]
	public void TheLiftCarriesTheSoldierUpAndComesBack()
	{
		using (Game game = new Game())
		{
			GameObject me = Before(game, "ElevatorTrigger");
			// After 20 frames of walking onto the trigger and four seconds of waiting, the Soldier
			// rides at 5.2. Over the next eight seconds his lowest point must be 1.2, so the lift
			// has brought him back down.
			game.Hold("up", 20);
			game.Frames(30 * 4);
			Assert.Equal(5.2f, me.transform.position.y, 1);
			float lowest = me.transform.position.y;
			for (int i = 0; i < 30 * 8; i++)
			{
				game.Frames(1);
				lowest = System.Math.Min(lowest, me.transform.position.y);
			}
			Assert.Equal(1.2f, lowest, 1);
		}
	}

	[Fact]
	public void PickupsGiveHealthAndMagazinesAndAreGone()
	{
		using (Game game = new Game())
		{
			GameObject me = Before(game, "HealthPickup");
			// Walking into the health pickup shows "+ 150" and removes it. The ammo pickup,
			// approached from 2 m away, raises the HUD reserve to "/180" from the "/120" the
			// weapon tests see at the start, and also disappears.
			game.Hold("up", 30);
			Assert.True(game.Shows("+ 150"), game.Screen);
			Assert.Null(GameObject.Find("HealthPickup"));
			me.transform.position = GameObject.Find("AmmoPickup").transform.position + new Vector3(0, 0.5f, -2);
			game.Hold("up", 30);
			Assert.True(game.Shows("/180"), game.Screen);
			Assert.Null(GameObject.Find("AmmoPickup"));
		}
	}
}
