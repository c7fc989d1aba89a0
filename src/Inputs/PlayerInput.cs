/*
 * Collects one player's Rewired button and axis state, packs it into TickInput snapshots and
 * encodes batches of those snapshots with LiteNetLib. Update polls the device and latches the
 * press and release flags. GetTickInput copies the current state and clears those latches, so it
 * is meant to run once per tick after one or more Updates. TickInput packs each snapshot into two
 * signed bytes and one flag byte. TickInputs writes a tick id and a list of snapshots, leaving out
 * repeats among its first 33 entries.
 */
using LiteNetLib.Utils;
using System;
using UnityEngine;

public class PlayerInput
{
    private int playerId;

    /// <summary>
    /// Looked up again on every access, and null while ReInput is not ready.
    /// </summary>
    private Rewired.Player player
    {
        get => Rewired.ReInput.isReady ? Rewired.ReInput.players.GetPlayer(playerId) : null;
    }
    private string kickInputName = "Player Kick";
    private string RollInputName = "Player Roll";
    private string ThirdInputName = "3rdOption";
    private string HorizontalInputName = "Player Movement Horizontal";
    private string VerticalInputName = "Player Movement Vertical";

    private float MoveX = 0;
    private float MoveY = 0;
    private Vector2 Move = new Vector2();

    private bool KickDown = false;
    private bool Kick = false;
    private bool KickUp = false;

    private bool RollDown = false;
    private bool Roll = false;
    private bool RollUp = false;

    private bool ThirdDown = false;

    public PlayerInput(int playerId)
    {
        this.playerId = playerId;
    }

    public int GetId()
    {
        return playerId;
    }

    public void Update()
    {
        // With id -1 nothing is polled, and all fields keep their previous values.
        if (playerId == -1) { return; }

        Move.x = MoveX = GetHorizontalAxis();
        Move.y = MoveY = GetVerticalAxis();

        // Down and Up flags are latched: once true they stay true until Reset, so a press seen in
        // any Update between two GetTickInput calls is still reported. Kick is overwritten on
        // every Update, so it reflects only the latest poll.
        if (!KickDown) { KickDown = GetKickButtonDown(); }
        if (!KickUp) { KickUp = GetKickButtonUp(); }
        Kick = GetKickButtonPressed();

        if (!RollDown) { RollDown = GetRollButtonDown(); }
        if (!RollUp) { RollUp = GetRollButtonUp(); }
        Roll = GetRollButtonPressed();

        if (!ThirdDown) { ThirdDown = GetThirdOptionDown();}
    }

    public TickInput GetTickInput()
    {
        TickInput input = new TickInput 
        { 
            MoveX = MoveX, MoveY = MoveY, Move = Move, 
            KickDown = KickDown, Kick = Kick, KickUp = KickUp, 
            RollDown = RollDown, Roll = Roll, RollUp = RollUp,
            ThirdDown = ThirdDown
        };
        // Clearing the latches after the copy makes each press or release event appear in exactly
        // one snapshot.
        Reset();
        return input;
    }

    public void Reset()
    {
        KickDown = false;
        KickUp = false;
        RollDown = false;
        RollUp = false;
        ThirdDown = false;
    }

    //Helper functions
    private Vector2 GetPrimaryMovement()
    {
        Vector2 primaryMovement = new Vector2
        {
            x = GetHorizontalAxis(),
            y = GetVerticalAxis()
        };
        // Dead zone on the combined vector: for example (0.05, 0.05) has a magnitude of about
        // 0.07, so it becomes zero.
        if (primaryMovement.magnitude <= 0.1) { primaryMovement = Vector2.zero; }
        return primaryMovement;
    }

    //Kick
    private bool GetKickButtonDown()
    {
        return player.GetButtonDown(kickInputName);
    }
    private bool GetKickButtonUp()
    {
        return player.GetButtonUp(kickInputName);
    }
    private bool GetKickButtonPressed()
    {
        return player.GetButton(kickInputName);
    }

    //Roll
    private bool GetRollButtonUp()
    {
        return player.GetButtonUp(RollInputName);
    }
    private bool GetRollButtonDown()
    {
        return player.GetButtonDown(RollInputName);
    }
    private bool GetRollButtonPressed()
    {
        return player.GetButton(RollInputName);
    }

    //Third option
    public bool GetThirdOptionDown()
    {
        return player.GetButtonDown(ThirdInputName);
    }

    //Axises
    private float GetHorizontalAxis()
    {
        return player.GetAxis(HorizontalInputName);
    }
    private float GetVerticalAxis()
    {
        return player.GetAxis(VerticalInputName);
    }
}

public struct TickInput
{
    public float MoveX;
    public float MoveY;
    public Vector2 Move;

    public bool KickDown;
    public bool Kick;
    public bool KickUp;

    public bool RollDown;
    public bool Roll;
    public bool RollUp;

    public bool ThirdDown;

    /// <summary>
    /// Each snapshot takes three bytes: MoveX, MoveY, then the flag byte. Deserialize must read
    /// them in the same order.
    /// </summary>
    public static void Serialize(NetDataWriter writer, TickInput input)
    {
        // An axis in -1..1 becomes -100..100. The cast truncates toward zero, so 0.456 is written
        // as 45 and read back as 0.45.
        writer.Put((sbyte)(input.MoveX * 100));
        writer.Put((sbyte)(input.MoveY * 100));
        byte flags = 0;
        // Bits 0-2 hold kick down, held and up, bits 3-5 hold roll, and bit 6 holds the third
        // option. Bit 7 is unused.
        if(input.KickDown) { flags |= 1 << 0; }
        if(input.Kick) { flags |= 1 << 1; }
        if(input.KickUp) { flags |= 1 << 2; }
        if(input.RollDown) { flags |= 1 << 3; }
        if(input.Roll) { flags |= 1 << 4; }
        if(input.RollUp) { flags |= 1 << 5; }
        if(input.ThirdDown) { flags |= 1 << 6;}
        writer.Put(flags);
    }
    public static TickInput Deserialize(NetDataReader reader)
    {
        TickInput input;
        input.MoveX = reader.GetSByte() / 100.0f;
        input.MoveY = reader.GetSByte() / 100.0f;
        // Move is not sent on the wire; it is rebuilt from the decoded axes.
        input.Move = new Vector2(input.MoveX, input.MoveY);
        byte flags = reader.GetByte();
        input.KickDown = (flags & (1 << 0)) != 0;
        input.Kick = (flags & (1 << 1)) != 0;
        input.KickUp = (flags & (1 << 2)) != 0;
        input.RollDown = (flags & (1 << 3)) != 0;
        input.Roll = (flags & (1 << 4)) != 0;
        input.RollUp = (flags & (1 << 5)) != 0;
        input.ThirdDown = (flags & (1 << 6)) != 0;
        return input;
    }

    public override bool Equals(object obj)
    {
        if(obj is TickInput)
        {
            TickInput t = (TickInput)obj;
            // Move is not compared, but wherever this code sets Move it holds the same numbers as
            // MoveX and MoveY. GetHashCode uses the same fields as this comparison.
            return
                MoveX == t.MoveX &&
                MoveY == t.MoveY &&

                KickDown == t.KickDown &&
                Kick == t.Kick &&
                KickUp == t.KickUp &&

                RollDown == t.RollDown &&
                Roll == t.Roll &&
                RollUp == t.RollUp &&

                ThirdDown == t.ThirdDown;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return (MoveX, MoveY, KickDown, Kick, KickUp, RollDown, Roll, RollUp, ThirdDown).GetHashCode();
    }
}

/// <summary>
/// Wire layout: a uint tick id, a byte count, a uint repeat mask, the first input, then every later
/// input whose mask bit is clear.
/// </summary>
public class TickInputs //max 255 size
{
    public uint TickId { get; set; }
    //Input list
    public TickInput[] Inputs { get; set; }
    public static void Serialize(NetDataWriter writer, TickInputs tickInputs)
    {
        writer.Put(tickInputs.TickId);
        int count = tickInputs.Inputs.Length;
        writer.Put((byte)count);
        // Bit i-1 is set when Inputs[i] equals Inputs[i-1]. Because the mask is 32 bits wide, only
        // i from 1 to 32 can be marked.
        uint sameAsLastFlag = 0;
        for (int i = 1; i < count; i++)
        {
            if (i > 32) { break; }
            if (tickInputs.Inputs[i].Equals(tickInputs.Inputs[i - 1]))
            {
                sameAsLastFlag |= (uint)(1 << (i - 1));
            }
        }
        writer.Put(sameAsLastFlag);
        // The mask is written even when the list is empty, so the reader always finds it at the
        // same position.
        if (count == 0) { return; }
        //write first input
        TickInput.Serialize(writer, tickInputs.Inputs[0]);
        for (int i = 1; i < count; i++)
        {
            // Entries past index 32 have no mask bit, so they are always written in full.
            if(i > 32) { TickInput.Serialize(writer, tickInputs.Inputs[i]); continue; }
            if(!tickInputs.Inputs[i].Equals(tickInputs.Inputs[i-1]))
            {
                TickInput.Serialize(writer, tickInputs.Inputs[i]);
            }
        }
    }
    public static TickInputs Deserialize(NetDataReader reader)
    {
        TickInputs tickInputs = new TickInputs();
        tickInputs.TickId = reader.GetUInt();
        byte count = reader.GetByte();
        uint sameAsLastFlag = reader.GetUInt();
        tickInputs.Inputs = new TickInput[count];
        if (count == 0) { return tickInputs; }
        tickInputs.Inputs[0] = TickInput.Deserialize(reader);
        for (int i = 1; i < count; i++)
        {
            if (i > 32) { tickInputs.Inputs[i] = TickInput.Deserialize(reader); continue; }
            // Example: for inputs A, A, B the mask is 1. The reader copies Inputs[0] into
            // Inputs[1], then reads B from the stream for Inputs[2].
            if ((sameAsLastFlag & (1 << (i - 1))) == 0)
            {
                tickInputs.Inputs[i] = TickInput.Deserialize(reader);
                continue;
            }
            // The previous entry may itself be a copy, so a run of repeats is rebuilt from the
            // last snapshot actually read.
            tickInputs.Inputs[i] = tickInputs.Inputs[i - 1];
        }
        return tickInputs;
    }
}
