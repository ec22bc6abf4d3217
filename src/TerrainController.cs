/*
 * Terrain scene that keeps a rolling chain of pieces. Start creates the first piece, and each time
 * the current piece ends, the next one in ring order is built from its end position. Instance is
 * set after base initialization and cleared on destroy.
 */
using UnityEngine;

public class TerrainController : SceneController
{

	public static TerrainController Instance;

    public override Types type
    {
        get { return (Types.Terrain); }
    }

	protected override void Awake ()
	{
        base.Awake();	
		Instance = this;
	}
	
	void OnDestroy()
	{
		Instance = null;
	}
	
	int m_curIdx = -1;
	void Start()
	{
        if (controllers.Length > 0)
        {
		    m_curIdx = 0;
            controllers[m_curIdx].Create();
        }
	}

	void Update()
	{
        if (controllers.Length <= 0 || Player.Instance == null) return;

        if (controllers[m_curIdx].isEnd)
        {
            // Wraps around the ring: with 3 pieces and m_curIdx 2, the next is 0.
            int idx = (m_curIdx + 1) % controllers.Length;
            if (controllers[idx].isEmpty)
            {
                controllers[idx].startPos = controllers[m_curIdx].endPos;
                controllers[idx].Create();
                if (controllers[idx].isEmpty)
                {
                    Logger.Error("PieceController '{0}' is empty", controllers[idx].name);
                }
            }

            // The index advances only once the finished piece reports empty, so Update keeps
            // polling until then.
            if (controllers[m_curIdx].isEmpty)
            {
                m_curIdx = idx;
            }
        }
	}
}
