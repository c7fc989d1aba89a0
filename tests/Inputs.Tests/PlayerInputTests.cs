/*
 * Tests feed PlayerInput frames through the Rewired stub and check that each TickInput gathers the
 * presses and releases made since the last GetTickInput, then that TickInput and TickInputs come
 * back byte for byte through NetDataWriter and NetDataReader.
 */
using LiteNetLib.Utils;
using System;
using Xunit;

public class PlayerInputTests
{
    private const string Kick = "Player Kick";

    [Fact]
    public void PlayerInputHandsOutEachTickWhatItsFramesHeld()
    {
        Rewired.Player device = Rewired.ReInput.players.GetPlayer(1);
        PlayerInput playerInput = new PlayerInput(1);

        device.SetFrame(new[] { Kick, "Player Roll", "3rdOption" });
        playerInput.Update();
        device.SetFrame(new[] { Kick }, ("Player Movement Horizontal", 0.5f), ("Player Movement Vertical", -0.25f));
        playerInput.Update();
        // First spans both frames: roll went down and then up, so RollDown and RollUp are both
        // set, and Move takes the later frame's axes.
        TickInput first = playerInput.GetTickInput();
        device.SetFrame(new[] { Kick });
        playerInput.Update();
        // Kick stays held with no new edge, and this frame sets no axes, so only Kick is expected.
        TickInput second = playerInput.GetTickInput();

        Assert.Equal(new TickInput { MoveX = 0.5f, MoveY = -0.25f, KickDown = true, Kick = true, RollDown = true, RollUp = true, ThirdDown = true }, first);
        Assert.Equal((0.5f, -0.25f), (first.Move.x, first.Move.y));
        Assert.Equal(new TickInput { Kick = true }, second);

        Rewired.ReInput.players.GetPlayer(-1).SetFrame(new[] { Kick });
        // Player id -1 should give an empty TickInput even though its device holds kick.
        PlayerInput nobody = new PlayerInput(-1);
        nobody.Update();
        Assert.Equal(new TickInput(), nobody.GetTickInput());
    }

    [Fact]
    public void TickInputComesBackFromThreeBytes()
    {
        Func<TickInput, bool>[] flags = { t => t.KickDown, t => t.Kick, t => t.KickUp, t => t.RollDown, t => t.Roll, t => t.RollUp, t => t.ThirdDown };
        for (int bit = 0; bit < flags.Length; bit++)
        {
            // 50 and -75 should read back as 0.5 and -0.75, and the third byte sets one flag, from
            // bit 0 KickDown to bit 6 ThirdDown in the order of flags.
            byte[] bytes = { 50, unchecked((byte)-75), (byte)(1 << bit) };
            TickInput decoded = TickInput.Deserialize(new NetDataReader(bytes));
            NetDataWriter writer = new NetDataWriter();
            TickInput.Serialize(writer, decoded);

            Assert.Equal(bytes, writer.CopyData());
            Assert.Equal((0.5f, -0.75f, 0.5f, -0.75f), (decoded.MoveX, decoded.MoveY, decoded.Move.x, decoded.Move.y));
            for (int flag = 0; flag < flags.Length; flag++) { Assert.Equal(flag == bit, flags[flag](decoded)); }
            Assert.NotEqual(new TickInput { MoveX = 0.5f, MoveY = -0.75f }, decoded);
        }
    }

    [Theory]
    [InlineData(0, 0, 9)]
    [InlineData(5, 3, 15)]
    [InlineData(40, 20, 36)]
    public void TickInputsComeBackWithRepeatsLeftOut(int count, int firstB, int bytes)
    {
        TickInput a = new TickInput { MoveX = 0.5f, MoveY = -0.75f, KickDown = true, Kick = true };
        TickInput b = new TickInput { MoveX = -1, MoveY = 0.25f, Roll = true };
        TickInputs batch = new TickInputs { TickId = 7, Inputs = new TickInput[count] };
        for (int i = 0; i < count; i++) { batch.Inputs[i] = i < firstB ? a : b; }
        NetDataWriter writer = new NetDataWriter();
        TickInputs.Serialize(writer, batch);

        TickInputs decoded = TickInputs.Deserialize(new NetDataReader(writer));

        // An empty batch takes 9 bytes; at three bytes per input, 5 and 40 inputs would reach 24
        // and 129, but leaving out repeats gives 15 and 36.
        Assert.Equal(bytes, writer.Length);
        Assert.Equal(batch.TickId, decoded.TickId);
        Assert.Equal(batch.Inputs, decoded.Inputs);
    }
}
