/*
 * Declares protobuf-net message contracts: one holds a list of reward items, the other holds lists
 * of players to delete and to update. Each list is created once and has no setter, so callers and
 * the serializer add to the same instance. Unknown fields are kept in a per-message extension
 * object.
 */
#pragma warning disable 1591
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbKuPaoResultACK")]
  public partial class pbKuPaoResultACK : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbKuPaoResultACK() {}
    
    /// <summary>
    /// The list is readonly, so its reference never changes, and a message with no items gives an
    /// empty list rather than null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbRewardItem> _treasure_box_reward_list = new global::System.Collections.Generic.List<pbRewardItem>();
    [global::ProtoBuf.ProtoMember(1, Name=@"treasure_box_reward_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbRewardItem> treasure_box_reward_list
    {
      get { return _treasure_box_reward_list; }
    }

    /// <summary>
    /// The field is passed by ref so the helper can create and store the extension object on first
    /// use when createIfMissing is true.
    /// </summary>
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbPlayerChange")]
  public partial class pbPlayerChange : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbPlayerChange() {}
    
    private readonly global::System.Collections.Generic.List<pbPlayer> _delete_list = new global::System.Collections.Generic.List<pbPlayer>();
    [global::ProtoBuf.ProtoMember(1, Name=@"delete_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbPlayer> delete_list
    {
      get { return _delete_list; }
    }
  
    private readonly global::System.Collections.Generic.List<pbPlayer> _update_list = new global::System.Collections.Generic.List<pbPlayer>();
    /// <summary>
    /// Field numbers 1 and 2 identify the lists on the wire, so changing them breaks reading of
    /// data already encoded.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbPlayer> update_list
    {
      get { return _update_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}

#pragma warning restore 1591
