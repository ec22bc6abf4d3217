/*
 * Keeps a map tip widget positioned over a hidden level's Head child on the map.
 */
using UnityEngine;

public class LevelTip : MonoBehaviour {

    public int id;
    public Transform UI;
    public Transform Head;
    public Transform MapCamera;

    float Fomat;

	// Use this for initialization
	void Start () {

        // The tip is chosen by block number minus 1. Category 102 uses tips[1].
        int center = ConfigDungeonDataMgr.Get(id).category_id % 100 - 1;
        UI = SingletonWindow<MapWindow>.Instance.tips[center].transform;
        Head = this.transform.Find("Head");
        MapCamera = LevelManager.Instance.MapCamera.transform;

        Fomat = Vector3.Distance(Head.position, MapCamera.position);
	
	}

    // Update is called once per frame
    void Update()
    {
        // The tip is moved every frame so it follows the head as the map camera moves.
        UI.position = WorldToUI(Head.position);
    }

    public Vector3 WorldToUI(Vector3 point)
    {
        // The point is projected through the map camera to the screen, then into the NGUI camera's
        // world space, with z set to 0.
        Vector3 pos = MapCamera.GetComponent<Camera>().WorldToScreenPoint(point);
        Vector3 noloc = UICamera.currentCamera.ScreenToWorldPoint(pos);
        noloc.z = 0;
        return noloc;
    }
}
