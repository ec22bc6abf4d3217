/*
 * Declares the typed command classes of the client-server protocol, grouped as sent by the client,
 * used in both directions, and sent by the server. Each class adds nothing but its data field, so
 * the class itself is what tells commands apart. Several commands share one payload type, such as
 * pbId32, pbEmpty or pbUser, and only the command type says what the int or the fields mean.
 * Senders fill the data object created with the command. The imported protobuf namespace supplies
 * every payload class, and the fields and defaults of those classes decide what is actually
 * written to the wire.
 */
using protobuf;

// Every command of the game protocol. A command is a class with one public field, data, the
// protobuf message it carries; data is never null after construction. The id of each command is
// its place in CommandHelper's table.
namespace Cmd
{
    /// <summary>
    /// Empty base with no members. Its only role is to let any command be held or passed as one
    /// type; the payload is reached by casting to the concrete class and reading its data field.
    /// </summary>
    public abstract class Command
    {
    }

    // ======================================================
    // client -> server
    // ======================================================

    // Login
    // id = the user id saved under this uid, 0 on first login
    public class GatewayUserCmd : Command { public pbId32 data = new pbId32(); }
    /// <summary>
    /// Carries the device report of pbStartUpInfo: phone id, game version, a first-start int,
    /// model, operating system and platform id.
    /// </summary>
    public class StartUpInfoCmd : Command { public pbStartUpInfo data = new pbStartUpInfo(); }
    /// <summary>
    /// pbLoginReq carries the token and udid next to the device and network details. Its field tags
    /// differ from those of pbStartUpInfo, even where the field names match.
    /// </summary>
    public class LoginUserCmd : Command { public pbLoginReq data = new pbLoginReq(); }
    /// <summary>
    /// Pairs a user id with the session int from the login reply; both are plain fields of
    /// pbSessionCheckReq.
    /// </summary>
    public class SessionCheckUserCmd : Command { public pbSessionCheckReq data = new pbSessionCheckReq(); }
    /// <summary>
    /// pbEmpty has no fields, so for this command and the other empty ones the command's type is
    /// its whole content.
    /// </summary>
    public class TickCmd : Command { public pbEmpty data = new pbEmpty(); }
    public class UpdateUserCmd : Command { public pbEmpty data = new pbEmpty(); }
    public class EntryGameUserCmd : Command { public pbEmpty data = new pbEmpty(); }
    // id = new nickname
    public class ChangeNameUserCmd : Command { public pbIdString data = new pbIdString(); }
    // id = GM command line
    public class GmInsUserCmd : Command { public pbIdString data = new pbIdString(); }

    // Characters and team
    public class UnlockPlayerUserCmd : Command { public pbPlayerCostReq data = new pbPlayerCostReq(); }
    // id = character base id
    public class UpgradePlayerUserCmd : Command { public pbId32 data = new pbId32(); }
    // id = character base id
    public class UpgradeAllPlayerUserCmd : Command { public pbId32 data = new pbId32(); }
    /// <summary>
    /// Sends the whole team as pbTeamPosList, a list of pos and base_id pairs. This is the same
    /// shape that pbUser.team uses.
    /// </summary>
    public class EditTeamUserCmd : Command { public pbTeamPosList data = new pbTeamPosList(); }

    // Runs
    public class EnterKuPaoUserCmd : Command { public pbKuPaoStart data = new pbKuPaoStart(); }
    /// <summary>
    /// Carries the full pbKuPaoResult: the run's type and timestamp, score, gold and exp, the three
    /// item lists, the boss kills and the run counters.
    /// </summary>
    public class KuPaoResultCmd : Command { public pbKuPaoResult data = new pbKuPaoResult(); }
    // timestamp, use_item_list
    public class KuPaoCloseDeductCmd : Command { public pbKuPaoResult data = new pbKuPaoResult(); }
    /// <summary>
    /// Sends one int in pbId32; RevivePlayerRespUserCmd in the server list carries one int back.
    /// </summary>
    public class RevivePlayerUserCmd : Command { public pbId32 data = new pbId32(); }

    // Shop and purchases
    // id = item shop id
    public class BuyItemUserCmd : Command { public pbId32 data = new pbId32(); }
    // id = purchase id
    public class PurchaseOrderRequestCmd : Command { public pbId32 data = new pbId32(); }
    // id = which window
    public class OpenPurchaseWindowCountCmd : Command { public pbId32 data = new pbId32(); }
    /// <summary>
    /// Carries nothing; the request is named by the command type alone.
    /// </summary>
    public class GetVIPGiftCmd : Command { public pbEmpty data = new pbEmpty(); }

    // Rewards, mail, announcements
    public class GainDailyRewardCmd : Command { public pbEmpty data = new pbEmpty(); }
    public class GainLoginRewardUserCmd : Command { public pbEmpty data = new pbEmpty(); }
    public class AnnouncementInfoCmd : Command { public pbEmpty data = new pbEmpty(); }

    // Races
    public class QualifyingQueryCmd : Command { public pbEmpty data = new pbEmpty(); }
    // id = race 1..3
    public class QualifyingApplyCmd : Command { public pbId32 data = new pbId32(); }

    // Level map
    // id = dialogue record id
    public class DungeonDialogueStepCmd : Command { public pbId32 data = new pbId32(); }
    // id = dungeon id
    public class DungeonPurchaseCmd : Command { public pbId32 data = new pbId32(); }
    // id = dungeon id
    public class RequestHiddenDungeonBoardCmd : Command { public pbId32 data = new pbId32(); }

    // Treasure hunt
    // id = map id
    public class EnterTreasureMapCmd : Command { public pbId32 data = new pbId32(); }
    /// <summary>
    /// Carries nothing. The treasure hunt replies listed further down are EnterTreasureMapAck and
    /// CastShaiziAck.
    /// </summary>
    public class CastShaiziCmd : Command { public pbEmpty data = new pbEmpty(); }

    // ======================================================
    // both ways: the server answers with the same command
    // ======================================================

    // id = achievement id
    public class GainAchievementRewardCmd : Command { public pbId32 data = new pbId32(); }
    // id = mail id
    public class GainEmailRewardCmd : Command { public pbId32 data = new pbId32(); }
    /// <summary>
    /// Carries nothing in either direction, unlike the two commands above it, which each name one
    /// achievement or one mail by id.
    /// </summary>
    public class GainEmailAllRewardCmd : Command { public pbEmpty data = new pbEmpty(); }

    // ======================================================
    // server -> client
    // ======================================================

    // Login
    public class GatewayRespUserCmd : Command { public pbServer data = new pbServer(); }
    /// <summary>
    /// pbLoginAck gives the session int and its expiry timestamp.
    /// </summary>
    public class LoginRespUserCmd : Command { public pbLoginAck data = new pbLoginAck(); }
    public class SessionCheckRespUserCmd : Command { public pbEmpty data = new pbEmpty(); }
    /// <summary>
    /// UserRespUserCmd and UpdateUserRespUserCmd share pbUser. Its optional fields record whether
    /// each one was sent, so the same class can carry a full account or only the fields that
    /// changed.
    /// </summary>
    public class UserRespUserCmd : Command { public pbUser data = new pbUser(); }
    public class UpdateUserRespUserCmd : Command { public pbUser data = new pbUser(); }
    public class EntryGameRespUserCmd : Command { public pbEmpty data = new pbEmpty(); }
    public class TickRespCmd : Command { public pbEmpty data = new pbEmpty(); }
    /// <summary>
    /// Carries the server clock in pbDateInfo. Utils.ConvertIntToDateTime turns a seconds value of
    /// this kind into local time.
    /// </summary>
    public class QueryDateRespUserCmd : Command { public pbDateInfo data = new pbDateInfo(); }
    /// <summary>
    /// error_code is a plain int; only the codes 1001 to 1003 have names, in E_ERROR_CODE.
    /// </summary>
    public class ErrorRespUserCmd : Command { public pbError data = new pbError(); }
    /// <summary>
    /// Carries nothing; the command type alone is the message.
    /// </summary>
    public class KickRespUserCmd : Command { public pbEmpty data = new pbEmpty(); }
    // id = close time, unix seconds
    public class ServrCloseUserCmd : Command { public pbId32 data = new pbId32(); }

    // Items and characters
    public class GainItemRespUserCmd : Command { public pbItemChange data = new pbItemChange(); }
    /// <summary>
    /// Shares pbItemChange with GainItemRespUserCmd above, so the two differ only in command type.
    /// </summary>
    public class UpdateItemRespUserCmd : Command { public pbItemChange data = new pbItemChange(); }
    public class GetPlayerRespUserCmd : Command { public pbPlayerChange data = new pbPlayerChange(); }
    /// <summary>
    /// Shares pbPlayerChange with GetPlayerRespUserCmd in the same way.
    /// </summary>
    public class ChangePlayerRespUserCmd : Command { public pbPlayerChange data = new pbPlayerChange(); }
    public class EditTeamUserRespCmd : Command { public pbEmpty data = new pbEmpty(); }

    // Runs
    public class EnterKuPaoRespUserCmd : Command { public pbKuPaoStartACK data = new pbKuPaoStartACK(); }
    /// <summary>
    /// Carries pbKuPaoResultACK, which is a different message from the pbKuPaoResult that the
    /// client sent.
    /// </summary>
    public class ReceiveKuPaoResultCmd : Command { public pbKuPaoResultACK data = new pbKuPaoResultACK(); }
    /// <summary>
    /// Answers the close deduct with one int in pbId32, not with a pbKuPaoResult.
    /// </summary>
    public class KuPaoCloseDeductRespCmd : Command { public pbId32 data = new pbId32(); }
    // id 1 = revived
    public class RevivePlayerRespUserCmd : Command { public pbId32 data = new pbId32(); }

    // Shop and purchases
    // id = item shop id
    public class BuyItemRespUserCmd : Command { public pbId32 data = new pbId32(); }
    // id = order id
    public class PurchaseOrderRespCmd : Command { public pbIdString data = new pbIdString(); }
    // id = order id
    public class PurchaseRespCmd : Command { public pbIdString data = new pbIdString(); }
    /// <summary>
    /// pbPurchaseSuccess holds the purchase config id and a first-purchase flag, which is 1 when
    /// this was the first purchase.
    /// </summary>
    public class PurchaseSucRespCmd : Command { public pbPurchaseSuccess data = new pbPurchaseSuccess(); }
    public class GetVIPGiftRespCmd : Command { public pbEmpty data = new pbEmpty(); }
    /// <summary>
    /// Though named like a request, it sits with the server messages. It carries the rewards of a
    /// gift code as a pbRewardItemList.
    /// </summary>
    public class GainCodeGiftCmd : Command { public pbRewardItemList data = new pbRewardItemList(); }

    // Quests, achievements, mail, notices
    public class DailyQuestCmd : Command { public pbDailyQuest data = new pbDailyQuest(); }
    /// <summary>
    /// AchievementInitCmd and AchievementDataUpdateCmd share pbAchievementChange. Every field of
    /// pbAchievement is optional, so an update may carry only the fields that changed.
    /// </summary>
    public class AchievementInitCmd : Command { public pbAchievementChange data = new pbAchievementChange(); }
    public class AchievementDataUpdateCmd : Command { public pbAchievementChange data = new pbAchievementChange(); }
    /// <summary>
    /// Both mail commands use pbMailChange: delete_list names the mails to drop and update_list
    /// carries new or changed mails.
    /// </summary>
    public class GainEmailListCmd : Command { public pbMailChange data = new pbMailChange(); }
    public class UpdateEmailListCmd : Command { public pbMailChange data = new pbMailChange(); }
    /// <summary>
    /// pbAnnouncementChange carries each announcement's text and picture names.
    /// </summary>
    public class AnnouncementInfoRespCmd : Command { public pbAnnouncementChange data = new pbAnnouncementChange(); }
    /// <summary>
    /// GainLoginNoticeCmd and ServerUpdateNoticeCmd share pbSystemNoticeChange and differ only in
    /// command type.
    /// </summary>
    public class GainLoginNoticeCmd : Command { public pbSystemNoticeChange data = new pbSystemNoticeChange(); }
    public class ServerUpdateNoticeCmd : Command { public pbSystemNoticeChange data = new pbSystemNoticeChange(); }

    // Races
    public class QualifyingQueryAnswerCmd : Command { public pbQualifyingChange data = new pbQualifyingChange(); }
    /// <summary>
    /// The query and update answers share pbQualifyingChange, which holds an optional timestamp and
    /// the races in update_list.
    /// </summary>
    public class QualifyingUpdateAnswerCmd : Command { public pbQualifyingChange data = new pbQualifyingChange(); }
    public class QualifyingApplyAnswerCmd : Command { public pbEmpty data = new pbEmpty(); }
    /// <summary>
    /// pbQualifyingRankChange lists the user's own rank for each race type.
    /// </summary>
    public class QualifyingRankChangeCmd : Command { public pbQualifyingRankChange data = new pbQualifyingRankChange(); }

    // Level map
    public class HistoricalDungeonStateRespCmd : Command { public pbDungeonChange data = new pbDungeonChange(); }
    /// <summary>
    /// The history, state update and level purchase replies all carry pbDungeonChange, differing
    /// only in command type.
    /// </summary>
    public class DungeonStateUpdateRespCmd : Command { public pbDungeonChange data = new pbDungeonChange(); }
    public class DungeonPurchaseRespCmd : Command { public pbDungeonChange data = new pbDungeonChange(); }
    /// <summary>
    /// Each pbDungeonBoard row gives a user id, a character base id, a nickname and one int value
    /// for each entrant.
    /// </summary>
    public class RequestHiddenDungeonBoardRespCmd : Command { public pbDungeonBoard data = new pbDungeonBoard(); }

    // Treasure hunt
    public class EnterTreasureMapAck : Command { public pbTreasureMap data = new pbTreasureMap(); }
    /// <summary>
    /// Carries a pbTreasureResult.
    /// </summary>
    public class CastShaiziAck : Command { public pbTreasureResult data = new pbTreasureResult(); }
}
