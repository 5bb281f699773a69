/*
 * Checks joystick movement of the player and the clips controlanimaciones plays. Joystick holds a
 * stationary touch on the RJoy pad for a number of frames, in raw Input coordinates with y
 * measured from the bottom. RJoy's inset in Nivel.Crear is (150,20,100,100), so its center is
 * (200,70). The default touch (225,70) is therefore 25 to the right of center.
 */
using UnityEngine;
using Xunit;

/// <summary>Moving the player with the joystick and the animations that follow.</summary>
public class JugadorTests
{
	/// <summary>
	/// fingerId 3 is used and the touch stays for every frame in the count. Touches are cleared
	/// afterwards, so the next frame sees no input.
	/// </summary>
	static void Joystick(int frames, float x = 225, float y = 70)
	{
		Input.touches.Add(new Touch { fingerId = 3, phase = TouchPhase.Stationary, position = new Vector2(x, y) });
		Host.Frames(frames);
		Input.touches.Clear();
	}

	[Fact]
	public void ElJoystickMueveAlJugadorLoGiraYLaCamaraLoSigue()
	{
		Nivel.Crear();
		Animation anim = Nivel.Player.animation;
		Assert.True(anim.IsPlaying("idle"));
		Joystick(20);
		// 20 frames to the right move the player 1.2 in x (0.06 per frame) and turn them to 90
		// degrees.
		Assert.Equal(new Vector3(1.2f, 0, 0), Nivel.Player.transform.position);
		Assert.Equal(90f, Nivel.Player.transform.localEulerAngles.y, 3);
		Assert.True(anim.IsPlaying("andar"));
		Assert.False(anim.IsPlaying("idle"));
		Assert.Equal(Nivel.Player.transform.position, GameObject.Find("camerapivot").transform.position);
		// (200,95) is 25 above center. Five frames add 0.3 in z, again 0.06 per frame.
		Joystick(5, 200, 95);
		Assert.Equal(new Vector3(1.2f, 0, 0.3f), Nivel.Player.transform.position);
		// The first frame without a touch brings back the idle clip.
		Host.Frame();
		Assert.True(anim.IsPlaying("idle"));
		((FollowTransform)GameObject.Find("camerapivot").GetComponent("FollowTransform")).enabled = false;
		((playerscript)Nivel.Player.GetComponent("playerscript")).activo = false;
		// With playerscript inactive the joystick no longer moves the player. With FollowTransform
		// off, the pivot stays where it last followed.
		Joystick(5);
		Assert.Equal(new Vector3(1.2f, 0, 0.3f), Nivel.Player.transform.position);
		Nivel.Player.transform.position = Vector3.zero;
		Host.Frame();
		Assert.Equal(new Vector3(1.2f, 0, 0.3f), GameObject.Find("camerapivot").transform.position);
	}

	[Fact]
	public void LasAnimacionesSiguenAlArmaAlAtaqueYALaMuerte()
	{
		Nivel.Crear();
		Animation anim = Nivel.Player.animation;
		Nivel.Animaciones.isArmaDist = true;
		Host.Frame();
		Assert.True(anim.IsPlaying("armaDist"));
		// The ranged-weapon clip runs on layer 1.
		Assert.Equal(1, anim["armaDist"].layer);
		// isArmaMelee wins over isArmaDist: ataqM plays and armaDist stops.
		Nivel.Animaciones.isArmaMelee = true;
		Host.Frame();
		Assert.True(anim.IsPlaying("ataqM"));
		Assert.False(anim.IsPlaying("armaDist"));
		Nivel.Animaciones.isArmaMelee = false;
		Nivel.Animaciones.isArmaMeleeEsp = true;
		Host.Frame();
		Assert.True(anim.IsPlaying("meleeEsp"));
		Nivel.Animaciones.isArmaMeleeEsp = false;
		// Death clears isArmaDist and, after 100 frames, leaves muerte playing.
		Nivel.Animaciones.isDead = true;
		Host.Frames(100);
		Assert.True(anim.IsPlaying("muerte"));
		Assert.False(Nivel.Animaciones.isArmaDist);
	}
}
