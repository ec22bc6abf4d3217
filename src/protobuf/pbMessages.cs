#pragma warning disable 1591
namespace protobuf
{
  /// <summary>
  /// Error codes the game handles itself (pbError.error_code); every other code is shown from the
  /// error code table.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"E_ERROR_CODE")]
  public enum E_ERROR_CODE
  {
    /// <summary>
    /// Only three codes have names, 1001 to 1003. pbError.error_code arrives as a plain int, so a
    /// handler compares through a cast: error_code == (int)E_ERROR_CODE.BACK_LOGIN_SESSIONEMPTY
    /// holds for 1002.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"BACK_LOGIN_SESSIONDIFF")]
    BACK_LOGIN_SESSIONDIFF = 1001,

    [global::ProtoBuf.ProtoEnum(Name=@"BACK_LOGIN_SESSIONEMPTY")]
    BACK_LOGIN_SESSIONEMPTY = 1002,

    /// <summary>
    /// 1003 is the last value. Any code above it or below 1001 has no member here and stays a bare
    /// int.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"BACK_LOGIN_UNKNOWERROR")]
    BACK_LOGIN_UNKNOWERROR = 1003,
  }

  /// <summary>
  /// Payload of the commands that carry nothing.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbEmpty")]
  public partial class pbEmpty : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Holds wire fields whose tag this class does not declare. protobuf-net parks them here
    /// instead of dropping them, so a message read from a sender with more fields and then written
    /// again keeps those fields. The holder stays null until the first unknown field or extension
    /// access needs it.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    
    /// <summary>
    /// The deserializer and the Cmd classes create messages through this parameterless constructor,
    /// so every field starts from its initializer.
    /// </summary>
    public pbEmpty() {}
    
    /// <summary>
    /// An explicit IExtensible implementation, reachable only through the interface. The field is
    /// passed by ref so that Extensible.GetExtensionObject can create and store the holder when
    /// createIfMissing is true and leave it null otherwise. Every message below repeats this pair
    /// of members.
    /// </summary>
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A single int: an id, a count or a time, depending on the command.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbId32")]
  public partial class pbId32 : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbId32() {}
    
    /// <summary>
    /// A plain field: DefaultValue(0) makes protobuf-net leave an id of 0 off the wire, and the
    /// reader gets 0 back from this initializer. GatewayUserCmd on first login therefore sends an
    /// empty message. pbId32 cannot tell "sent as 0" from "not sent".
    /// </summary>
    private int _id = default(int);
    /// <summary>
    /// Tag 1 is what goes on the wire; Name only labels the field in the schema. TwosComplement
    /// writes a plain varint, so small positive ids take one or two bytes, while any negative value
    /// takes ten because the sign extends it to 64 bits.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A single string: an order id, a name or a GM line, depending on the command.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbIdString")]
  public partial class pbIdString : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbIdString() {}
    
    /// <summary>
    /// Starts as an empty string, not null, and DefaultValue("") keeps an empty id off the wire. A
    /// missing field leaves this initial "" in place, so receivers can read id without a null check
    /// unless code has assigned null.
    /// </summary>
    private string _id = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string id
    {
      get { return _id; }
      set { _id = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Device report sent first on every game server connection (StartUpInfoCmd).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbStartUpInfo")]
  public partial class pbStartUpInfo : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbStartUpInfo() {}
    
    /// <summary>
    /// pbStartUpInfo uses tags 1 to 6 for phone_id, game_version, first_start_up, model,
    /// operate_system and platform_id. pbLoginReq reuses three of these names under other tags
    /// (game_version 3, platform_id 4), so the two messages are not interchangeable on the wire.
    /// </summary>
    private string _phone_id = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"phone_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string phone_id
    {
      get { return _phone_id; }
      set { _phone_id = value; }
    }

    private string _game_version = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"game_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string game_version
    {
      get { return _game_version; }
      set { _game_version = value; }
    }

    /// <summary>
    /// An int, not a bool. 0 is both its default and what a reader sees when the sender left the
    /// field off.
    /// </summary>
    private int _first_start_up = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"first_start_up", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int first_start_up
    {
      get { return _first_start_up; }
      set { _first_start_up = value; }
    }

    /// <summary>
    /// model and operate_system are free text. Empty values are not written and read back as "".
    /// </summary>
    private string _model = "";
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"model", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string model
    {
      get { return _model; }
      set { _model = value; }
    }

    private string _operate_system = "";
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"operate_system", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string operate_system
    {
      get { return _operate_system; }
      set { _operate_system = value; }
    }

    /// <summary>
    /// platform_id sits at tag 6 here and at tag 4 in pbLoginReq.
    /// </summary>
    private int _platform_id = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"platform_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int platform_id
    {
      get { return _platform_id; }
      set { _platform_id = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Login on the game server (LoginUserCmd); udid is the account the gateway was given.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbLoginReq")]
  public partial class pbLoginReq : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbLoginReq() {}
    
    /// <summary>
    /// phone_id keeps tag 1, as in pbStartUpInfo. The remaining fields follow in tag order:
    /// network, game_version, platform_id, token, udid.
    /// </summary>
    private string _phone_id = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"phone_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string phone_id
    {
      get { return _phone_id; }
      set { _phone_id = value; }
    }

    /// <summary>
    /// network is a bare int. This message defines no values or range for it.
    /// </summary>
    private int _network = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"network", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int network
    {
      get { return _network; }
      set { _network = value; }
    }

    private string _game_version = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"game_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string game_version
    {
      get { return _game_version; }
      set { _game_version = value; }
    }

    private int _platform_id = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"platform_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int platform_id
    {
      get { return _platform_id; }
      set { _platform_id = value; }
    }

    /// <summary>
    /// An empty token is not written at all, so the receiver cannot tell it from a missing one.
    /// </summary>
    private string _token = "";
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"token", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string token
    {
      get { return _token; }
      set { _token = value; }
    }

    /// <summary>
    /// udid is the last field, at tag 6, with the same empty-string default.
    /// </summary>
    private string _udid = "";
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"udid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string udid
    {
      get { return _udid; }
      set { _udid = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Login reply: the session the client keeps for SessionCheckUserCmd, and its expiry in seconds.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbLoginAck")]
  public partial class pbLoginAck : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbLoginAck() {}
    
    /// <summary>
    /// A session of 0 is the default and is not written, so a reply carrying 0 and a reply omitting
    /// the field read the same.
    /// </summary>
    private int _session = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"session", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int session
    {
      get { return _session; }
      set { _session = value; }
    }

    private int _session_expiration_timestamp = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"session_expiration_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int session_expiration_timestamp
    {
      get { return _session_expiration_timestamp; }
      set { _session_expiration_timestamp = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Resumes a session after a reconnect (SessionCheckUserCmd).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbSessionCheckReq")]
  public partial class pbSessionCheckReq : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbSessionCheckReq() {}
    
    /// <summary>
    /// Both fields are plain ints at tags 1 and 2. A user_id or session of 0 is left off the wire,
    /// as with every DefaultValue field.
    /// </summary>
    private int _user_id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int user_id
    {
      get { return _user_id; }
      set { _user_id = value; }
    }

    private int _session = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"session", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int session
    {
      get { return _session; }
      set { _session = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Gateway reply: the game server to connect to.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbServer")]
  public partial class pbServer : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbServer() {}
    
    /// <summary>
    /// Nothing here checks ip or port. An empty ip or a port outside 0..65535 arrives unchanged for
    /// the connecting code to handle.
    /// </summary>
    private string _ip = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ip", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ip
    {
      get { return _ip; }
      set { _ip = value; }
    }

    private int _port = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"port", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int port
    {
      get { return _port; }
      set { _port = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Error reply; error_code is a row of the error code table (see E_ERROR_CODE).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbError")]
  public partial class pbError : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbError() {}
    
    /// <summary>
    /// A plain int, not the E_ERROR_CODE type, so any number the server sends can be read. 0 is the
    /// default and is not written.
    /// </summary>
    private int _error_code = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"error_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int error_code
    {
      get { return _error_code; }
      set { _error_code = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Server time, in seconds since 1970-01-01 UTC.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbDateInfo")]
  public partial class pbDateInfo : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbDateInfo() {}
    
    /// <summary>
    /// An int of seconds holds at most 2147483647 seconds after 1970. A value of 0 is both the
    /// default and what an omitted field reads as.
    /// </summary>
    private int _timestamp = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int timestamp
    {
      get { return _timestamp; }
      set { _timestamp = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One team slot: position (1..3) and the character base id in it.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbTeamPos")]
  public partial class pbTeamPos : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbTeamPos() {}
    
    /// <summary>
    /// A slot whose base_id is 0 is written as pos only and read back with base_id 0.
    /// </summary>
    private int _pos = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"pos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int pos
    {
      get { return _pos; }
      set { _pos = value; }
    }

    private int _base_id = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int base_id
    {
      get { return _base_id; }
      set { _base_id = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The team; also the payload of EditTeamUserCmd.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbTeamPosList")]
  public partial class pbTeamPosList : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbTeamPosList() {}
    
    /// <summary>
    /// The list is created with the message and exposed only through a getter. Senders Add to it,
    /// and protobuf-net appends decoded items to it when reading. It is never null, and wire order
    /// is kept.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbTeamPos> _pos_list = new global::System.Collections.Generic.List<pbTeamPos>();
    [global::ProtoBuf.ProtoMember(1, Name=@"pos_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbTeamPos> pos_list
    {
      get { return _pos_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The account. Each field is copied by User.RefreshUser only when it was sent; team replaces the
  /// whole team when present.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbUser")]
  public partial class pbUser : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbUser() {}
    
    /// <summary>
    /// The nullable backing value stays null until something assigns id, which is how pbUser tells
    /// a sent field from an unsent one. Code that must know whether a field arrived reads
    /// idSpecified, not id.
    /// </summary>
    private int? _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int id
    {
      // For an unset field, ?? returns default(int), so id reads 0 both when the server sent 0 and
      // when it sent nothing.
      get { return _id?? default(int); }
      set { _id = value; }
    }
    /// <summary>
    /// XmlIgnore and Browsable(false) keep the flag out of XML serialization and property grids.
    /// protobuf-net does not write it either, since it has no ProtoMember attribute.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return _id != null; }
      // Setting true on an unset field makes value == (_id == null) true, so _id becomes id, which
      // reads 0. Setting true on a set field changes nothing. Setting false clears a set field to
      // null and does nothing to an unset one. Every Specified setter below works the same way.
      set { if (value == (_id== null)) _id = value ? id : (int?)null; }
    }
    /// <summary>
    /// protobuf-net calls ShouldSerializeid to decide whether to write the field. An unset id is
    /// left off, while an id explicitly set to 0 is written, a difference the plain DefaultValue
    /// fields cannot make.
    /// </summary>
    private bool ShouldSerializeid() { return idSpecified; }
    /// <summary>
    /// Clears the field back to unset by going through idSpecified.
    /// </summary>
    private void Resetid() { idSpecified = false; }

    /// <summary>
    /// String fields use null as unset. The getter gives "" for an unset udid, so udidSpecified is
    /// the only way to tell an absent udid from an empty one.
    /// </summary>
    private string _udid;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"udid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string udid
    {
      get { return _udid?? ""; }
      set { _udid = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool udidSpecified
    {
      get { return _udid != null; }
      set { if (value == (_udid== null)) _udid = value ? udid : (string)null; }
    }
    private bool ShouldSerializeudid() { return udidSpecified; }
    private void Resetudid() { udidSpecified = false; }

    private string _acc_name;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"acc_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string acc_name
    {
      get { return _acc_name?? ""; }
      set { _acc_name = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool acc_nameSpecified
    {
      get { return _acc_name != null; }
      set { if (value == (_acc_name== null)) _acc_name = value ? acc_name : (string)null; }
    }
    private bool ShouldSerializeacc_name() { return acc_nameSpecified; }
    private void Resetacc_name() { acc_nameSpecified = false; }

    /// <summary>
    /// Assigning "" marks nickname as set, so it is written as an empty string. In the plain string
    /// fields of other messages, an empty value is dropped instead.
    /// </summary>
    private string _nickname;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string nickname
    {
      get { return _nickname?? ""; }
      set { _nickname = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool nicknameSpecified
    {
      get { return _nickname != null; }
      set { if (value == (_nickname== null)) _nickname = value ? nickname : (string)null; }
    }
    private bool ShouldSerializenickname() { return nicknameSpecified; }
    private void Resetnickname() { nicknameSpecified = false; }

    /// <summary>
    /// lv, exp, gold, diamond and vigor each have their own flag, so an update carrying only gold
    /// leaves the other four unset. Copying every field without checking the flags would overwrite
    /// them with 0.
    /// </summary>
    private int? _lv;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int lv
    {
      get { return _lv?? default(int); }
      set { _lv = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool lvSpecified
    {
      get { return _lv != null; }
      set { if (value == (_lv== null)) _lv = value ? lv : (int?)null; }
    }
    private bool ShouldSerializelv() { return lvSpecified; }
    private void Resetlv() { lvSpecified = false; }

    private int? _exp;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int exp
    {
      get { return _exp?? default(int); }
      set { _exp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool expSpecified
    {
      get { return _exp != null; }
      set { if (value == (_exp== null)) _exp = value ? exp : (int?)null; }
    }
    private bool ShouldSerializeexp() { return expSpecified; }
    private void Resetexp() { expSpecified = false; }

    /// <summary>
    /// gold and diamond are independent optional ints, so a reply may change one currency and omit
    /// the other.
    /// </summary>
    private int? _gold;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int gold
    {
      get { return _gold?? default(int); }
      set { _gold = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool goldSpecified
    {
      get { return _gold != null; }
      set { if (value == (_gold== null)) _gold = value ? gold : (int?)null; }
    }
    private bool ShouldSerializegold() { return goldSpecified; }
    private void Resetgold() { goldSpecified = false; }

    private int? _diamond;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"diamond", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int diamond
    {
      get { return _diamond?? default(int); }
      set { _diamond = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool diamondSpecified
    {
      get { return _diamond != null; }
      set { if (value == (_diamond== null)) _diamond = value ? diamond : (int?)null; }
    }
    private bool ShouldSerializediamond() { return diamondSpecified; }
    private void Resetdiamond() { diamondSpecified = false; }

    /// <summary>
    /// Reads 0 when unsent, like every optional int here. vigorSpecified tells an absent value from
    /// a sent 0.
    /// </summary>
    private int? _vigor;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"vigor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int vigor
    {
      get { return _vigor?? default(int); }
      set { _vigor = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool vigorSpecified
    {
      get { return _vigor != null; }
      set { if (value == (_vigor== null)) _vigor = value ? vigor : (int?)null; }
    }
    private bool ShouldSerializevigor() { return vigorSpecified; }
    private void Resetvigor() { vigorSpecified = false; }

    /// <summary>
    /// An optional int at tag 10. open_team_posSpecified shows whether it came with this message.
    /// </summary>
    private int? _open_team_pos;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"open_team_pos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int open_team_pos
    {
      get { return _open_team_pos?? default(int); }
      set { _open_team_pos = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool open_team_posSpecified
    {
      get { return _open_team_pos != null; }
      set { if (value == (_open_team_pos== null)) _open_team_pos = value ? open_team_pos : (int?)null; }
    }
    private bool ShouldSerializeopen_team_pos() { return open_team_posSpecified; }
    private void Resetopen_team_pos() { open_team_posSpecified = false; }

    /// <summary>
    /// The timestamps of pbUser are plain ints, each with its own flag. An unsent one reads 0.
    /// </summary>
    private int? _vigor_recover_timestamp;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"vigor_recover_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int vigor_recover_timestamp
    {
      get { return _vigor_recover_timestamp?? default(int); }
      set { _vigor_recover_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool vigor_recover_timestampSpecified
    {
      get { return _vigor_recover_timestamp != null; }
      set { if (value == (_vigor_recover_timestamp== null)) _vigor_recover_timestamp = value ? vigor_recover_timestamp : (int?)null; }
    }
    private bool ShouldSerializevigor_recover_timestamp() { return vigor_recover_timestampSpecified; }
    private void Resetvigor_recover_timestamp() { vigor_recover_timestampSpecified = false; }

    private int? _login_reward_day;
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"login_reward_day", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int login_reward_day
    {
      get { return _login_reward_day?? default(int); }
      set { _login_reward_day = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool login_reward_daySpecified
    {
      get { return _login_reward_day != null; }
      set { if (value == (_login_reward_day== null)) _login_reward_day = value ? login_reward_day : (int?)null; }
    }
    private bool ShouldSerializelogin_reward_day() { return login_reward_daySpecified; }
    private void Resetlogin_reward_day() { login_reward_daySpecified = false; }

    private int? _login_reward_timestamp;
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"login_reward_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int login_reward_timestamp
    {
      get { return _login_reward_timestamp?? default(int); }
      set { _login_reward_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool login_reward_timestampSpecified
    {
      get { return _login_reward_timestamp != null; }
      set { if (value == (_login_reward_timestamp== null)) _login_reward_timestamp = value ? login_reward_timestamp : (int?)null; }
    }
    private bool ShouldSerializelogin_reward_timestamp() { return login_reward_timestampSpecified; }
    private void Resetlogin_reward_timestamp() { login_reward_timestampSpecified = false; }

    /// <summary>
    /// super_vip_flag and super_vip_times are separate optional ints, so either one can arrive
    /// without the other.
    /// </summary>
    private int? _super_vip_flag;
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"super_vip_flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int super_vip_flag
    {
      get { return _super_vip_flag?? default(int); }
      set { _super_vip_flag = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool super_vip_flagSpecified
    {
      get { return _super_vip_flag != null; }
      set { if (value == (_super_vip_flag== null)) _super_vip_flag = value ? super_vip_flag : (int?)null; }
    }
    private bool ShouldSerializesuper_vip_flag() { return super_vip_flagSpecified; }
    private void Resetsuper_vip_flag() { super_vip_flagSpecified = false; }

    /// <summary>
    /// Tag 15 is the last tag whose wire key fits in one byte. From tag 16 on, each key takes two
    /// bytes.
    /// </summary>
    private int? _super_vip_times;
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"super_vip_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int super_vip_times
    {
      get { return _super_vip_times?? default(int); }
      set { _super_vip_times = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool super_vip_timesSpecified
    {
      get { return _super_vip_times != null; }
      set { if (value == (_super_vip_times== null)) _super_vip_times = value ? super_vip_times : (int?)null; }
    }
    private bool ShouldSerializesuper_vip_times() { return super_vip_timesSpecified; }
    private void Resetsuper_vip_times() { super_vip_timesSpecified = false; }

    /// <summary>
    /// The one pbUser field without a Specified pair. It is a message reference, null by default,
    /// and DefaultValue(null) keeps a null team off the wire, so presence means team != null. A
    /// team with an empty pos_list is still written as an empty sub-message and read back as a
    /// non-null team with no slots.
    /// </summary>
    private pbTeamPosList _team = null;
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"team", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public pbTeamPosList team
    {
      get { return _team; }
      set { _team = value; }
    }

    /// <summary>
    /// Optional like the fields above it. An unsent value reads 0, not a time, so checks on it go
    /// through all_items_free_timestampSpecified.
    /// </summary>
    private int? _all_items_free_timestamp;
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"all_items_free_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int all_items_free_timestamp
    {
      get { return _all_items_free_timestamp?? default(int); }
      set { _all_items_free_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool all_items_free_timestampSpecified
    {
      get { return _all_items_free_timestamp != null; }
      set { if (value == (_all_items_free_timestamp== null)) _all_items_free_timestamp = value ? all_items_free_timestamp : (int?)null; }
    }
    private bool ShouldSerializeall_items_free_timestamp() { return all_items_free_timestampSpecified; }
    private void Resetall_items_free_timestamp() { all_items_free_timestampSpecified = false; }

    /// <summary>
    /// Same scheme as the other pbUser timestamps: int seconds with a flag, reading 0 when absent.
    /// </summary>
    private int? _vigor_inf_timestamp;
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"vigor_inf_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int vigor_inf_timestamp
    {
      get { return _vigor_inf_timestamp?? default(int); }
      set { _vigor_inf_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool vigor_inf_timestampSpecified
    {
      get { return _vigor_inf_timestamp != null; }
      set { if (value == (_vigor_inf_timestamp== null)) _vigor_inf_timestamp = value ? vigor_inf_timestamp : (int?)null; }
    }
    private bool ShouldSerializevigor_inf_timestamp() { return vigor_inf_timestampSpecified; }
    private void Resetvigor_inf_timestamp() { vigor_inf_timestampSpecified = false; }

    /// <summary>
    /// best_score, last_score and weekly_best_score are three separate optional ints, so a message
    /// may carry any subset of them.
    /// </summary>
    private int? _best_score;
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"best_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int best_score
    {
      get { return _best_score?? default(int); }
      set { _best_score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool best_scoreSpecified
    {
      get { return _best_score != null; }
      set { if (value == (_best_score== null)) _best_score = value ? best_score : (int?)null; }
    }
    private bool ShouldSerializebest_score() { return best_scoreSpecified; }
    private void Resetbest_score() { best_scoreSpecified = false; }

    private int? _last_score;
    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"last_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int last_score
    {
      get { return _last_score?? default(int); }
      set { _last_score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool last_scoreSpecified
    {
      get { return _last_score != null; }
      set { if (value == (_last_score== null)) _last_score = value ? last_score : (int?)null; }
    }
    private bool ShouldSerializelast_score() { return last_scoreSpecified; }
    private void Resetlast_score() { last_scoreSpecified = false; }

    private int? _weekly_best_score;
    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"weekly_best_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int weekly_best_score
    {
      get { return _weekly_best_score?? default(int); }
      set { _weekly_best_score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool weekly_best_scoreSpecified
    {
      get { return _weekly_best_score != null; }
      set { if (value == (_weekly_best_score== null)) _weekly_best_score = value ? weekly_best_score : (int?)null; }
    }
    private bool ShouldSerializeweekly_best_score() { return weekly_best_scoreSpecified; }
    private void Resetweekly_best_score() { weekly_best_scoreSpecified = false; }

    /// <summary>
    /// guide_id reads 0 when unsent. guide_idSpecified tells that case apart from a sent 0.
    /// </summary>
    private int? _guide_id;
    [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"guide_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int guide_id
    {
      get { return _guide_id?? default(int); }
      set { _guide_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool guide_idSpecified
    {
      get { return _guide_id != null; }
      set { if (value == (_guide_id== null)) _guide_id = value ? guide_id : (int?)null; }
    }
    private bool ShouldSerializeguide_id() { return guide_idSpecified; }
    private void Resetguide_id() { guide_idSpecified = false; }

    /// <summary>
    /// dungeon_last_id, dungeon_player_base_id, dungeon_total_stars, dungeon_biggest_id and
    /// dungeon_dialogue_id sit at tags 23 to 27, each independently optional.
    /// </summary>
    private int? _dungeon_last_id;
    [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"dungeon_last_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dungeon_last_id
    {
      get { return _dungeon_last_id?? default(int); }
      set { _dungeon_last_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool dungeon_last_idSpecified
    {
      get { return _dungeon_last_id != null; }
      set { if (value == (_dungeon_last_id== null)) _dungeon_last_id = value ? dungeon_last_id : (int?)null; }
    }
    private bool ShouldSerializedungeon_last_id() { return dungeon_last_idSpecified; }
    private void Resetdungeon_last_id() { dungeon_last_idSpecified = false; }

    private int? _dungeon_player_base_id;
    [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"dungeon_player_base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dungeon_player_base_id
    {
      get { return _dungeon_player_base_id?? default(int); }
      set { _dungeon_player_base_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool dungeon_player_base_idSpecified
    {
      get { return _dungeon_player_base_id != null; }
      set { if (value == (_dungeon_player_base_id== null)) _dungeon_player_base_id = value ? dungeon_player_base_id : (int?)null; }
    }
    private bool ShouldSerializedungeon_player_base_id() { return dungeon_player_base_idSpecified; }
    private void Resetdungeon_player_base_id() { dungeon_player_base_idSpecified = false; }

    private int? _dungeon_total_stars;
    [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"dungeon_total_stars", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dungeon_total_stars
    {
      get { return _dungeon_total_stars?? default(int); }
      set { _dungeon_total_stars = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool dungeon_total_starsSpecified
    {
      get { return _dungeon_total_stars != null; }
      set { if (value == (_dungeon_total_stars== null)) _dungeon_total_stars = value ? dungeon_total_stars : (int?)null; }
    }
    private bool ShouldSerializedungeon_total_stars() { return dungeon_total_starsSpecified; }
    private void Resetdungeon_total_stars() { dungeon_total_starsSpecified = false; }

    private int? _dungeon_biggest_id;
    [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"dungeon_biggest_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dungeon_biggest_id
    {
      get { return _dungeon_biggest_id?? default(int); }
      set { _dungeon_biggest_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool dungeon_biggest_idSpecified
    {
      get { return _dungeon_biggest_id != null; }
      set { if (value == (_dungeon_biggest_id== null)) _dungeon_biggest_id = value ? dungeon_biggest_id : (int?)null; }
    }
    private bool ShouldSerializedungeon_biggest_id() { return dungeon_biggest_idSpecified; }
    private void Resetdungeon_biggest_id() { dungeon_biggest_idSpecified = false; }

    private int? _dungeon_dialogue_id;
    [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"dungeon_dialogue_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dungeon_dialogue_id
    {
      get { return _dungeon_dialogue_id?? default(int); }
      set { _dungeon_dialogue_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool dungeon_dialogue_idSpecified
    {
      get { return _dungeon_dialogue_id != null; }
      set { if (value == (_dungeon_dialogue_id== null)) _dungeon_dialogue_id = value ? dungeon_dialogue_id : (int?)null; }
    }
    private bool ShouldSerializedungeon_dialogue_id() { return dungeon_dialogue_idSpecified; }
    private void Resetdungeon_dialogue_id() { dungeon_dialogue_idSpecified = false; }

    /// <summary>
    /// nickname_flag is an optional int. A missing flag and a flag sent as 0 both read 0, and only
    /// nickname_flagSpecified separates them.
    /// </summary>
    private int? _nickname_flag;
    [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"nickname_flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int nickname_flag
    {
      get { return _nickname_flag?? default(int); }
      set { _nickname_flag = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool nickname_flagSpecified
    {
      get { return _nickname_flag != null; }
      set { if (value == (_nickname_flag== null)) _nickname_flag = value ? nickname_flag : (int?)null; }
    }
    private bool ShouldSerializenickname_flag() { return nickname_flagSpecified; }
    private void Resetnickname_flag() { nickname_flagSpecified = false; }

    /// <summary>
    /// Optional here, but a plain field in pbPurchaseSuccess, where a 0 flag is never written.
    /// </summary>
    private int? _first_purchase_flag;
    [global::ProtoBuf.ProtoMember(29, IsRequired = false, Name=@"first_purchase_flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int first_purchase_flag
    {
      get { return _first_purchase_flag?? default(int); }
      set { _first_purchase_flag = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool first_purchase_flagSpecified
    {
      get { return _first_purchase_flag != null; }
      set { if (value == (_first_purchase_flag== null)) _first_purchase_flag = value ? first_purchase_flag : (int?)null; }
    }
    private bool ShouldSerializefirst_purchase_flag() { return first_purchase_flagSpecified; }
    private void Resetfirst_purchase_flag() { first_purchase_flagSpecified = false; }

    private int? _daily_gift_flag;
    [global::ProtoBuf.ProtoMember(30, IsRequired = false, Name=@"daily_gift_flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int daily_gift_flag
    {
      get { return _daily_gift_flag?? default(int); }
      set { _daily_gift_flag = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool daily_gift_flagSpecified
    {
      get { return _daily_gift_flag != null; }
      set { if (value == (_daily_gift_flag== null)) _daily_gift_flag = value ? daily_gift_flag : (int?)null; }
    }
    private bool ShouldSerializedaily_gift_flag() { return daily_gift_flagSpecified; }
    private void Resetdaily_gift_flag() { daily_gift_flagSpecified = false; }

    /// <summary>
    /// Tag 31 is the highest tag in pbUser. The field is optional like the other timestamps.
    /// </summary>
    private int? _time_limit_gift_timestamp;
    [global::ProtoBuf.ProtoMember(31, IsRequired = false, Name=@"time_limit_gift_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int time_limit_gift_timestamp
    {
      get { return _time_limit_gift_timestamp?? default(int); }
      set { _time_limit_gift_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool time_limit_gift_timestampSpecified
    {
      get { return _time_limit_gift_timestamp != null; }
      set { if (value == (_time_limit_gift_timestamp== null)) _time_limit_gift_timestamp = value ? time_limit_gift_timestamp : (int?)null; }
    }
    private bool ShouldSerializetime_limit_gift_timestamp() { return time_limit_gift_timestampSpecified; }
    private void Resettime_limit_gift_timestamp() { time_limit_gift_timestampSpecified = false; }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// An owned character; state 1 = trial (until timeout_timestamp), 2 = bought.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbPlayer")]
  public partial class pbPlayer : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbPlayer() {}
    
    /// <summary>
    /// base_id is the only plain field of pbPlayer. lv, state and timeout_timestamp are optional,
    /// so a change message can carry just the base_id and the fields that changed.
    /// </summary>
    private int _base_id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int base_id
    {
      get { return _base_id; }
      set { _base_id = value; }
    }

    /// <summary>
    /// An unsent lv reads 0, so lvSpecified tells a missing level apart from a sent one.
    /// </summary>
    private int? _lv;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int lv
    {
      get { return _lv?? default(int); }
      set { _lv = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool lvSpecified
    {
      get { return _lv != null; }
      set { if (value == (_lv== null)) _lv = value ? lv : (int?)null; }
    }
    private bool ShouldSerializelv() { return lvSpecified; }
    private void Resetlv() { lvSpecified = false; }

    /// <summary>
    /// An unsent state reads 0, which is neither of the values 1 and 2. stateSpecified tells that
    /// case apart.
    /// </summary>
    private int? _state;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int state
    {
      get { return _state?? default(int); }
      set { _state = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool stateSpecified
    {
      get { return _state != null; }
      set { if (value == (_state== null)) _state = value ? state : (int?)null; }
    }
    private bool ShouldSerializestate() { return stateSpecified; }
    private void Resetstate() { stateSpecified = false; }

    private int? _timeout_timestamp;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"timeout_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int timeout_timestamp
    {
      get { return _timeout_timestamp?? default(int); }
      set { _timeout_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool timeout_timestampSpecified
    {
      get { return _timeout_timestamp != null; }
      set { if (value == (_timeout_timestamp== null)) _timeout_timestamp = value ? timeout_timestamp : (int?)null; }
    }
    private bool ShouldSerializetimeout_timestamp() { return timeout_timestampSpecified; }
    private void Resettimeout_timestamp() { timeout_timestampSpecified = false; }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// An item id and a count (rewards, used and picked-up items).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbRewardItem")]
  public partial class pbRewardItem : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbRewardItem() {}
    
    /// <summary>
    /// Both fields are plain ints. An item with num 0 is written as base_id only and reads back
    /// with num 0, and nothing here rejects a negative num.
    /// </summary>
    private int _base_id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int base_id
    {
      get { return _base_id; }
      set { _base_id = value; }
    }

    private int _num = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int num
    {
      get { return _num; }
      set { _num = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Rewards of a gift code.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbRewardItemList")]
  public partial class pbRewardItemList : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbRewardItemList() {}
    
    /// <summary>
    /// Read-only list, filled with Add and appended to on reading. It is empty, not null, when no
    /// rewards come.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbRewardItem> _reward_list = new global::System.Collections.Generic.List<pbRewardItem>();
    [global::ProtoBuf.ProtoMember(1, Name=@"reward_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbRewardItem> reward_list
    {
      get { return _reward_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A paid purchase went through: the purchase config id, and 1 when it was the first purchase.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbPurchaseSuccess")]
  public partial class pbPurchaseSuccess : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbPurchaseSuccess() {}
    
    /// <summary>
    /// Plain field: an id of 0 is left off the wire and reads 0.
    /// </summary>
    private int _id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }

    /// <summary>
    /// A plain int here with DefaultValue 0, so a non-first purchase sends no flag at all and the
    /// reader sees 0.
    /// </summary>
    private int _first_purchase_flag = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"first_purchase_flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int first_purchase_flag
    {
      get { return _first_purchase_flag; }
      set { _first_purchase_flag = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Run request (EnterKuPaoUserCmd): type 1 = challenge, 2 = race (sub_type = race 1..3), 3 = level
  /// (id = dungeon id).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbKuPaoStart")]
  public partial class pbKuPaoStart : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbKuPaoStart() {}
    
    /// <summary>
    /// type and sub_type are optional, while id and player_base_id are plain. A challenge run can
    /// leave sub_type unset so it is not written, whereas an id of 0 is dropped by its DefaultValue
    /// either way.
    /// </summary>
    private int? _type;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int type
    {
      get { return _type?? default(int); }
      set { _type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool typeSpecified
    {
      get { return _type != null; }
      set { if (value == (_type== null)) _type = value ? type : (int?)null; }
    }
    private bool ShouldSerializetype() { return typeSpecified; }
    private void Resettype() { typeSpecified = false; }

    /// <summary>
    /// sub_typeSpecified shows whether a race number was given. An unset value reads 0, which is
    /// outside 1..3.
    /// </summary>
    private int? _sub_type;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"sub_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int sub_type
    {
      get { return _sub_type?? default(int); }
      set { _sub_type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool sub_typeSpecified
    {
      get { return _sub_type != null; }
      set { if (value == (_sub_type== null)) _sub_type = value ? sub_type : (int?)null; }
    }
    private bool ShouldSerializesub_type() { return sub_typeSpecified; }
    private void Resetsub_type() { sub_typeSpecified = false; }

    /// <summary>
    /// Plain field: 0 is not written, so a run type that needs no dungeon id sends none.
    /// </summary>
    private int _id = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }

    /// <summary>
    /// The character of the run, as a plain int. 0 is left off the wire.
    /// </summary>
    private int _player_base_id = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"player_base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int player_base_id
    {
      get { return _player_base_id; }
      set { _player_base_id = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Run accepted: the run type and the run timestamp that the result must send back.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbKuPaoStartACK")]
  public partial class pbKuPaoStartACK : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbKuPaoStartACK() {}
    
    /// <summary>
    /// Here type is a plain field, unlike the optional type of pbKuPaoStart, so a type of 0 is
    /// never written.
    /// </summary>
    private int _type = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int type
    {
      get { return _type; }
      set { _type = value; }
    }

    /// <summary>
    /// Plain int. 0 is both the default and what a missing field reads as.
    /// </summary>
    private int _timestamp = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int timestamp
    {
      get { return _timestamp; }
      set { _timestamp = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// How many times a boss was beaten in a run.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbKillBoss")]
  public partial class pbKillBoss : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbKillBoss() {}
    
    /// <summary>
    /// boss_id and times are plain ints. An entry with times 0 carries only its boss_id.
    /// </summary>
    private int _boss_id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"boss_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int boss_id
    {
      get { return _boss_id; }
      set { _boss_id = value; }
    }

    private int _times = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int times
    {
      get { return _times; }
      set { _times = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Run result (KuPaoResultCmd); KuPaoCloseDeductCmd sends only timestamp and use_item_list.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbKuPaoResult")]
  public partial class pbKuPaoResult : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbKuPaoResult() {}
    
    /// <summary>
    /// Every scalar in pbKuPaoResult is a plain int with DefaultValue 0, so a result only writes
    /// its non-zero values. A run with no jumps has no jump_times field, and the reader sees 0.
    /// </summary>
    private int _type = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int type
    {
      get { return _type; }
      set { _type = value; }
    }

    private int _timestamp = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int timestamp
    {
      get { return _timestamp; }
      set { _timestamp = value; }
    }

    /// <summary>
    /// score, gold and exp are plain ints, so none of them can be marked as sent-but-zero.
    /// </summary>
    private int _score = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int score
    {
      get { return _score; }
      set { _score = value; }
    }

    private int _gold = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int gold
    {
      get { return _gold; }
      set { _gold = value; }
    }

    private int _exp = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int exp
    {
      get { return _exp; }
      set { _exp = value; }
    }

    /// <summary>
    /// An int; any fraction of distance is not carried.
    /// </summary>
    private int _fly_distance = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"fly_distance", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int fly_distance
    {
      get { return _fly_distance; }
      set { _fly_distance = value; }
    }

    /// <summary>
    /// get_item_list, use_item_list and pick_up_item_list share the pbRewardItem shape at tags 7, 8
    /// and 9. The same base_id may appear in more than one list, each time with its own num.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbRewardItem> _get_item_list = new global::System.Collections.Generic.List<pbRewardItem>();
    [global::ProtoBuf.ProtoMember(7, Name=@"get_item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbRewardItem> get_item_list
    {
      get { return _get_item_list; }
    }

    /// <summary>
    /// For KuPaoCloseDeductCmd, this is the only list filled, next to timestamp. The other lists go
    /// out empty and write nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbRewardItem> _use_item_list = new global::System.Collections.Generic.List<pbRewardItem>();
    [global::ProtoBuf.ProtoMember(8, Name=@"use_item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbRewardItem> use_item_list
    {
      get { return _use_item_list; }
    }

    private readonly global::System.Collections.Generic.List<pbRewardItem> _pick_up_item_list = new global::System.Collections.Generic.List<pbRewardItem>();
    [global::ProtoBuf.ProtoMember(9, Name=@"pick_up_item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbRewardItem> pick_up_item_list
    {
      get { return _pick_up_item_list; }
    }

    /// <summary>
    /// One pbKillBoss per entry. Nothing here merges duplicates, so two entries with the same
    /// boss_id are both kept, in order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbKillBoss> _kill_boss_list = new global::System.Collections.Generic.List<pbKillBoss>();
    [global::ProtoBuf.ProtoMember(10, Name=@"kill_boss_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbKillBoss> kill_boss_list
    {
      get { return _kill_boss_list; }
    }

    /// <summary>
    /// jump_times and the counters after it are plain ints at tags 11 to 21, each dropped from the
    /// wire when 0.
    /// </summary>
    private int _jump_times = default(int);
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"jump_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int jump_times
    {
      get { return _jump_times; }
      set { _jump_times = value; }
    }

    /// <summary>
    /// An int like the counters around it. 0 is not written.
    /// </summary>
    private int _use_player_skill = default(int);
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"use_player_skill", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int use_player_skill
    {
      get { return _use_player_skill; }
      set { _use_player_skill = value; }
    }

    private int _rainbow_times = default(int);
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"rainbow_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int rainbow_times
    {
      get { return _rainbow_times; }
      set { _rainbow_times = value; }
    }

    /// <summary>
    /// fly_seconds and the three fly_seconds_* fields are separate ints at tags 14 to 17. Nothing
    /// in the message ties their sum to fly_seconds.
    /// </summary>
    private int _fly_seconds = default(int);
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"fly_seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int fly_seconds
    {
      get { return _fly_seconds; }
      set { _fly_seconds = value; }
    }

    private int _fly_seconds_magnet = default(int);
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"fly_seconds_magnet", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int fly_seconds_magnet
    {
      get { return _fly_seconds_magnet; }
      set { _fly_seconds_magnet = value; }
    }

    private int _fly_seconds_accelerator = default(int);
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"fly_seconds_accelerator", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int fly_seconds_accelerator
    {
      get { return _fly_seconds_accelerator; }
      set { _fly_seconds_accelerator = value; }
    }

    private int _fly_seconds_golden_star = default(int);
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"fly_seconds_golden_star", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int fly_seconds_golden_star
    {
      get { return _fly_seconds_golden_star; }
      set { _fly_seconds_golden_star = value; }
    }

    /// <summary>
    /// jump_obstacle_times is counted apart from jump_times, and the two are not checked against
    /// each other.
    /// </summary>
    private int _jump_obstacle_times = default(int);
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"jump_obstacle_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int jump_obstacle_times
    {
      get { return _jump_obstacle_times; }
      set { _jump_obstacle_times = value; }
    }

    /// <summary>
    /// pickup_item_magnet and pickup_item_rainbow are plain int counters, written only when
    /// non-zero.
    /// </summary>
    private int _pickup_item_magnet = default(int);
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"pickup_item_magnet", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int pickup_item_magnet
    {
      get { return _pickup_item_magnet; }
      set { _pickup_item_magnet = value; }
    }

    private int _pickup_item_rainbow = default(int);
    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"pickup_item_rainbow", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int pickup_item_rainbow
    {
      get { return _pickup_item_rainbow; }
      set { _pickup_item_rainbow = value; }
    }

    /// <summary>
    /// dodge_boss_times is the last field, at tag 21, and like the other counters it reads 0 when
    /// absent.
    /// </summary>
    private int _dodge_boss_times = default(int);
    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"dodge_boss_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int dodge_boss_times
    {
      get { return _dodge_boss_times; }
      set { _dodge_boss_times = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A played level: stars and best score.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbDungeon")]
  public partial class pbDungeon : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbDungeon() {}
    
    /// <summary>
    /// id is plain, while stars and score are optional, so an update can name a dungeon and carry
    /// only the value that changed.
    /// </summary>
    private int _id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }

    /// <summary>
    /// An unsent stars value reads 0. starsSpecified tells it apart from a sent 0.
    /// </summary>
    private int? _stars;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"stars", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int stars
    {
      get { return _stars?? default(int); }
      set { _stars = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool starsSpecified
    {
      get { return _stars != null; }
      set { if (value == (_stars== null)) _stars = value ? stars : (int?)null; }
    }
    private bool ShouldSerializestars() { return starsSpecified; }
    private void Resetstars() { starsSpecified = false; }

    /// <summary>
    /// Optional like stars. The getter gives 0 when the score was not sent.
    /// </summary>
    private int? _score;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int score
    {
      get { return _score?? default(int); }
      set { _score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool scoreSpecified
    {
      get { return _score != null; }
      set { if (value == (_score== null)) _score = value ? score : (int?)null; }
    }
    private bool ShouldSerializescore() { return scoreSpecified; }
    private void Resetscore() { scoreSpecified = false; }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Levels added or changed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbDungeonChange")]
  public partial class pbDungeonChange : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbDungeonChange() {}
    
    /// <summary>
    /// Read-only list that is never null. Each entry is matched by its id.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbDungeon> _update_list = new global::System.Collections.Generic.List<pbDungeon>();
    [global::ProtoBuf.ProtoMember(1, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbDungeon> update_list
    {
      get { return _update_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One row of a hidden level ranking.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbDungeonBoardItem")]
  public partial class pbDungeonBoardItem : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbDungeonBoardItem() {}
    
    /// <summary>
    /// All four fields are plain, so a row with value 0 or an empty nickname leaves that field off
    /// the wire.
    /// </summary>
    private int _user_id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int user_id
    {
      get { return _user_id; }
      set { _user_id = value; }
    }

    private int _player_base_id = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"player_base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int player_base_id
    {
      get { return _player_base_id; }
      set { _player_base_id = value; }
    }

    private string _nickname = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string nickname
    {
      get { return _nickname; }
      set { _nickname = value; }
    }

    private int _value = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int value
    {
      get { return _value; }
      set { _value = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Ranking of a hidden level, best first.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbDungeonBoard")]
  public partial class pbDungeonBoard : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbDungeonBoard() {}
    
    /// <summary>
    /// Rows are kept in the order they were sent; nothing here sorts them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbDungeonBoardItem> _board = new global::System.Collections.Generic.List<pbDungeonBoardItem>();
    [global::ProtoBuf.ProtoMember(1, Name=@"board", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbDungeonBoardItem> board
    {
      get { return _board; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A mail and the items attached to it.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbMail")]
  public partial class pbMail : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbMail() {}
    
    /// <summary>
    /// All scalar fields of pbMail are plain. An id of 0 or an empty title or content is not
    /// written.
    /// </summary>
    private int _id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }

    private string _title = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string title
    {
      get { return _title; }
      set { _title = value; }
    }

    private string _content = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string content
    {
      get { return _content; }
      set { _content = value; }
    }

    /// <summary>
    /// The items attached to the mail, as a read-only list that is empty when none are attached.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbRewardItem> _item_list = new global::System.Collections.Generic.List<pbRewardItem>();
    [global::ProtoBuf.ProtoMember(4, Name=@"item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbRewardItem> item_list
    {
      get { return _item_list; }
    }

    /// <summary>
    /// Plain int. A mail without a send time reads 0.
    /// </summary>
    private int _send_timestamp = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"send_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int send_timestamp
    {
      get { return _send_timestamp; }
      set { _send_timestamp = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Mails removed (by id) and mails added or changed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbMailChange")]
  public partial class pbMailChange : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbMailChange() {}
    
    /// <summary>
    /// Holds whole pbMail objects, though only id identifies a mail. Other fields left at their
    /// defaults are not written, so a deleted entry can carry just its id.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbMail> _delete_list = new global::System.Collections.Generic.List<pbMail>();
    [global::ProtoBuf.ProtoMember(1, Name=@"delete_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbMail> delete_list
    {
      get { return _delete_list; }
    }

    /// <summary>
    /// New or changed mails. A mail may in principle appear in both lists of one message, since
    /// nothing here stops it.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbMail> _update_list = new global::System.Collections.Generic.List<pbMail>();
    [global::ProtoBuf.ProtoMember(2, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbMail> update_list
    {
      get { return _update_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// An achievement; state 1 = in progress, 2 = reward ready, 3 = rewarded (the client stores 3 as
  /// -1).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbAchievement")]
  public partial class pbAchievement : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbAchievement() {}
    
    /// <summary>
    /// Every field of pbAchievement is optional, id included. An update can carry any subset, and
    /// each field needs its Specified flag checked.
    /// </summary>
    private int? _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int id
    {
      get { return _id?? default(int); }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return _id != null; }
      set { if (value == (_id== null)) _id = value ? id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }

    private int? _base_id;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int base_id
    {
      get { return _base_id?? default(int); }
      set { _base_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool base_idSpecified
    {
      get { return _base_id != null; }
      set { if (value == (_base_id== null)) _base_id = value ? base_id : (int?)null; }
    }
    private bool ShouldSerializebase_id() { return base_idSpecified; }
    private void Resetbase_id() { base_idSpecified = false; }

    private int? _times;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int times
    {
      get { return _times?? default(int); }
      set { _times = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool timesSpecified
    {
      get { return _times != null; }
      set { if (value == (_times== null)) _times = value ? times : (int?)null; }
    }
    private bool ShouldSerializetimes() { return timesSpecified; }
    private void Resettimes() { timesSpecified = false; }

    private int? _need_times;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"need_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int need_times
    {
      get { return _need_times?? default(int); }
      set { _need_times = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool need_timesSpecified
    {
      get { return _need_times != null; }
      set { if (value == (_need_times== null)) _need_times = value ? need_times : (int?)null; }
    }
    private bool ShouldSerializeneed_times() { return need_timesSpecified; }
    private void Resetneed_times() { need_timesSpecified = false; }

    /// <summary>
    /// An unset state reads 0, which matches none of the states 1 to 3.
    /// </summary>
    private int? _state;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int state
    {
      get { return _state?? default(int); }
      set { _state = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool stateSpecified
    {
      get { return _state != null; }
      set { if (value == (_state== null)) _state = value ? state : (int?)null; }
    }
    private bool ShouldSerializestate() { return stateSpecified; }
    private void Resetstate() { stateSpecified = false; }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Achievements added or changed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbAchievementChange")]
  public partial class pbAchievementChange : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbAchievementChange() {}
    
    /// <summary>
    /// Read-only list of changed achievements, empty when there are none.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbAchievement> _update_list = new global::System.Collections.Generic.List<pbAchievement>();
    [global::ProtoBuf.ProtoMember(1, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbAchievement> update_list
    {
      get { return _update_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Today's quest: seq_n of 3, state 1 = in progress, 2 = reward ready.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbDailyQuest")]
  public partial class pbDailyQuest : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbDailyQuest() {}
    
    /// <summary>
    /// All five fields of pbDailyQuest are plain ints, unlike the optional ones of pbAchievement. A
    /// message cannot mark a field as unchanged; a missing field just reads 0.
    /// </summary>
    private int _seq_n = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"seq_n", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int seq_n
    {
      get { return _seq_n; }
      set { _seq_n = value; }
    }

    private int _base_id = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"base_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int base_id
    {
      get { return _base_id; }
      set { _base_id = value; }
    }

    private int _times = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int times
    {
      get { return _times; }
      set { _times = value; }
    }

    /// <summary>
    /// Nothing here checks that times stays at or below need_times.
    /// </summary>
    private int _need_times = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"need_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int need_times
    {
      get { return _need_times; }
      set { _need_times = value; }
    }

    private int _state = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int state
    {
      get { return _state; }
      set { _state = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// An announcement: its text and the names of its pictures.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbAnnouncement")]
  public partial class pbAnnouncement : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbAnnouncement() {}
    
    /// <summary>
    /// Plain string; an empty text is not written and reads "".
    /// </summary>
    private string _announcement = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"announcement", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string announcement
    {
      get { return _announcement; }
      set { _announcement = value; }
    }

    /// <summary>
    /// Picture names as a read-only list of strings, kept in wire order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _picture = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(2, Name=@"picture", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> picture
    {
      get { return _picture; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The announcements to show.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbAnnouncementChange")]
  public partial class pbAnnouncementChange : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbAnnouncementChange() {}
    
    /// <summary>
    /// Read-only list of announcements, never null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbAnnouncement> _update_list = new global::System.Collections.Generic.List<pbAnnouncement>();
    [global::ProtoBuf.ProtoMember(1, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbAnnouncement> update_list
    {
      get { return _update_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A marquee notice; type 1 = roll once, 2 = roll every interval between begin and end.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbSystemNotice")]
  public partial class pbSystemNotice : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbSystemNotice() {}
    
    /// <summary>
    /// id and type are plain ints. A type of 0 is left off the wire and is neither of the types 1
    /// and 2.
    /// </summary>
    private int _id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }

    private int _type = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int type
    {
      get { return _type; }
      set { _type = value; }
    }

    /// <summary>
    /// begin_timestamp and end_timestamp are independent plain ints. Nothing here checks that begin
    /// comes before end.
    /// </summary>
    private int _begin_timestamp = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"begin_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int begin_timestamp
    {
      get { return _begin_timestamp; }
      set { _begin_timestamp = value; }
    }

    private int _end_timestamp = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"end_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int end_timestamp
    {
      get { return _end_timestamp; }
      set { _end_timestamp = value; }
    }

    /// <summary>
    /// play_interval and content_play_interval are separate ints. This message does not state their
    /// units.
    /// </summary>
    private int _play_interval = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"play_interval", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int play_interval
    {
      get { return _play_interval; }
      set { _play_interval = value; }
    }

    private int _content_play_interval = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"content_play_interval", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int content_play_interval
    {
      get { return _content_play_interval; }
      set { _content_play_interval = value; }
    }

    /// <summary>
    /// The notice texts as a read-only list of strings, in wire order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _content_list = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(7, Name=@"content_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> content_list
    {
      get { return _content_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One entrant of a race, with the team it flies.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbQualifyingUser")]
  public partial class pbQualifyingUser : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbQualifyingUser() {}
    
    /// <summary>
    /// All scalars are plain, so a user_id or score of 0 is not written.
    /// </summary>
    private int _user_id = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int user_id
    {
      get { return _user_id; }
      set { _user_id = value; }
    }

    private string _nickname = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string nickname
    {
      get { return _nickname; }
      set { _nickname = value; }
    }

    private int _score = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int score
    {
      get { return _score; }
      set { _score = value; }
    }

    /// <summary>
    /// Plain int. 0 is both the default and what an absent timestamp reads as.
    /// </summary>
    private int _timestamp = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int timestamp
    {
      get { return _timestamp; }
      set { _timestamp = value; }
    }

    /// <summary>
    /// Uses the same pbTeamPos slots as pbUser.team and pbTeamPosList.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbTeamPos> _pos_list = new global::System.Collections.Generic.List<pbTeamPos>();
    [global::ProtoBuf.ProtoMember(5, Name=@"pos_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbTeamPos> pos_list
    {
      get { return _pos_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A race (type 1..3): entrants count, own state (see the STATE_ constants) and entrants.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbQualifying")]
  public partial class pbQualifying : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbQualifying() {}
    
    /// <summary>
    /// Values of state: signing up is open, or the user has signed up.
    /// </summary>
    public const int STATE_ENABLED = 1;
    /// <summary>
    /// Constants, not fields: protobuf-net ignores them, and state is compared against them. An
    /// unset state reads 0, which matches neither.
    /// </summary>
    public const int STATE_APLLIED = 2;

    /// <summary>
    /// Optional. An unset type reads 0, outside the race types 1 to 3.
    /// </summary>
    private int? _type;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int type
    {
      get { return _type?? default(int); }
      set { _type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool typeSpecified
    {
      get { return _type != null; }
      set { if (value == (_type== null)) _type = value ? type : (int?)null; }
    }
    private bool ShouldSerializetype() { return typeSpecified; }
    private void Resettype() { typeSpecified = false; }

    /// <summary>
    /// signup_countSpecified tells whether the entrant count was sent, since an unset count reads
    /// 0.
    /// </summary>
    private int? _signup_count;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"signup_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int signup_count
    {
      get { return _signup_count?? default(int); }
      set { _signup_count = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool signup_countSpecified
    {
      get { return _signup_count != null; }
      set { if (value == (_signup_count== null)) _signup_count = value ? signup_count : (int?)null; }
    }
    private bool ShouldSerializesignup_count() { return signup_countSpecified; }
    private void Resetsignup_count() { signup_countSpecified = false; }

    /// <summary>
    /// Optional; stateSpecified shows whether this message carried a state at all.
    /// </summary>
    private int? _state;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int state
    {
      get { return _state?? default(int); }
      set { _state = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool stateSpecified
    {
      get { return _state != null; }
      set { if (value == (_state== null)) _state = value ? state : (int?)null; }
    }
    private bool ShouldSerializestate() { return stateSpecified; }
    private void Resetstate() { stateSpecified = false; }

    /// <summary>
    /// Entrants as a read-only list of pbQualifyingUser, empty when none are sent.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbQualifyingUser> _user_list = new global::System.Collections.Generic.List<pbQualifyingUser>();
    [global::ProtoBuf.ProtoMember(4, Name=@"user_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbQualifyingUser> user_list
    {
      get { return _user_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Races added or changed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbQualifyingChange")]
  public partial class pbQualifyingChange : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbQualifyingChange() {}
    
    /// <summary>
    /// Optional: timestampSpecified is false when the server sent no time with the change.
    /// </summary>
    private int? _timestamp;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int timestamp
    {
      get { return _timestamp?? default(int); }
      set { _timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool timestampSpecified
    {
      get { return _timestamp != null; }
      set { if (value == (_timestamp== null)) _timestamp = value ? timestamp : (int?)null; }
    }
    private bool ShouldSerializetimestamp() { return timestampSpecified; }
    private void Resettimestamp() { timestampSpecified = false; }

    /// <summary>
    /// Read-only list of changed races, never null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbQualifying> _update_list = new global::System.Collections.Generic.List<pbQualifying>();
    [global::ProtoBuf.ProtoMember(2, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbQualifying> update_list
    {
      get { return _update_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Own rank in a race type (1 gold, 2 diamond, 3 toy).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbQualifyingRank")]
  public partial class pbQualifyingRank : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbQualifyingRank() {}
    
    /// <summary>
    /// type and rank are plain ints. A rank of 0 is not written and reads 0.
    /// </summary>
    private int _type = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int type
    {
      get { return _type; }
      set { _type = value; }
    }

    private int _rank = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int rank
    {
      get { return _rank; }
      set { _rank = value; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Own race ranks changed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbQualifyingRankChange")]
  public partial class pbQualifyingRankChange : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension extensionObject;
    
    public pbQualifyingRankChange() {}
    
    /// <summary>
    /// Optional like the timestamp of pbQualifyingChange, and read through timestampSpecified.
    /// </summary>
    private int? _timestamp;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int timestamp
    {
      get { return _timestamp?? default(int); }
      set { _timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool timestampSpecified
    {
      get { return _timestamp != null; }
      set { if (value == (_timestamp== null)) _timestamp = value ? timestamp : (int?)null; }
    }
    private bool ShouldSerializetimestamp() { return timestampSpecified; }
    private void Resettimestamp() { timestampSpecified = false; }

    /// <summary>
    /// Read-only list with one pbQualifyingRank per changed race type.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbQualifyingRank> _update_list = new global::System.Collections.Generic.List<pbQualifyingRank>();
    [global::ProtoBuf.ProtoMember(2, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbQualifyingRank> update_list
    {
      get { return _update_list; }
    }

    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
#pragma warning restore 1591
