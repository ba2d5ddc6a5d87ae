/*
 * A serializable customer record holding identity, address, discount, credit and purchase totals,
 * an enable flag, central-sync state and a price list. The parameterless constructor fills every
 * string with "" and creates a new AddressEntry, and CorporateIdentity, Description and PriceList
 * also return "" when their field is null, so callers reading those three never see null.
 * Serialization is custom: GetObjectData writes fifteen named values, and the deserializing
 * constructor walks whatever names the stream holds, assigning the ones it knows and ignoring the
 * rest. Blocked and Origin are auto-properties that GetObjectData does not write, so after
 * deserialization they hold false and null.
 */
using System;
using System.Runtime.Serialization;
using Dradario.Isupos.Client.Base.Data.Common;


namespace Dradario.Isupos.Client.Base.Data.Article
{
    [Serializable]
    public class CustomerEntry : DataEntry, ISerializable
    {
        protected AddressEntry _address;
        protected string _corporateIdentity;
        protected string _description; 
        protected decimal _discount; 
        protected string _customerNumber; 
        protected decimal _creditLeft; 
        protected decimal _totalPurchaseAmount;
        protected int _totalPurchaseCount;
        protected string _customerName;
        protected Boolean _enable;
        protected bool _existsInCentral;
        protected bool _syncToCentral;
        protected DateTime _lastCentralSync;
        protected string _priceList;
        /// <summary>
        /// Not among the serialized values; the constructors never set it, so it starts false.
        /// </summary>
        public bool Blocked { get; set; }
        /// <summary>
        /// Serialized under the key "_groupName" although no field of that name exists; the
        /// parameterless constructor sets it to "".
        /// </summary>
        public string GroupName { get; set; }
        
        public AddressEntry Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        /// <summary>
        /// The "" substitution happens only on read: the field keeps a null that was assigned, so
        /// GetObjectData still writes null for it.
        /// </summary>
        public string CorporateIdentity
        {
            get
            {
                if (_corporateIdentity != null)
                {
                    return _corporateIdentity;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                _corporateIdentity = value;
            }
        }
        
        public string Description
        {
            get
            {
                if (_description != null)
                {
                    return _description;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                _description = value;
            }
        }

        public decimal Discount
        {
            get
            {
                return _discount;
            }
            set
            {
                _discount = value;
            }
        }

        /// <summary>
        /// Unlike CorporateIdentity, this getter passes null straight through, so a customer
        /// deserialized with a null number returns null here.
        /// </summary>
        public string CustomerNumber
        {
            get
            {
                return _customerNumber;
            }
            set
            {
                _customerNumber = value;
            }
        }
        
        public decimal CreditLeft
        {
            get
            {
                return _creditLeft;
            }
            set
            {
                _creditLeft = value;
            }
        }
        
        public decimal TotalPurchaseAmount
        {
            get
            {
                return _totalPurchaseAmount;
            }
            set
            {
                _totalPurchaseAmount = value;
            }
        }
        
        /// <summary>
        /// Backed by _totalPurchaseCount, which is also the key used in serialization.
        /// </summary>
        public int TotaltPurchaseCount
        {
            get
            {
                return _totalPurchaseCount;
            }
            set
            {
                _totalPurchaseCount = value;
            }
        }

        public string Name
        {
            get
            {
                return _customerName;
            }
            set
            {
                _customerName = value;
            }
        }

        /// <summary>
        /// The parameterless constructor sets this to true, but a customer deserialized from a
        /// stream without "_enable" gets false, the bool default.
        /// </summary>
        public Boolean Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
            }
        }

        public bool ExistsInCentral
        {
            get
            {
                return _existsInCentral;
            }

            set
            {
                _existsInCentral = value;
            }
        }

        public bool SyncToCentral
        {
            get
            {
                return _syncToCentral;
            }

            set
            {
                _syncToCentral = value;
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue from the parameterless constructor, which is also what
        /// default(DateTime) gives when the key is missing from a stream.
        /// </summary>
        public DateTime LastCentralSync
        {
            get
            {
                return _lastCentralSync;
            }

            set
            {
                _lastCentralSync = value;
            }
        }

        public string PriceList
        {
            get
            {
                if (_priceList != null)
                {
                    return _priceList;
                }
                else
                {
                    return "";
                }
            }

            set
            {
                _priceList = value;
            }
        }

        public string Origin { get; set; }

        /// <summary>
        /// Defaults: zero amounts and counts, empty strings, not in central and not syncing,
        /// enabled, and an empty address. Blocked and Origin are left untouched.
        /// </summary>
        public CustomerEntry()
        {
            _creditLeft = 0;
            _totalPurchaseAmount = 0;
            _totalPurchaseCount = 0;
            _corporateIdentity = "";
            _description = "";
            _discount = 0;
            _customerNumber = "";
            _customerName = "";
            GroupName = "";
            _existsInCentral = false;
            _syncToCentral = false;
            _lastCentralSync = DateTime.MinValue;
            _priceList = "";
            _enable = true;
            _address = new AddressEntry();
        }

        //
        // Serialization
        //
        public CustomerEntry(SerializationInfo info, StreamingContext ctxt)
        {
            // This constructor does not chain to the parameterless one, so any key missing from
            // the stream leaves its field at the CLR default (null, 0, false, DateTime.MinValue)
            // instead of the constructor defaults; Address, for instance, stays null. Names that
            // match no case fall through the switch without effect, which lets streams with extra
            // or fewer keys still load.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case "_address":
                        // Each cast unboxes or converts the stored object directly and throws
                        // InvalidCastException if the stream holds a different type under that
                        // name.
                        _address = (AddressEntry)enumerator.Value;
                        break;
                    case "_corporateIdentity":
                        _corporateIdentity = (string)enumerator.Value;
                        break;
                    case "_description":
                        _description = (string)enumerator.Value;
                        break;
                    case "_discount":
                        _discount = (decimal)enumerator.Value;
                        break;
                    case "_customerNumber":
                        _customerNumber = (string)enumerator.Value;
                        break;
                    case "_creditLeft":
                        _creditLeft = (decimal)enumerator.Value;
                        break;
                    case "_totalPurchaseAmount":
                        _totalPurchaseAmount = (decimal)enumerator.Value;
                        break;
                    case "_totalPurchaseCount":
                        _totalPurchaseCount = (int)enumerator.Value;
                        break;
                    case "_customerName":
                        _customerName = (string)enumerator.Value;
                        break;
                    case "_enable":
                        _enable = (bool)enumerator.Value;
                        break;
                    case "_existsInCentral":
                        _existsInCentral = (bool)enumerator.Value;
                        break;
                    case "_syncToCentral":
                        _syncToCentral = (bool)enumerator.Value;
                        break;
                    case "_lastCentralSync":
                        // This is the only case that checks the runtime type first: a value of
                        // another type leaves _lastCentralSync at DateTime.MinValue instead of
                        // throwing.
                        if (enumerator.Value.GetType() == typeof(DateTime))
                            _lastCentralSync = (DateTime)enumerator.Value;
                        break;
                    case "_priceList":
                        _priceList = (string)enumerator.Value;
                        break;
                    case "_groupName":
                        // Assigns the auto-property, since "_groupName" has no backing field of
                        // its own.
                        GroupName = (string)enumerator.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// The key names must match the switch cases in the deserializing constructor; a key
        /// renamed here without its case is silently skipped on read.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The address is added as an object, so the formatter must be able to serialize
            // AddressEntry itself.
            info.AddValue("_address", _address);
            info.AddValue("_corporateIdentity", _corporateIdentity);
            info.AddValue("_description", _description);
            info.AddValue("_discount", _discount);
            info.AddValue("_customerNumber", _customerNumber);
            info.AddValue("_creditLeft", _creditLeft);
            info.AddValue("_totalPurchaseAmount", _totalPurchaseAmount);
            info.AddValue("_totalPurchaseCount", _totalPurchaseCount);
            info.AddValue("_customerName", _customerName);
            info.AddValue("_enable", _enable);
            info.AddValue("_existsInCentral", _existsInCentral);
            info.AddValue("_syncToCentral", _syncToCentral);
            info.AddValue("_lastCentralSync", _lastCentralSync);
            info.AddValue("_priceList", _priceList);
            info.AddValue("_groupName", GroupName);
        }
    }
}
