/*
 * Keeps the client copy of the mailbox and applies server change sets to it. SetEmailChange
 * removes deleted mails by id, then appends updated mails whose id is not yet present, leaving
 * existing entries with that id untouched, and refreshes the city window's mail marker.
 * OldEmailList holds a snapshot of mails taken just before a claim request and is rebuilt each
 * time by InitOldEmailList.
 */
using System.Collections.Generic;
using protobuf;
using Cmd;

public class EmailDataMgr : Singleton<EmailDataMgr>
{
    private pbMail m_gain_email;
    private List<pbMail> m_email_list = new List<pbMail>();
    private List<pbMail> m_old_email_list;

    public bool IsEmpty
    {
        get
        {
            return m_email_list == null || m_email_list.Count == 0;
        }
    }

    public List<pbMail> EmailList
    {
        get { return m_email_list; }
    }

    public pbMail GainEmail
    {
        get { return m_gain_email; }
        set { m_gain_email = value; }
    }

    public List<pbMail> OldEmailList
    {
        get { return m_old_email_list; }
        set { m_old_email_list = value; }
    }

    public void InitOldEmailList()
    {
        if (OldEmailList != null)
        {
            OldEmailList.Clear();
            OldEmailList = null;
        }
        OldEmailList = new List<pbMail>();
    }

    public void SetEmailChange(pbMailChange pbmc)
    {
        for (int i = 0; i < pbmc.delete_list.Count; i++)
        {
            // Every mail sharing a deleted id is removed, so duplicate entries go too.
            m_email_list.RemoveAll(pbm => { return pbm.id == pbmc.delete_list[i].id; });
        }

        for (int i = 0; i < pbmc.update_list.Count; i++)
        {
            pbMail pm = m_email_list.Find(pbm => { return pbm.id == pbmc.update_list[i].id; });
            if (pm == null)
            {
                m_email_list.Add(pbmc.update_list[i]);
            }
        }
        
        CityWindow.RefreshEmailMark();
    }

    /// <summary>
    /// Returns the first reward in the mail with the same base_id through the ref argument; on a
    /// miss the ref value is left unchanged and false is returned.
    /// </summary>
    public bool IsExist(pbRewardItem reward_item, pbMail email_item, ref pbRewardItem exist_reward_item)
    {
        pbRewardItem found = email_item.item_list.Find(pbm =>
        {
            return reward_item.base_id == pbm.base_id;
        });
        if (found != null)
        {
            exist_reward_item = found;
            return true;
        }
        return false;
    }
}
