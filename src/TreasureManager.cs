/*
 * Handles entering a treasure map. RequestEnterMap checks that the player holds enough of the
 * map's cost item. When the player does not, it offers a diamond top-up or an item purchase;
 * otherwise it sends one enter request. EnterTreasureLevel stores the server's map data, loads the
 * level scene and re-enables requests. Init then builds the view, starts the map music and opens
 * the scene window, and dice results reach that window through OnCastShaizi.
 */
using System;
using UnityEngine;
using protobuf;

public class TreasureManager: IDisposable
{
    /// <summary>
    /// Shared gate against repeated enter requests; it is cleared when a request is sent and set
    /// again only in EnterTreasureLevel.
    /// </summary>
    public static bool _canClick = true;
    ConfigTreasureMapData _mapData;
    public ConfigTreasureMapData mapData
    {
        get
        {
            return _mapData;
        }
    }
    static int _mapId;
    public static int mapId
    {
        get
        {
            return _mapId;
        }

        set
        {
            _mapId = value;
        }
    }

    /// <summary>
    /// Callbacks are built once and reused, so every message box gets the same delegate instance.
    /// </summary>
    static Action<Array> s_openDiamondCallback;
    static Action<Array> s_buyItemCallback;

    public static void RequestEnterMap(int mapId)
    {
        ConfigTreasureMapData data = ConfigTreasureMapDataMgr.Get(mapId);
        pbItem it = User.Instance.FindItem(data.cost_item_id);
        if (it == null || it.num < data.cost_num)
        {
            // With fewer than 60 diamonds the player is pointed to the diamond purchase. Otherwise
            // a buy-item offer is shown and a purchase-window count command is sent at once,
            // whether or not the offer is accepted.
            if (User.Instance.diamond < 60)
            {
                ConfigTipsData cdata = ConfigTipsDataMgr.Get(28005);
                string content = string.Format(cdata.content, 60);
                if (s_openDiamondCallback == null)
                {
                    s_openDiamondCallback = arg => { SingletonWindow<PurchaseWindow>.Instance.OpenDiamond(); };
                }
                MessageBox.Open(cdata.caption, content, MessageBox.Mode.OkCancel, s_openDiamondCallback, null, null);
            }
            else
            {
                ConfigTipsData cdata = ConfigTipsDataMgr.Get(28007);
                if (s_buyItemCallback == null)
                {
                    s_buyItemCallback = arg => {
                        Cmd.BuyItemUserCmd buyCmd = new Cmd.BuyItemUserCmd();
                        buyCmd.data.id = 30801;
                        Framework.Send(buyCmd);
                        Framework.Instance.SetTimeout();
                    };
                }
                MessageBox.Open(cdata.caption, cdata.content, MessageBox.Mode.OkCancel, s_buyItemCallback, null, null);
                Cmd.OpenPurchaseWindowCountCmd rest = new Cmd.OpenPurchaseWindowCountCmd();
                rest.data.id = 8;
                Framework.Send(rest);
            }

            return;
        }
        
        // The cost check runs before this gate, so the shortage dialogs still appear while a
        // request is pending.
        if (!_canClick)
        {
            return;
        }
        _canClick = false;
        // Stored statically because EnterTreasureLevel reads it later to look up the map config.
        _mapId = mapId;
        Cmd.EnterTreasureMapCmd cmd = new Cmd.EnterTreasureMapCmd();
        cmd.data.id = _mapId;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
    }
    
    pbTreasureMap _pbTM;
    public void EnterTreasureLevel(pbTreasureMap pbTM)
    {
        if (SingletonWindow<TreasureSceneWindow>.Instance != null)
        {
            SingletonWindow<TreasureSceneWindow>.Instance.Close();
        }
        _pbTM = pbTM;
        _mapData = ConfigTreasureMapDataMgr.Get(_mapId);
        // _pbTM and _mapData are set before the scene load starts because Init reads both.
        SceneManager.Instance.LoadLevelScene(_mapData.name, true);
        
        if (SingletonWindow<TreasureWindow>.Instance != null)
        {
            SingletonWindow<TreasureWindow>.Instance.Close();
        }
        _canClick = true;
    }

    public void Init(Action cb)
    {
        TreasureView.Instance.Init(_pbTM);
        SoundManager.PlayMusic(_mapData.music);
        SingletonWindow<TreasureSceneWindow>.Instance.Open();
        if (cb != null)
        {
            cb();
            cb = null;
        }
    }

    public void Dispose()
    {
    }

    public void Update()
    {
        
    }

    public static void OnCastShaizi(int diceNum, int restDices)
    {
        TreasureManager tm = Module<TreasureManager>.Instance;
        // Ignored unless the module exists and the scene window is open; the camera is set to
        // follow the player again before the window handles the roll.
        if (tm != null && SingletonWindow<TreasureSceneWindow>.Instance.IsOpened)
        {
            TreasureCamera.Instance.canFollowTarget = true;
            SingletonWindow<TreasureSceneWindow>.Instance.OnCastShaizi(diceNum, restDices);
        }
    }
}
