using InControl;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void SpaceJoinsTheKeyboardPlayerOnce()
    {
        var devices = DeviceManager.Instance;
        Input.heldKeys.Add(KeyCode.Space);
        InputManager.Update();
        Engine.RunFrame();
        Assert.Single(devices.Players);
        Assert.Null(devices.Players[0].Device);

        InputManager.Update();
        Engine.RunFrame();
        Assert.Single(devices.Players);
    }
}
