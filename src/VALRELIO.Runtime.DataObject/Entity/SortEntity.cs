/*
 * Declares an entity type registered under METADATA_NAME that adds one order number, stored as a
 * long through the inherited GetLong/SetLong accessors under the OrderNo key. The string
 * constructor lets subtypes supply their own type name.
 */
using System;
using System.Runtime.Serialization;
using VALRELIO.Runtime.Core.Loaders;
using VALRELIO.Runtime.DataObject.Extensions;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 带序号实体基类
    /// </summary>
        [Serializable]
	    [Business("VALRELIO.Runtime.Metadata.SortEntity", MetadataRuntimeType.VALRELIOEntity)]
	    [Generated]
	    [Version("1.0.0.0")]
        public class SortEntity : BaseEntity
	    {		        
            private const string P_OrderNo = "OrderNo";
            
            public const string METADATA_NAME = "VALRELIO.Runtime.Metadata.SortEntity";
                    public SortEntity()
			        : base(METADATA_NAME)
		    {
		    }
    		
            public SortEntity(string typeName)
            : base(typeName)
            {
            }

            protected SortEntity(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
            }

            
           /// <summary>
           /// Reads and writes the value kept under P_OrderNo; the key is private, so outside code
           /// reaches the value only through this property.
           /// </summary>
           public long OrderNo
            {
                get {
                        return this.GetLong(P_OrderNo);
                    }
                set {
                        this.SetLong(P_OrderNo, value);
                }
            }
            
        }
    }
