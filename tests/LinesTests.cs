/*
 * Drives the lines scene with shell commands and checks vertex counts, the turn of object g and
 * the two cameras' settings.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LinesTests
{
	static int Vertices()
	{
		// Takes the second space-separated word of the first label starting with "Pushing " as the
		// count.
		string label = GUI.labels.First(l => l.StartsWith("Pushing "));
		return int.Parse(label.Split(' ')[1]);
	}

	static double TurnedDegrees()
	{
		// A unit quaternion's turn is 2·acos(|w|): Abs treats q and -q alike, and Min stops
		// rounding above 1 from giving NaN; w = cos 5° gives 10.
		return 2 * Math.Acos(Math.Min(1, Math.Abs(Scene.Get<Transform>("g").rotation.w))) * 180 / Math.PI;
	}

	[Fact]
	public void MouseDrawsKeysTurnAndClear()
	{
		Scene.Open("lines");
		Assert.Equal(0, Vertices());
		Scene.Do("mouse 100 100", "mouse 200 150");
		Assert.Equal(2, Vertices());
		// Each mouse position adds a vertex and the up events add none, so four positions give 4.
		Scene.Do("mouse 300 100", "mouse up", "mouse 500 500", "mouse up");
		Assert.Equal(4, Vertices());

		Scene.Do("key UpArrow 6");
		Assert.Equal(10, TurnedDegrees(), 2);
		Scene.Do("key C", "key LeftShift+LeftArrow 6");
		Assert.Equal(0, Vertices());
		Assert.Equal(1, TurnedDegrees(), 2);

		Scene.Do("click mrdoob");
		Assert.Contains("OpenURL: http://mrdoob.com/lab/javascript/harmony/", Scene.Log.ToString());
	}

	[Fact]
	public void CameraDepthAndViewportFromMarkers()
	{
		Scene.Open("lines");
		Assert.Equal(DepthTextureMode.Depth, Scene.Get<Camera>("Main Camera").depthTextureMode);
		Camera viewport = Scene.Get<Camera>("Viewport Camera");
		Assert.Equal(0.125f, viewport.rect.x, 3);
		Assert.Equal(0.333f, viewport.rect.y, 3);
		Assert.Equal(0.25f, viewport.rect.width, 3);
		Assert.Equal(0.5f, viewport.rect.height, 3);
		Assert.Equal(0.5f, viewport.orthographicSize, 3);
	}
}
