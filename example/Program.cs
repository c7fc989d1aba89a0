// The host's part: frames in for player 0, one tick input out per frame, the tick's batch written and read back.
using LiteNetLib.Utils;
using System;

Rewired.Player device = Rewired.ReInput.players.GetPlayer(0);
PlayerInput playerInput = new PlayerInput(0);
// Four frames in order: kick pressed while moving fully right, kick held, kick let go as roll is
// pressed, then nothing held.
Action[] frames =
{
    () => device.SetFrame(new[] { "Player Kick" }, ("Player Movement Horizontal", 1f)),
    () => device.SetFrame(new[] { "Player Kick" }),
    () => device.SetFrame(new[] { "Player Roll" }),
    () => device.SetFrame(new string[0]),
};
TickInputs tick = new TickInputs { TickId = 1, Inputs = new TickInput[frames.Length] };
// Update then GetTickInput runs after every single frame, so each of the four tick inputs covers
// exactly one frame.
for (int i = 0; i < frames.Length; i++)
{
    frames[i]();
    playerInput.Update();
    tick.Inputs[i] = playerInput.GetTickInput();
}

NetDataWriter writer = new NetDataWriter();
TickInputs.Serialize(writer, tick);
Console.WriteLine($"tick {tick.TickId}: {tick.Inputs.Length} inputs in {writer.Length} bytes");
// The reader is built over the same writer, so decoding reads back the bytes Serialize just wrote.
TickInputs decoded = TickInputs.Deserialize(new NetDataReader(writer));
foreach (TickInput input in decoded.Inputs)
{
    Console.WriteLine($"move ({input.Move.x}, {input.Move.y}) kick down/held/up {input.KickDown}/{input.Kick}/{input.KickUp}"
        + $" roll down/held/up {input.RollDown}/{input.Roll}/{input.RollUp} third down {input.ThirdDown}");
}
