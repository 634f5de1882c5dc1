/*
 * Describes one dimension member for protobuf serialization: its captions per language, id, level,
 * parent id, keys, attributes, currency and view data. Links to the dimension, parent, children
 * and reference exist only at run time. GetIntId reads the numeric part of an id after the first
 * dot, and the id index in StarDims relies on it. Equality requires both elements to have a Dim
 * whose DimId is equal, plus equal ids.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using CalvoVia.AllPower;

namespace CalvoVia.MetaInfos
{
    [ProtoContract]
    public class StarElement
    {
        [ProtoMember(1)]
        public string Caption
        {
            get ;
            set ;
        }

        [ProtoMember(5)]
        public List<string> Captions
        {
            get;
            set;
        }
		
		[ProtoMember(2)]
        public String ID
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public short Lvl
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public string ParentID
        {
            get;
            set;
        }

        [ProtoMember(6)]
		public EStarElementType ElementType
        {
            get;
			set;
        }

		[ProtoMember(7)]
		public int NrChilds
		{
		    get;
		    set;
		}

		[ProtoMember(8)]
		public EMetaAccess Access
		{
		    get;
		    set;
		}

	    [ProtoMember(10)]
	    public List<string> Keys
	    {
	        get;
	        set;
	    }

		[ProtoMember(11)]
		public List<StarAttribute> Attributes
		{
			get;
			set;
		}

		[ProtoMember(12)]
		public int CurrencyID
		{
			get;
			set;
		}

		[ProtoMember(13)]
		public EStarVarMemUnit VarUnit
		{
			get;
			set;
		}

		[ProtoMember(14)]
		public int NrChildChilds
		{
			get;
			set;
		}

		[ProtoMember(15)]
        public string ViewId
		{
			get;
			set;
		}

		[ProtoMember(16)]
		public bool isAbstract
		{
			get;
			set;
		}

		[ProtoMember(17)]
		public EStarPeriodTypeElement PeriodType
		{
			get;
			set;
		}

		[ProtoMember(20)]
		public StarSubsetElementExtension ExtensionStarSubsetElement { get; set; }

        /// <summary>
        /// Used to store number for DisplayLevel in searching StarVariables
        /// </summary>
        [ProtoMember(22)]
        public int DisplayLevel { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public StarDim Dim { get; set; }

		[System.Runtime.Serialization.IgnoreDataMember]
		public StarElement Reference { get; set; }
		[System.Runtime.Serialization.IgnoreDataMember]
		public StarElement Parent { get; set; }

        /// <summary>
        /// Has no ProtoMember, so protobuf does not write it; Clone carries it over.
        /// </summary>
        public string UpperCaption { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public List<StarElement> Children { get; set; }
		[System.Runtime.Serialization.IgnoreDataMember]
		public List<StarElement> ChildChilds { get; set; }

		public int ElementTempIndex { get; set; }

		/// <summary>
		/// Builds a new element field by field. The caption, key and attribute lists get new list
		/// objects holding the same entries. Children and ChildChilds are cloned recursively. Dim,
		/// Reference and Parent still point at the same objects, so cloned children keep their old
		/// Parent references. Tag and ExtensionStarSubsetElement are left unset on the copy.
		/// </summary>
		public StarElement Clone()
		{
			StarElement returnElement = new StarElement();
			returnElement.Caption = Caption;
			if (Captions!=null)
			{
				returnElement.Captions = new List<string>();
				foreach (string cap in Captions)
				{
					returnElement.Captions.Add(cap);
				}
			}
			returnElement.ID = ID;
			returnElement.Lvl = Lvl;
			returnElement.ParentID = ParentID;
			returnElement.ElementType = ElementType;
			returnElement.NrChilds = NrChilds;
			returnElement.Access = Access;
            returnElement.DisplayLevel = DisplayLevel;
			if (Keys != null)
			{
				returnElement.Keys = new List<string>();
				foreach (string key in Keys)
				{
					returnElement.Keys.Add(key);
				}
			}
			if (Attributes != null)
			{
				returnElement.Attributes = new List<StarAttribute>();
				foreach (StarAttribute att in Attributes)
				{
					returnElement.Attributes.Add(att);
				}
			}
			returnElement.CurrencyID = CurrencyID;
			returnElement.VarUnit = VarUnit;
			returnElement.NrChildChilds = NrChildChilds;
            returnElement.ViewId = ViewId;
			returnElement.isAbstract = isAbstract;
			returnElement.PeriodType = PeriodType;
			returnElement.Dim = Dim;
			returnElement.Reference = Reference;
			returnElement.Parent = Parent;
			returnElement.UpperCaption = UpperCaption;
			if (Children != null)
			{
				returnElement.Children=new List<StarElement>();
				foreach (StarElement se in Children)
				{
					returnElement.Children.Add(se.Clone());
				}
			}
			if (ChildChilds!=null)
			{
				returnElement.ChildChilds = new List<StarElement>();
				foreach (StarElement se in ChildChilds)
				{
					returnElement.ChildChilds.Add(se.Clone());
				}
			}
			returnElement.ElementTempIndex = ElementTempIndex;
			return returnElement;
		}

        /// <summary>
        /// Returns the text of ID before its first dot, for example "12" from "12.345". It returns
        /// an empty string when ID is null, has no dot, or starts with a dot.
        /// </summary>
        public string TempSmallDimID
        {  
            get
            {
                if (ID != null)
                {
                    int n = ID.IndexOf('.');
                    if (n > 0)
                    {
                        return ID.Substring(0, n);
                    }    
                }
                return "" ; ; }
        }
		
		/// <summary>
		/// Returns this element itself.
		/// </summary>
		public StarElement Member {get { return this; } }

        /// <summary>
        /// Id of this element together with the id of its dimension.
        /// </summary>
        public ElementId ElementId => new ElementId { ID = ID, DimId = Dim?.DimId };

		public object Tag { get; set; }

        /// <summary>
        /// True only when both elements share the same TempSmallDimID, both view ids are non-empty
        /// and equal ignoring case, and both IDs are non-empty and equal. A null argument gives
        /// false, and so does any exception raised while comparing.
        /// </summary>
        public bool EqualsWithView(StarElement starElementIn)
        {
            bool isEqual = false;
            if (starElementIn != null)
            {
				try
				{
					if ((TempSmallDimID != null) && (starElementIn.TempSmallDimID != null))
					{
						if (starElementIn.TempSmallDimID.Equals(TempSmallDimID))
						{
							if (!String.IsNullOrEmpty(starElementIn.ViewId) && (!String.IsNullOrEmpty(ViewId)))
							{
								if (starElementIn.ViewId.ToLower().Equals(ViewId.ToLower()))
								{
									if (!String.IsNullOrEmpty(ID) && !String.IsNullOrEmpty(starElementIn.ID))
									{
										if (ID.Equals(starElementIn.ID))
										{
											isEqual = true;
										}
									}
								}
							}
						}
					}
				}
				catch (Exception)
				{
					
				}
            }
            return isEqual;
        }
		/// <summary>
		/// Does the same as the static GetIntId, applied to element.ID rather than to this element.
		/// </summary>
		public int GetIntId(StarElement element)
		{
			string id=element.ID;
			int dimIdCharPos = id.IndexOf('.');
			return Convert.ToInt32(id.Remove(0, (dimIdCharPos + 1)));
		}

		/// <summary>
		/// Parses the text after the first dot; with no dot, the whole id is parsed. So "D.42"
		/// gives 42 and "42" gives 42. Convert.ToInt32 throws when that text is not a number.
		/// </summary>
		public static int GetIntId(string id)
		{
			int dimIdCharPos = id.IndexOf('.');
			return Convert.ToInt32(id.Remove(0, (dimIdCharPos + 1)));
		}

	    public override string ToString()
	    {
			if (!String.IsNullOrEmpty(Caption))
			{
				return Caption;
			}
	        return base.ToString();
	    }

		/// <summary>
		/// Only elements with a positive CurrencyID are looked up. The first currency dimension of
		/// the cube that has elements is asked through GetElementByCurrencyId, and the search stops
		/// there even when that call returns null.
		/// </summary>
		public StarElement GetLanravanCurrencyMem(StarCube cube)
		{
			StarElement elementToReturn=null;
			if ((CurrencyID > 0) && (cube.Dims!=null))
			{
				foreach (StarDim dim in cube.Dims)
				{
					if (dim.Type == EStarDimType.Currency)
					{
						if (dim.Elements != null)
						{
							elementToReturn = dim.GetElementByCurrencyId(CurrencyID);
							break;
						}
					}
				}
			}
			return elementToReturn;
		}

		public string GetMemberInfos()
		{
			return (String.Format("{0},{1},{2}", ID, Caption, CurrencyID));
		}

	    /// <summary>
	    /// Equal when obj is this same object. Otherwise obj must be a StarElement, this element's
	    /// Dim must have a DimId equal to the DimId of obj's Dim, and the IDs must be equal. An
	    /// element without a Dim equals only itself.
	    /// </summary>
	    public override bool Equals(object obj)
	    {
            if (obj!=null)
            {
                if (obj==this)
                {
                    return true;
                }
                if (obj is StarElement)
                {
                    if ((Dim != null) && (Dim.DimId != null))
                    {
                        var tempElement = obj as StarElement;
                        return (Dim.DimId != null && tempElement.Dim != null && Dim.DimId.Equals(tempElement.Dim.DimId) && ID != null && ID.Equals(tempElement.ID));
                    }
                }
            }
	        return false;
	    }

        public override int GetHashCode()
	    {
	        return base.GetHashCode();
	    }
    }

	public class StarElementCollection : List<StarElement>
	{}
}
