/*
 * Shared fastJSON types: public delegates that map an object to a string and a string back to an
 * object, plus internal records describing reflected members. myPropInfo holds a member's types,
 * generic arguments, getter and setter, a myPropInfoType tag, a CanWrite flag and class,
 * value-type, generic and struct flags. Getters pairs Name and lcName with a getter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace fastJSON
{
    #region [   P U B L I C   ]

    public delegate string Serialize(object data);
    public delegate object Deserialize(string data);

    #endregion
    #region [   E X T   ]

    internal enum myPropInfoType
    {
        Int,
        Long,
        String,
        Bool,
        DateTime,
        Enum,
        Guid,

        Array,
        ByteArray,
        Dictionary,
        StringKeyDictionary,
        NameValue,
        StringDictionary,
        Hashtable,
        Custom,
        Unknown
    }

    internal struct myPropInfo
    {
        public Type pt;
        public Type bt;
        public Type changeType;
        public Reflection.GenericSetter setter;
        public Reflection.GenericGetter getter;
        public Type[] GenericTypes;
        public string Name;
        public myPropInfoType Type;
        public bool CanWrite;

        public bool IsClass;
        public bool IsValueType;
        public bool IsGenericType;
        public bool IsStruct;
    }

    internal struct Getters
    {
        public string Name;
        public string lcName;
        public Reflection.GenericGetter Getter;
    }
    #endregion
}
