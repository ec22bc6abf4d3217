/// <summary>
/// resource type.
/// </summary>
public enum TResourceType : byte     // Underlying type for the enum
{
	/// <summary>
	/// Each *Max member follows its group, so the values depend on declaration order.
	/// </summary>
	Web,			// 0
    WebObject,
    WebMax,
    Loc,
    LocObject,
    LocMax,
    Max
}
