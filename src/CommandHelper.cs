using Cmd;
using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf.Meta;

/// <summary>
/// Turns commands into bytes and back. On the wire a command is its ushort id, big-endian,
/// followed by the protobuf encoding of its data field; the payload runs to the end of the
/// command's bytes.
/// </summary>
public static class CommandHelper
{
    /// <summary>
    /// The command ids, kept only here: a command's id is its place in this list, counting from 1
    /// (0 is no command). Client and server must share this list, so add new commands at the end
    /// and never reorder it.
    /// </summary>
    private static readonly Type[] ms_types = new Type[]
    {
        null,
        // client -> server
        typeof(GatewayUserCmd),                     // 1
        typeof(StartUpInfoCmd),
        typeof(LoginUserCmd),
        typeof(SessionCheckUserCmd),
        typeof(TickCmd),                            // 5
        typeof(UpdateUserCmd),
        typeof(EntryGameUserCmd),
        typeof(ChangeNameUserCmd),
        typeof(GmInsUserCmd),
        typeof(UnlockPlayerUserCmd),                // 10
        typeof(UpgradePlayerUserCmd),
        typeof(UpgradeAllPlayerUserCmd),
        typeof(EditTeamUserCmd),
        typeof(EnterKuPaoUserCmd),
        typeof(KuPaoResultCmd),                     // 15
        typeof(KuPaoCloseDeductCmd),
        typeof(RevivePlayerUserCmd),
        typeof(BuyItemUserCmd),
        typeof(PurchaseOrderRequestCmd),
        typeof(OpenPurchaseWindowCountCmd),         // 20
        typeof(GetVIPGiftCmd),
        typeof(GainDailyRewardCmd),
        typeof(GainLoginRewardUserCmd),
        typeof(AnnouncementInfoCmd),
        typeof(QualifyingQueryCmd),                 // 25
        typeof(QualifyingApplyCmd),
        typeof(DungeonDialogueStepCmd),
        typeof(DungeonPurchaseCmd),
        typeof(RequestHiddenDungeonBoardCmd),
        typeof(EnterTreasureMapCmd),                // 30
        typeof(CastShaiziCmd),
        // both ways: the server answers with the same command
        typeof(GainAchievementRewardCmd),
        typeof(GainEmailRewardCmd),
        typeof(GainEmailAllRewardCmd),
        // server -> client
        typeof(GatewayRespUserCmd),                 // 35
        typeof(LoginRespUserCmd),
        typeof(SessionCheckRespUserCmd),
        typeof(UserRespUserCmd),
        typeof(UpdateUserRespUserCmd),
        typeof(EntryGameRespUserCmd),               // 40
        typeof(TickRespCmd),
        typeof(QueryDateRespUserCmd),
        typeof(ErrorRespUserCmd),
        typeof(KickRespUserCmd),
        typeof(ServrCloseUserCmd),                  // 45
        typeof(GainItemRespUserCmd),
        typeof(UpdateItemRespUserCmd),
        typeof(GetPlayerRespUserCmd),
        typeof(ChangePlayerRespUserCmd),
        typeof(EditTeamUserRespCmd),                // 50
        typeof(EnterKuPaoRespUserCmd),
        typeof(ReceiveKuPaoResultCmd),
        typeof(KuPaoCloseDeductRespCmd),
        typeof(RevivePlayerRespUserCmd),
        typeof(BuyItemRespUserCmd),                 // 55
        typeof(PurchaseOrderRespCmd),
        typeof(PurchaseRespCmd),
        typeof(PurchaseSucRespCmd),
        typeof(GetVIPGiftRespCmd),
        typeof(GainCodeGiftCmd),                    // 60
        typeof(DailyQuestCmd),
        typeof(AchievementInitCmd),
        typeof(AchievementDataUpdateCmd),
        typeof(GainEmailListCmd),
        typeof(UpdateEmailListCmd),                 // 65
        typeof(AnnouncementInfoRespCmd),
        typeof(GainLoginNoticeCmd),
        typeof(ServerUpdateNoticeCmd),
        typeof(QualifyingQueryAnswerCmd),
        typeof(QualifyingUpdateAnswerCmd),          // 70
        typeof(QualifyingApplyAnswerCmd),
        typeof(QualifyingRankChangeCmd),
        typeof(HistoricalDungeonStateRespCmd),
        typeof(DungeonStateUpdateRespCmd),
        typeof(DungeonPurchaseRespCmd),             // 75
        typeof(RequestHiddenDungeonBoardRespCmd),
        typeof(EnterTreasureMapAck),
        typeof(CastShaiziAck),
    };

    private static readonly Dictionary<Type, ushort> ms_ids = new Dictionary<Type, ushort>();
    private static readonly FieldInfo[] ms_datas = new FieldInfo[ms_types.Length];

    static CommandHelper()
    {
        for (int i = 1; i < ms_types.Length; ++i)
        {
            ms_ids.Add(ms_types[i], (ushort)i);
            ms_datas[i] = ms_types[i].GetField("data");
        }
    }

    /// <summary>
    /// Registers the handler of a command with ParseHandler under the command's id.
    /// </summary>
    public static void Register(Type cmdType, ParseHandler.Handler h)
    {
        ushort id;
        if (!ms_ids.TryGetValue(cmdType, out id))
        {
            Logger.Error("Register: {0} has no command id", cmdType.Name);
            return;
        }

        ParseHandler.Register(id, cmdType, ms_datas[id], h);
    }

    /// <summary>
    /// Writes the command's id, then its data. A command missing from the table writes nothing.
    /// </summary>
    public static void Serialize(BufferWriter w, Command c)
    {
        ushort id;
        if (!ms_ids.TryGetValue(c.GetType(), out id))
        {
            Logger.Error("Serialize: {0} has no command id", c.GetType().Name);
            return;
        }

        w.Write(Utils.Reverse(id));
        w.Flush();
        RuntimeTypeModel.Default.Serialize(w.BaseStream, ms_datas[id].GetValue(c));
    }

    /// <summary>
    /// Reads one command: its id, then its data from the rest of the reader. Returns null, after
    /// logging, for an unknown id or a payload that does not decode.
    /// </summary>
    public static Command Deserialize(BufferReader r)
    {
        if (r.RemainBytes < 2)
        {
            Logger.Error("Deserialize: command shorter than its id");
            return null;
        }

        ushort id = Utils.Reverse(r.ReadUInt16());
        if (id == 0 || id >= ms_types.Length)
        {
            Logger.Error("Deserialize: unknown command id {0}", id);
            return null;
        }

        Command cmd = (Command)Activator.CreateInstance(ms_types[id]);
        FieldInfo data = ms_datas[id];
        try
        {
            // Decodes into the command's own data object, which the constructor made.
            data.SetValue(cmd, RuntimeTypeModel.Default.Deserialize(r.BaseStream, data.GetValue(cmd), data.FieldType));
        }
        catch (Exception e)
        {
            Logger.Error("Deserialize: {0} does not decode: {1}", ms_types[id].Name, e.Message);
            return null;
        }

        return cmd;
    }

    /// <summary>
    /// Decodes one received command and runs its handler. Unknown or unhandled commands are logged
    /// and dropped.
    /// </summary>
    public static void Process(BufferReader r)
    {
        Command cmd = Deserialize(r);
        if (cmd == null)
        {
            return;
        }

        if (!ParseHandler.Excute(ms_ids[cmd.GetType()], cmd))
        {
            Logger.Warning("Process: {0} was not handled", cmd.GetType().Name);
        }
    }
}
