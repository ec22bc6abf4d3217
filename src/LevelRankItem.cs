/*
 * Shows one leaderboard row made of a rank, a head sprite, a name and a score. Start caches the
 * four child widgets and then applies the public fields.
 */
using UnityEngine;

public class LevelRankItem : MonoBehaviour
{
    UILabel lbRank;
    UISprite spHead;
    UILabel lbName;
    UILabel lbScore;

    public int Rank = 0;
    public string HeadIcon;
    public string Name;
    public int Score = 0;

    // Use this for initialization
    void Start()
    {
        lbRank = transform.Find("Rank").GetComponent<UILabel>();
        spHead = transform.Find("Head").GetComponent<UISprite>();
        lbName = transform.Find("Name").GetComponent<UILabel>();
        lbScore = transform.Find("Score").GetComponent<UILabel>();

        SetRankItem(Rank, HeadIcon, Name, Score);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetRankItem(int rank, string headicon, string name, int score)
    {
        // A rank of -1 is shown as "-". This method needs Start to have cached the labels first.
        if (rank == -1)
        { lbRank.text = "-"; }
        else
        { lbRank.text = rank.ToString(); }
        spHead.spriteName = headicon;
        lbName.text = name;
        lbScore.text = score.ToString();
    }
}
