// Stand-in for the game's server: signing up for a race (QualifyingApplyCmd) and the rank changes
// that follow, from the account's races (Account.Races; the query is answered in City.cs).
using System.Collections.Generic;
using Cmd;
using LitJson;
using protobuf;

public partial class GameServer
{
    /// <summary>Error codes of the ErrorCode table for a refused sign-up.</summary>
    public const int GoldNotEnough = 2001, DiamondNotEnough = 2002, QualifyingClosed = 4001, QualifyingApplied = 4002;

    /// <summary>
    /// Signs the account up for race id (its type): takes the entry cost of the Qualifying table
    /// (cost_type 1 diamond, 2 gold) and enters the account with its team and no score yet. Answers
    /// with the money left, the race's change (the client appends the entrants it is sent, so only
    /// the new one goes), the ranks, and last the apply answer, which opens the ranking.
    /// </summary>
    void On(Session s, QualifyingApplyCmd c)
    {
        Account acc = s.Account;
        pbQualifying race = acc.Races.Find(r => r.type == c.data.id);
        Dictionary<string, JsonData> row = new Tables(BundleDir).Row("Qualifying", c.data.id, "type");
        if (race == null || row == null)
        {
            s.Send(Error(QualifyingClosed));
            return;
        }
        if (race.state == pbQualifying.STATE_APLLIED)
        {
            s.Send(Error(QualifyingApplied));
            return;
        }
        int cost = Tables.Int(row, "cost_num");
        bool diamond = Tables.Int(row, "cost_type") == 1;
        if ((diamond ? acc.User.diamond : acc.User.gold) < cost)
        {
            s.Send(Error(diamond ? DiamondNotEnough : GoldNotEnough));
            return;
        }
        UpdateUserRespUserCmd money = new UpdateUserRespUserCmd();
        if (diamond)
            acc.User.diamond = money.data.diamond = acc.User.diamond - cost;
        else
            acc.User.gold = money.data.gold = acc.User.gold - cost;

        pbQualifyingUser me = new pbQualifyingUser();
        me.user_id = acc.User.id;
        me.nickname = acc.User.nickname;
        me.score = 0;
        me.timestamp = Now;
        me.pos_list.AddRange(acc.User.team.pos_list);
        race.user_list.Add(me);
        race.signup_count = race.signup_count + 1;
        race.state = pbQualifying.STATE_APLLIED;

        QualifyingUpdateAnswerCmd update = new QualifyingUpdateAnswerCmd();
        update.data.timestamp = Now;
        pbQualifying changed = new pbQualifying();
        changed.type = race.type;
        changed.signup_count = race.signup_count;
        changed.state = race.state;
        changed.user_list.Add(me);
        update.data.update_list.Add(changed);

        s.Send(money, update, RaceRanks(acc), new QualifyingApplyAnswerCmd());
    }

    /// <summary>
    /// The account's rank in each race (QualifyingRankChangeCmd): its place by score, highest
    /// first, the earlier entrant first on a tie; 0 where it has not signed up.
    /// </summary>
    public static QualifyingRankChangeCmd RaceRanks(Account acc)
    {
        QualifyingRankChangeCmd cmd = new QualifyingRankChangeCmd();
        cmd.data.timestamp = Now;
        foreach (pbQualifying race in acc.Races)
        {
            List<pbQualifyingUser> users = new List<pbQualifyingUser>(race.user_list);
            users.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : a.timestamp.CompareTo(b.timestamp));
            pbQualifyingRank rank = new pbQualifyingRank();
            rank.type = race.type;
            rank.rank = users.FindIndex(u => u.user_id == acc.User.id) + 1;
            cmd.data.update_list.Add(rank);
        }
        return cmd;
    }
}
