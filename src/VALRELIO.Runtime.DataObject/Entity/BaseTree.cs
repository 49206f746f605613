/*
 * Declares a tree-node entity type registered under the metadata name in METADATA_NAME; it adds no
 * storage of its own. Each typed property reads and writes its value through the inherited
 * GetLong/SetLong, GetString/SetString, GetBoolean/SetBoolean and GetInteger/SetInteger accessors,
 * keyed by the matching P_ constant, so the constants and the property names must stay in step.
 * GetEntityKey combines the entity's type name with its current ID.
 */
using System;
using System.Runtime.Serialization;
using VALRELIO.Runtime.Core.Loaders;
using VALRELIO.Runtime.DataObject.Extensions;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 树实体基类
    /// </summary>
        [Serializable]
	    [Business("VALRELIO.Runtime.Metadata.BaseTree", MetadataRuntimeType.VALRELIOEntity)]
	    [Generated]
	    [Version("1.0.0.0")]
        public class BaseTree : BaseEntity
	    {		        
            /// <summary>
            /// Property-name keys used by the accessors below; the stored value is looked up by
            /// this string, so renaming a constant changes which stored value a property reads.
            /// </summary>
            public const string P_ID = "ID";
            public const string P_PID = "PID";
            public const string P_Name = "Name";
            public const string P_Code = "Code";
            public const string P_FullCode = "FullCode";
            public const string P_IsLeaf = "IsLeaf";
            public const string P_OrderNo = "OrderNo";
            public const string P_Level = "Level";
            
            public const string METADATA_NAME = "VALRELIO.Runtime.Metadata.BaseTree";
                    /// <summary>
                    /// Binds a plain instance to METADATA_NAME; subtypes pass their own type name
                    /// through the string constructor instead.
                    /// </summary>
                    public BaseTree()
			        : base(METADATA_NAME)
		    {
		    }
    		
            public BaseTree(string typeName)
            : base(typeName)
            {
            }

            /// <summary>
            /// Serialization constructor; restoring all state is left to the base class.
            /// </summary>
            protected BaseTree(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
            }

            
            /// <summary>
            /// Builds a fresh key on each call from GetTypeName() and the current ID, so a
            /// subtype's key carries the subtype's name, and a later change to ID does not alter a
            /// key already returned.
            /// </summary>
            public LongKey GetEntityKey()
            {
                return new LongKey(GetTypeName())
                       {
                           Value = this.ID
                       };
            }

           /// <summary>
           /// Stored as a long under P_ID; the same value feeds GetEntityKey.
           /// </summary>
           public long ID
            {
                get {
                        return this.GetLong(P_ID);
                    }
                set {
                        this.SetLong(P_ID, value);
                }
            }
            
            public long PID
            {
                get {
                        return this.GetLong(P_PID);
                    }
                set {
                        this.SetLong(P_PID, value);
                }
            }
            
            public string Name
            {
                get {
                        return this.GetString(P_Name);
                    }
                set {
                        this.SetString(P_Name, value);
                }
            }
            
            public string Code
            {
                get {
                        return this.GetString(P_Code);
                    }
                set {
                        this.SetString(P_Code, value);
                }
            }
            
            public string FullCode
            {
                get {
                        return this.GetString(P_FullCode);
                    }
                set {
                        this.SetString(P_FullCode, value);
                }
            }
            
            public bool IsLeaf
            {
                get {
                        return this.GetBoolean(P_IsLeaf);
                    }
                set {
                        this.SetBoolean(P_IsLeaf, value);
                }
            }
            
            public int OrderNo
            {
                get {
                        return this.GetInteger(P_OrderNo);
                    }
                set {
                        this.SetInteger(P_OrderNo, value);
                }
            }
            
            public int Level
            {
                get {
                        return this.GetInteger(P_Level);
                    }
                set {
                        this.SetInteger(P_Level, value);
                }
            }
            
        }
    }
