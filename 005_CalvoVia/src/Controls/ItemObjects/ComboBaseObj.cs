/*
 * Item-selection controls share ItemsBasisObj, which protobuf-net stores with each concrete
 * subclass nested under its ProtoInclude tag. Each constructor that takes position and size first
 * runs the parameterless base constructor, then hands name, uid, text and bounds to Construct
 * together with an object type. The parameterless constructors let protobuf-net create an instance
 * before it fills the stored members.
 */
using ProtoBuf;

namespace CalvoVia.Controls.ItemObjects
{
	[ProtoContract]
	public  class ComboBaseObj : ItemsBasisObj
	{

		public ComboBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.Combo);
		}

		public ComboBaseObj()
		{
		}


		/// <summary>
		/// ComboBaseObj numbers its fields apart from ItemsBasisObj, so its fields 1 and 2 do not
		/// clash with the base class's field 2.
		/// </summary>
		[ProtoMember(1)] 
		public bool ShowElementsButton { get; set; }

		[ProtoMember(2)] 
		public bool ShowUpDownButton { get; set; }

		public void SelectFirstTreeNodeLevel()
		{
		}

		public void SelectPreviousTreeNode()
		{

		}
	}

	/// <summary>
	/// Each tag ties stored data to one subtype and must stay with that subtype; the order of
	/// listing does not matter, as the position of 602 shows.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(601, typeof(ComboBaseObj))]
	[ProtoInclude(603, typeof(ListBoxBaseObj))]
	[ProtoInclude(604, typeof(CheckedListBoxBaseObj))]
	[ProtoInclude(605, typeof(CalendarBaseObj))]
    [ProtoInclude(606, typeof(SliderBaseObj))]
    [ProtoInclude(607, typeof(RangeSliderBaseObj))]
	[ProtoInclude(602, typeof(TreeBaseObj))]
	public class ItemsBasisObj : PresBaseObj
	{
		/// <summary>
		/// Starts at -1 rather than 0, and HierarchieLevelElements reads and writes this field
		/// unchanged.
		/// </summary>
		private int hierarchielevelelements = -1;

		public ItemsBasisObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			StarDim = null;
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.Combo);
		}

		public ItemsBasisObj()
		{
			StarDim = null;
		}

		[ProtoMember(2)] 
		public Project.PresItemInfos ItemInfos { get; set; }

		/// <summary>
		/// Has no ProtoMember, so it is never stored; both constructors set it to null, so a loaded
		/// object starts without one.
		/// </summary>
		public MetaInfos.StarDim StarDim { get; set; }

		[ProtoMember(4)] 
		public bool LoadKey1 { get; set; }

		[ProtoMember(5)] 
		public bool DontInfluenceActualElement { get; set; }

		[ProtoMember(6)] 
		public bool DisableUnvalidSelection { get; set; }

		[ProtoMember(7)]
		public int HierarchieLevelElements
		{
			get { return hierarchielevelelements; }
			set { hierarchielevelelements = value; }
		}

		/// <summary>
		/// Has no initializer, so this list is null until assigned; protobuf-net writes nothing for
		/// an empty list, so an empty list reads back as null.
		/// </summary>
		[ProtoMember(9)] 
		public System.Collections.Generic.List<MetaInfos.DimId> DimensionsWithoutElementSyncronisation { get; set; }

		[ProtoMember(10)] 
		public bool AlllowElementFavorites { get; set; }

		[ProtoMember(11)] 
		public int ExpandNodeLevel { get; set; }

        [ProtoMember(12)]
        public bool DontUseElementSettings { get; set; }

        [ProtoMember(13)]
        public bool DontChangeElementSettings { get; set; }


		/// <summary>
		/// Not a ProtoMember, so the object attached here is never stored with the control.
		/// </summary>
		public object Tag { get; set; }

	}

[ProtoContract]
	public  class ListBoxBaseObj : ItemsBasisObj
	{

		public ListBoxBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			// Passes Combo, as ComboBaseObj and TreeBaseObj do; in this file only the two sliders
			// pass an object type of their own.
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.Combo);

		}

		public ListBoxBaseObj()
		{
		}

		public void SetSelectedItem(string item)
		{
		}

		public void SetSelectedItem(string item, int index,string dummy)
		{

		}

	}

[ProtoContract]
	public  class RangeSliderBaseObj : ItemsBasisObj
	{

		public RangeSliderBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
		{
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.RangeSlider);
		}

		public RangeSliderBaseObj()
		{
		}

    }

    [ProtoContract]
    public class SliderBaseObj : ItemsBasisObj
    {

        public SliderBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
			Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.Slider);
        }

        public SliderBaseObj()
        {
        }

    }


    [ProtoContract]
     	public  class TreeBaseObj : ItemsBasisObj
     	{

     		public TreeBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
     		{
				Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn,EObjectType.Combo);

     		}

     		public TreeBaseObj()
     		{
     		}

     		[ProtoMember(1)] 
		public bool MenuAdapater { get; set; }

		public void SetSelectedItem(string item)
     		{
     		}

     		public void SetSelectedItem(string item, int index,string dummy)
     		{

     		}

     	}
   }
