/*
 * Keeps the client copy of the qualifying races. SetRaceJoins merges server updates into
 * m_qualifyings by race type. It then recomputes the current player's rank in the first three
 * entries into RaceRankDic and refreshes the city window if it is visible. GetQualifyingUser sorts
 * a race's user list in place, highest score first. FindQualifyingUser turns such a sorted list
 * into the player's entry and 1-based rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using protobuf;
using Cmd;

/// <summary>
///  比赛数据管理器
/// </summary>
class RaceDataMgr : Singleton<RaceDataMgr>
{
    /// <summary>
    /// Timestamp from the last update that carried one; updates without it keep the old value.
    /// </summary>
    int m_qualifyingTimestamp;
    List<pbQualifying> m_qualifyings = new List<pbQualifying>();
    /// <summary>
    /// Maps a race position (0–2 in m_qualifyings) to the player's 1-based rank in that race, or 0
    /// when the player is not in its list.
    /// </summary>
    Dictionary<int, int> m_race_rank_dic = new Dictionary<int, int>();

    #region 公开方法
    public int qualifyingTimestamp
    {
        get { return m_qualifyingTimestamp; }
    }

    public void SetRaceJoins(pbQualifyingChange pbac, bool clear)
    {
        if (pbac.timestampSpecified == true)
        {
            m_qualifyingTimestamp = pbac.timestamp;
        }

        // With clear set, the update rebuilds the whole list; otherwise its entries are merged
        // into what is already held.
        if (clear == true)
            m_qualifyings.Clear();

        Logger.Debug("m_qualifyings.count = " + pbac.update_list.Count);
        for (int i = 0; i < pbac.update_list.Count; i++)
        {
            // Entries are matched by type. An unseen type is added as-is, and a known one gets
            // only the fields the update marks as specified.
            var jyz = m_qualifyings.Find( a => a.type == pbac.update_list[i].type );
            if (jyz == null)
            {
                m_qualifyings.Add(pbac.update_list[i]);
                continue;
            }

            //upd
            if (pbac.update_list[i].typeSpecified)
            {
                jyz.type = pbac.update_list[i].type;
            }

            if (pbac.update_list[i].signup_countSpecified)
            {
                jyz.signup_count  = pbac.update_list[i].signup_count;
            }

            if (pbac.update_list[i].stateSpecified)
            {
                jyz.state = pbac.update_list[i].state;
            }

            //user_list
            jyz.user_list.AddRange(pbac.update_list[i].user_list);
        }
        // m_qualifyings needs at least three entries at this point, because GetQualifyingUser
        // indexes by position. rank restarts at 0 for each race, so a player absent from a race
        // stays at 0.
        for (int i = 0; i < 3; i++)
        {
            if (!m_race_rank_dic.ContainsKey(i))
            {
                m_race_rank_dic.Add(i, 0);
            }
            int rank = 0;
            FindQualifyingUser(GetQualifyingUser(i), ref rank);
            m_race_rank_dic[i] = rank;
        }

        // The city window shows race stats, so it is refreshed only while it is shown (its panels
        // may still be sliding in: the query it sends on start is answered then).
        if (SingletonWindow<CityWindow>.Instance != null && SingletonWindow<CityWindow>.Instance.Wnd != null && SingletonWindow<CityWindow>.Instance.Wnd.activeSelf)
        {
            SingletonWindow<CityWindow>.Instance.RefreshRaceStats();
        }
    }

    public List<pbQualifying> GetQualifyings()
    {
        return m_qualifyings;
    }

    public Dictionary<int, int> RaceRankDic
    {
        get { return m_race_rank_dic; }
    }

    public List<pbQualifyingUser> GetQualifyingUser(int id)
    {
        // id is a list position, not a race type. The list stored on the entry is rewritten, so
        // the order persists and the returned list is that same object.
        List<pbQualifyingUser> temp_qualifyingList = m_qualifyings[id].user_list;
        // The list is sorted ascending by score, ties by ascending timestamp, then reversed. For
        // example, 10@t5, 20@t1, 20@t3 become 20@t3, 20@t1, 10@t5: highest score first, and on
        // equal score the later timestamp first.
        List<pbQualifyingUser> sorted = temp_qualifyingList
            .OrderBy(u => u, new QualifyingUserComparer())
            .ThenBy(u => u, new QualifyingUserTimeComparer())
            .ToList();
        temp_qualifyingList.Clear();
        temp_qualifyingList.AddRange(sorted);
        temp_qualifyingList.Reverse();
        return temp_qualifyingList;
    }

    public List<pbQualifyingUser> GetCurrentQualifyingUser()
    {
        if (!Singleton<User>.Instance.kupaoReady.typeSpecified
            || !Singleton<User>.Instance.kupaoReady.sub_typeSpecified)
        {
            return new List<pbQualifyingUser>() ;
        }
        // sub_type is 1-based (the join window sets 1–3), so one is subtracted to get the list
        // position; without both fields specified an empty list is returned.
        return GetQualifyingUser(Singleton<User>.Instance.kupaoReady.sub_type - 1);
    }

    public pbQualifyingUser FindQualifyingUser(List<pbQualifyingUser> qualifyingUserList, ref int rank)
    {
        pbQualifyingUser rtnQualifyingUser = null;

        for (int i = 0; i < qualifyingUserList.Count; i++)
        {
            if (Singleton<User>.Instance.id == qualifyingUserList[i].user_id)
            {
                rtnQualifyingUser = qualifyingUserList[i];
                // rank is the 1-based position in the list as given, so the list should already be
                // ordered by GetQualifyingUser; rank is left untouched when the player is not
                // found.
                rank = i + 1;
                return rtnQualifyingUser;
            }
        }
        return rtnQualifyingUser;
    }

    #endregion

    #region 排序
    /// <summary>
    /// 按分数排序
    /// </summary>
    public class QualifyingUserComparer : IComparer<pbQualifyingUser>
    {
        public QualifyingUserComparer() { }

        public int Compare(pbQualifyingUser x, pbQualifyingUser y)
        {
            return x.score.CompareTo(y.score);
        }
    }

    /// <summary>
    /// 按时间排序
    /// </summary>
    public class QualifyingUserTimeComparer : IComparer<pbQualifyingUser>
    {
        public QualifyingUserTimeComparer() { }

        public int Compare(pbQualifyingUser x, pbQualifyingUser y)
        {
            return x.timestamp.CompareTo(y.timestamp);
        }
    }
    #endregion
}
