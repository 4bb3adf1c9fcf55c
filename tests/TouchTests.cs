/*
 * Drives a started game through scripted slide, touch, screen and wait commands, then checks the
 * resulting base transform, camera rect and size, texture offset and dialog positions. Most facts
 * call StartGame first; the dialog fact instead clicks play and loads the scene itself. Base looks
 * up the transform on each read, so every assertion sees the state left by the command just run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TouchTests : GameTest
{
    private Transform Base
    {
        get { return player.Find("GameManager/pnlBase").transform; }
    }

    [Fact]
    public void BaseSliderPinchAndTurnZoomAndRotateTheBase()
    {
        StartGame();
        // The asserts fit scale = 1 - value/2: 0.5 gives 0.75 here, and 0.3 gives 0.85 after the
        // pinch, so spreading the fingers lowers the slider.
        Run("slide GameManager/pnlBaseSlider 0.5");
        Assert.Equal(0.75f, Base.localScale.x, 0.001f);
        Assert.Equal(33.9075f, player.Find("GameManager/quad").transform.localScale.x, 0.001f);
        Assert.Equal(12.4984f, player.Find("GameManager/quad").transform.localScale.y, 0.001f);
        // fingers 100 px apart spread to 140
        Run("touch 140 0 40 0 0 0 0 0");
        Assert.Equal(0.3f, Get<Slider>("GameManager/pnlBaseSlider").value, 0.001f);
        Assert.Equal(0.85f, Base.localScale.x, 0.001f);
        float z = Base.eulerAngles.z;
        // a quarter turn of the fingers, then the slow spin for a second
        Run("touch 0 100 -100 100 0 0 0 0");
        // The quarter turn shows as 90 degrees less 1.4/30, the slow spin's share during the touch
        // step; the one-second wait then isolates the spin at -1.4 degrees.
        Assert.Equal(90 - 1.4f / 30, Mathf.DeltaAngle(z, Base.eulerAngles.z), 0.01f);
        z = Base.eulerAngles.z;
        Run("wait 1");
        Assert.Equal(-1.4f, Mathf.DeltaAngle(z, Base.eulerAngles.z), 0.01f);
    }

    [Fact]
    public void CameraKeepsSixteenByNineWithBars()
    {
        StartGame();
        Run("screen 800 600");
        Rect r = Get<Camera>("MainCamera").rect;
        // 800x600 is taller than 16:9, so the view is 800 x 450 px: height 450/600 = 0.75, with
        // bars of 0.125 above and below.
        Assert.Equal(new[] { 0, 0.125f, 1, 0.75f }, new[] { r.x, r.y, r.width, r.height }, new Near());
        Run("screen 2400 1000");
        r = Get<Camera>("MainCamera").rect;
        // At 2400x1000 the 16:9 view is about 1777.8 x 1000 px, so width 0.7407 and side bars of
        // 0.1296 each.
        Assert.Equal(new[] { 0.1296f, 0, 0.7407f, 1 }, new[] { r.x, r.y, r.width, r.height }, new Near());
    }

    [Fact]
    public void PinchChangesOrthographicSizeDownToItsFloor()
    {
        StartGame();
        Run("touch 104 0 4 0 0 0 0 0");
        Assert.Equal(3f, Get<Camera>("MainCamera").orthographicSize, 0.001f);
        Run("touch 140 0 40 0 0 0 0 0");
        // The wider spread would push the size below 0.1, so it stops at that floor.
        Assert.Equal(0.1f, Get<Camera>("MainCamera").orthographicSize, 0.001f);
    }

    [Fact]
    public void OneFingerDragMovesTheBase()
    {
        StartGame();
        Vector3 start = Base.localPosition;
        Run("touch 500 500 300 -150");
        // The offsets 0.05 and -0.025 keep the 2:-1 ratio of the 300 and -150 drag.
        Assert.Equal(0.05f, Base.localPosition.x - start.x, 0.001f);
        Assert.Equal(-0.025f, Base.localPosition.y - start.y, 0.001f);
    }

    [Fact]
    public void BackgroundTextureScrollsWithTime()
    {
        StartGame();
        Material material = Get<MeshRenderer>("GameManager/quad").material;
        float x = material.mainTextureOffset.x;
        Run("wait 2");
        Assert.Equal(x + 2f / 160, material.mainTextureOffset.x, 0.0001f);
    }

    [Fact]
    public void DialogBoxesAreCentredWhenTheyWake()
    {
        Run("click MenuManager/btnPlay");
        Engine.LoadScene(2);
        string[] boxes = { "GameManager/MessageBox", "GameManager/WarningBox" };
        foreach (string box in boxes)
            player.Find(box).transform.localPosition = new Vector3(50, 40, 0);
        Engine.Frame();
        GameManager.instance.ShowMenu(Enums.MenuType.WarningBox);
        foreach (string box in boxes)
        {
            Assert.True(Active(box));
            Vector3 p = player.Find(box).transform.localPosition;
            Assert.Equal((0f, 0f), (p.x, p.y));
        }
    }

    private class Near : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b)
        {
            return Mathf.Abs(a - b) < 0.001f;
        }

        public int GetHashCode(float f)
        {
            // A constant hash puts every float in one bucket, so near-equal values still reach
            // Equals.
            return 0;
        }
    }
}
