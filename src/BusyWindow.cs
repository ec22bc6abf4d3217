// 繁忙窗口
public class BusyWindow : SingletonWindow<BusyWindow>
{
    // 构造 繁忙窗口
    public BusyWindow() : base(GuiDefine.LayerType.Message1) { }

    // 获取 资源名
    public override string Bundle
    {
        // Resource name the window loads from.
        get{ return "BusyWindow";}
    }
    // 显示窗口
    protected override void OnStart()
    {
        // Only forwards to the base window.
        base.OnStart();
    }
    // 刷新窗口
    protected override void OnUpdate()
    {
        // Only forwards to the base window.
        base.OnUpdate();
    }
}
