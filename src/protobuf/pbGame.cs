/*
 * Defines protobuf-net message contracts: some hold optional integer fields, others hold repeated
 * lists of nested messages or integers. Each optional integer is kept in a nullable backing field
 * so that "never set" stays distinct from an explicit 0. The public int property hides this and
 * reads 0 when the field is unset, while the matching Specified property and the ShouldSerialize
 * and Reset methods report and control presence. List fields are read-only lists created with the
 * object, and the serializer fills them in place. Each class keeps an extension object that holds
 * fields it does not recognize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace protobuf
{
    /// <summary>
    /// Message with two optional integer fields on wire tags 1 and 2; an instance fresh from the
    /// constructor has both absent.
    /// </summary>
    [Serializable, ProtoContract(Name="pbPlayerCostReq")]
    public class pbPlayerCostReq : IExtensible
    {
        /// <summary>
        /// Null means absent, which is a separate state from a stored 0.
        /// </summary>
        private int? _base_id;

        private int? _cost_type;

        /// <summary>
        /// Starts null and is created only when GetExtensionObject is called with createIfMissing
        /// true; unknown fields read from the wire are kept here so they can be written back out.
        /// </summary>
        private IExtension extensionObject;

        public pbPlayerCostReq()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Passing the field by ref lets the helper create the extension object and store it
            // into this instance.
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// The tag number, not the property name, identifies the field on the wire; TwosComplement
        /// writes a plain varint, so a negative value takes ten bytes.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="base_id", DataFormat=DataFormat.TwosComplement)]
        public int base_id
        {
            get
            {
                // An unset field and an explicit 0 both read as 0 here; use base_idSpecified to
                // tell them apart.
                return ((!this._base_id.HasValue) ? 0 : this._base_id.Value);
            }
            set
            {
                // Any assignment, including 0, marks the field present so it will be serialized.
                this._base_id = new int?(value);
            }
        }

        [Browsable(false), XmlIgnore]
        public bool base_idSpecified
        {
            get
            {
                return this._base_id.HasValue;
            }
            set
            {
                // The branch runs only when the requested state differs from the current one. For
                // example, if the field is unset and value is true, true == !false holds and the
                // field stores base_id, which reads 0. Setting true on a field that is already set
                // keeps its value, and setting false clears it to null.
                if (value == !this._base_id.HasValue)
                {
                    this._base_id = value ? new int?(this.base_id) : null;
                }
            }
        }

        /// <summary>
        /// protobuf-net finds this method by its name pattern and uses it to skip the field when it
        /// is absent.
        /// </summary>
        private bool ShouldSerializebase_id()
        {
            return this.base_idSpecified;
        }

        /// <summary>
        /// Clears the field back to absent rather than to 0.
        /// </summary>
        private void Resetbase_id()
        {
            this.base_idSpecified = false;
        }

        /// <summary>
        /// Follows the same presence rules as base_id, on tag 2.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="cost_type", DataFormat=DataFormat.TwosComplement)]
        public int cost_type
        {
            get
            {
                return ((!this._cost_type.HasValue) ? 0 : this._cost_type.Value);
            }
            set
            {
                this._cost_type = new int?(value);
            }
        }

        [Browsable(false), XmlIgnore]
        public bool cost_typeSpecified
        {
            get
            {
                return this._cost_type.HasValue;
            }
            set
            {
                if (value == !this._cost_type.HasValue)
                {
                    this._cost_type = value ? new int?(this.cost_type) : null;
                }
            }
        }

        private bool ShouldSerializecost_type()
        {
            return this.cost_typeSpecified;
        }

        private void Resetcost_type()
        {
            this.cost_typeSpecified = false;
        }
    }

    /// <summary>
    /// Message pairing two optional integers, and it is the element type of pbItemChange's lists.
    /// </summary>
    [Serializable, ProtoContract(Name="pbItem")]
    public class pbItem : IExtensible
    {
        private int? _base_id;
        private int? _num;
        private IExtension extensionObject;

        public pbItem()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=false, Name="base_id", DataFormat=DataFormat.TwosComplement)]
        public int base_id
        {
            get
            {
                return ((!this._base_id.HasValue) ? 0 : this._base_id.Value);
            }
            set
            {
                this._base_id = new int?(value);
            }
        }

        [XmlIgnore, Browsable(false)]
        public bool base_idSpecified
        {
            get
            {
                return this._base_id.HasValue;
            }
            set
            {
                if (value == !this._base_id.HasValue)
                {
                    this._base_id = value ? new int?(this.base_id) : null;
                }
            }
        }

        private bool ShouldSerializebase_id()
        {
            return this.base_idSpecified;
        }

        private void Resetbase_id()
        {
            this.base_idSpecified = false;
        }

        /// <summary>
        /// The same pattern applies here: unset and explicit 0 both read 0, and only numSpecified
        /// tells them apart.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="num", DataFormat=DataFormat.TwosComplement)]
        public int num
        {
            get
            {
                return ((!this._num.HasValue) ? 0 : this._num.Value);
            }
            set
            {
                this._num = new int?(value);
            }
        }

        [XmlIgnore, Browsable(false)]
        public bool numSpecified
        {
            get
            {
                return this._num.HasValue;
            }
            set
            {
                if (value == !this._num.HasValue)
                {
                    // Turning presence on for an unset field stores 0; turning it off discards the
                    // stored count.
                    this._num = value ? new int?(this.num) : null;
                }
            }
        }

        private bool ShouldSerializenum()
        {
            return this.numSpecified;
        }

        private void Resetnum()
        {
            this.numSpecified = false;
        }
    }

    /// <summary>
    /// Carries two repeated pbItem fields on tags 1 and 2, each element written as its own
    /// length-delimited entry.
    /// </summary>
    [Serializable, ProtoContract(Name="pbItemChange")]
    public class pbItemChange : IExtensible
    {
        private IExtension extensionObject;
        /// <summary>
        /// Both lists are readonly and created with the object, so they are never null; with no
        /// setter, deserialization appends into these same instances.
        /// </summary>
        private readonly List<pbItem> _delete_list = new List<pbItem>();
        private readonly List<pbItem> _update_list = new List<pbItem>();

        public pbItemChange()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// Callers change the contents with Add or Clear because the list itself cannot be
        /// replaced.
        /// </summary>
        [ProtoMember(1, DataFormat=DataFormat.Default, Name="delete_list")]
        public List<pbItem> delete_list
        {
            get
            {
                return this._delete_list;
            }
        }

        [ProtoMember(2, DataFormat=DataFormat.Default, Name="update_list")]
        public List<pbItem> update_list
        {
            get
            {
                return this._update_list;
            }
        }
    }

    /// <summary>
    /// Same shape as pbItemChange but with pbSystemNotice elements; both lists start empty and
    /// cannot be swapped for others.
    /// </summary>
    [Serializable, ProtoContract(Name="pbSystemNoticeChange")]
    public class pbSystemNoticeChange : IExtensible
    {
        private IExtension extensionObject;
        private readonly List<pbSystemNotice> _delete_list = new List<pbSystemNotice>();
        private readonly List<pbSystemNotice> _update_list = new List<pbSystemNotice>();

        public pbSystemNoticeChange()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, DataFormat=DataFormat.Default, Name="delete_list")]
        public List<pbSystemNotice> delete_list
        {
            get
            {
                return this._delete_list;
            }
        }

        [ProtoMember(2, DataFormat=DataFormat.Default, Name="update_list")]
        public List<pbSystemNotice> update_list
        {
            get
            {
                return this._update_list;
            }
        }
    }

    /// <summary>
    /// Holds a single repeated integer field on tag 1.
    /// </summary>
    [ProtoContract(Name="pbTreasureMap"), Serializable]
    public class pbTreasureMap : IExtensible
    {
        private IExtension extensionObject;
        private readonly List<int> _award_list = new List<int>();

        public pbTreasureMap()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// Without a packed setting, each integer is written with its own tag; an empty list writes
        /// nothing.
        /// </summary>
        [ProtoMember(1, DataFormat=DataFormat.TwosComplement, Name="award_list")]
        public List<int> award_list
        {
            get
            {
                return this._award_list;
            }
        }
    }

    /// <summary>
    /// Message with two optional integer fields on tags 1 and 2, using the same presence rules as
    /// the classes above.
    /// </summary>
    [ProtoContract(Name="pbTreasureResult"), Serializable]
    public class pbTreasureResult : IExtensible
    {
        private int? _rest_dice;
        private int? _dice_val;
        private IExtension extensionObject;

        public pbTreasureResult()
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=false, Name="rest_dice", DataFormat=DataFormat.TwosComplement)]
        public int rest_dice
        {
            get
            {
                // Reads 0 when unset, the same as an explicit 0.
                return ((!this._rest_dice.HasValue) ? 0 : this._rest_dice.Value);
            }
            set
            {
                this._rest_dice = new int?(value);
            }
        }

        [XmlIgnore, Browsable(false)]
        public bool rest_diceSpecified
        {
            get
            {
                return this._rest_dice.HasValue;
            }
            set
            {
                if (value == !this._rest_dice.HasValue)
                {
                    // Setting true on an unset field stores 0; setting false clears the field.
                    this._rest_dice = value ? new int?(this.rest_dice) : null;
                }
            }
        }

        private bool ShouldSerializerest_dice()
        {
            return this.rest_diceSpecified;
        }

        private void Resetrest_dice()
        {
            this.rest_diceSpecified = false;
        }

        /// <summary>
        /// dice_val is independent of rest_dice, so either can be present without the other.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="dice_val", DataFormat=DataFormat.TwosComplement)]
        public int dice_val
        {
            get
            {
                return ((!this._dice_val.HasValue) ? 0 : this._dice_val.Value);
            }
            set
            {
                this._dice_val = new int?(value);
            }
        }

        [XmlIgnore, Browsable(false)]
        public bool dice_valSpecified
        {
            get
            {
                return this._dice_val.HasValue;
            }
            set
            {
                if (value == !this._dice_val.HasValue)
                {
                    // When the presence state already matches the value, nothing changes.
                    this._dice_val = value ? new int?(this.dice_val) : null;
                }
            }
        }

        private bool ShouldSerializedice_val()
        {
            return this.dice_valSpecified;
        }

        /// <summary>
        /// Clears the field to absent, so ShouldSerializedice_val then returns false and the field
        /// is left out.
        /// </summary>
        private void Resetdice_val()
        {
            this.dice_valSpecified = false;
        }
    }
}
