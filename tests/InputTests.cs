/*
 * Holds keys frame by frame and checks the first axis's raw value, its eased value and its key-up
 * flag.
 */
using UnityEngine;
using Xunit;

public class InputTests : Harness
{
    [Fact]
    public void AxisRampsWithSensitivityEasesBackWithGravityAndReportsTheKeyLetGo()
    {
        Engine.Start("Main Menu");
        var input = Find<GameManager>("Game Manager").inputM;
        var right = input.axis[0].positiveKey;
        var left = input.axis[0].negativeKey;

        Engine.Hold(right);
        Engine.Frames(1);
        Assert.Equal(1, input.GetAxisRaw("Player1Axis"));
        Engine.Frames(4);
        // Five held frames give 0.3, a rise of 0.06 a frame.
        Assert.Equal(0.3f, input.GetAxis("Player1Axis"), 4);
        Assert.False(input.GetKeyUpped("Player1Axis"));

        Engine.Hold();
        Engine.Frames(1);
        // Only the first frame after release reports the key let go, and the value falls by the
        // same 0.06.
        Assert.True(input.GetKeyUpped("Player1Axis"));
        Assert.Equal(0.24f, input.GetAxis("Player1Axis"), 4);
        Engine.Frames(1);
        Assert.False(input.GetKeyUpped("Player1Axis"));
        Engine.Frames(4);
        Assert.Equal(0f, input.GetAxis("Player1Axis"));

        Engine.Hold(right);
        Engine.Frames(3);
        Engine.Hold(right, left);
        Engine.Frames(1);
        // Pressing the opposite key drops the eased value straight to 0 instead of easing down
        // from 0.18.
        Assert.Equal(0f, input.GetAxis("Player1Axis"));
        Assert.Equal(0f, input.GetAxisRaw("Player1Axis"));
    }
}
