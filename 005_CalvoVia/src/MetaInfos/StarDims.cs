/*
 * Looks up dimensions, and elements inside them, in a list of StarDim. Most element lookups first
 * find the dimension through GetDimByMasterId. That method matches master ids exactly or by a
 * dotted prefix, and it counts a missing database id on either side as a match. The element
 * lookups then scan that dimension's Elements in order and return the first hit. Caption searches
 * compare upper-cased text and fall back from the current language index to index 0. Further
 * methods add view dimensions built from a base dimension and collect the dimensions and views
 * allowed for a cube.
 */
using System;
using System.Collections.Generic;


using CalvoVia.AllPower;

using CalvoVia.Project;

using ProtoBuf;

namespace CalvoVia.MetaInfos
{
	[ProtoContract]
	public class StarDims:List<StarDim>
	{
		/// <summary>
		/// Returns the first dimension whose master id equals the requested one, or starts with it
		/// followed by a dot, so "A" finds "A.1" but not "AB". Database ids are compared ignoring
		/// case and are skipped when either side is null. View ids play no part here. When several
		/// dimensions match by prefix, list order decides which one is returned.
		/// </summary>
		public StarDim GetDimByMasterId(DimId dimid)
		{
			if (dimid == null)
			{
				return null;
			}
			if (String.IsNullOrEmpty(dimid.MasterId)) return null;
			StarDim returnDim=null;
			foreach (StarDim dim in this)
			{
				if (dim.DimId.MasterId == dimid.MasterId || (dim.DimId.MasterId.StartsWith(dimid.MasterId+".")))
				{
					if (dim.DimId.DatabaseId == null || dimid.DatabaseId==null ||dim.DimId.DatabaseId.ToLower() == dimid.DatabaseId.ToLower())
					{
						returnDim = dim;
						break;
					}
				}
			}
			return returnDim;
		}

		/// <summary>
		/// Unlike GetDimByMasterId, this needs an exact master id. When the request carries a view
		/// id, the dimension must also have an ordinal-equal view id. With no view id, the first
		/// dimension for that master id is taken, whatever its view.
		/// </summary>
		public StarDim GetDimByMasterAndViewId(DimId dimIn)
		{
			if (dimIn == null)
			{
				return null;
			}
			if (String.IsNullOrEmpty(dimIn.MasterId)) return null;
			StarDim returnDim=null;
			foreach (StarDim dim in this)
			{
				if (dim.DimId.MasterId == dimIn.MasterId)
				{
					if (dim.DimId.DatabaseId == null || dimIn.DatabaseId==null || dim.DimId.DatabaseId.ToLower() == dimIn.DatabaseId.ToLower())
					{
						if (String.IsNullOrEmpty(dimIn.ViewId))
						{
							returnDim=dim;
							break;
						}
						else
						{
							if (String.Equals(dimIn.ViewId, dim.DimId.ViewId))
							{
								returnDim = dim;
								break;
							}
						}
					}
				}
			}
			return returnDim;
		}

		/// <summary>
		/// Picks the matching rule by what the id carries. Without a view id, or without a database
		/// id, it uses the prefix search of GetDimByMasterId, which ignores views. Only when both
		/// are set does it require DimId.Equals on a dimension.
		/// </summary>
		public StarDim GetDimByDimId(DimId dimid)
		{
			if (dimid == null)
			{
				return null;
			}
			StarDim dimReturn = null;
			if (String.IsNullOrEmpty(dimid.MasterId)) return null;
			
			if (String.IsNullOrEmpty(dimid.ViewId))
			{
				StarDim d = GetDimByMasterId(dimid);
				if (d != null)
				{
					dimReturn = d;
				}
			}
			else
			{
				if (String.IsNullOrEmpty(dimid.DatabaseId))
				{
					StarDim d = GetDimByMasterId(dimid);
					if (d != null)
					{
						dimReturn = d;
					}
				}
				else
				{
					foreach (StarDim dim in this)
					{
						
						if (dim.DimId.Equals(dimid))
						{
							dimReturn = dim;
							break;
						}

					}
				}
			}
			return dimReturn;
		}

		/// <summary>
		/// Returns the position of the first dimension whose DimId equals that of dimIn, or -1 when
		/// there is none. dimIn must not be null.
		/// </summary>
		public int GetDimIndex(StarDim dimIn)
		{
			for (int i=0;i<this.Count;i++)
			{
				if (this[i].DimId.Equals(dimIn.DimId))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Tries the current language index first, then index 0, then -1. Index -1 makes the
		/// two-argument overload also search every caption entry of every dimension.
		/// </summary>
		public StarDim GetDimByCaption(string dimcaption)
		{
			StarDim returnDim = GetDimByCaption(dimcaption, ProjectGloableSettings.LanguageIndex);
			if (returnDim == null)
			{
				returnDim = GetDimByCaption(dimcaption,0);
				if (returnDim == null)
				{
					returnDim = GetDimByCaption(dimcaption,-1);
				}
			}
			return returnDim;
		}

		/// <summary>
		/// With a non-negative index, the caption at that position is compared when the dimension
		/// has one there; otherwise the plain Caption is compared, and a null entry counts as
		/// empty. The comparison ignores case through ToUpper on both sides, and the first match
		/// ends the loop.
		/// </summary>
		public StarDim GetDimByCaption(string dimcaption, int lindex)
		{
			if (dimcaption == null)
			{
				return null;
			}
			StarDim returnDim = null;
			foreach (StarDim dim in this)
			{
				string currentCaption = dim.Caption;
				if ((lindex >= 0) && (dim.Captions!=null) && (lindex < dim.Captions.Count))
				{
					currentCaption = dim.Captions[lindex];
					if (currentCaption == null)
					{
						currentCaption = "";
					}
				}
				if ((currentCaption).ToUpper() == dimcaption.ToUpper())
				{
					returnDim=dim;
					break;
				}
			}

			// The second pass runs only for a negative index. A hit in any Captions entry returns
			// that dimension, even when the first pass already chose a different one by its plain
			// Caption.
			if (lindex < 0)
			{
				foreach (StarDim dim in this)
				{
					if (dim.Captions != null)
					{
						foreach (string cap in dim.Captions)
						{
							if (cap.ToUpper() == dimcaption.ToUpper())
							{
								returnDim = dim;
								return returnDim;
							}
						}
					}
				}
			}
			return returnDim;
		}

		/// <summary>
		/// Searches element captions in the current language, then at index 0, both times with the
		/// same search option.
		/// </summary>
		public StarElement GetElementByCaption(DimId dimid, string caption, MetaData.ESearchOption searchoption)
		{
			StarElement returnElement = GetElementByCaption(dimid, caption, ProjectGloableSettings.LanguageIndex,searchoption);
			if (returnElement == null)
			{
				returnElement = GetElementByCaption(dimid, caption,0,searchoption);
			}
			return returnElement;
		}
		/// <summary>
		/// The first try matches GetElementByCaption. If it fails, the fallback runs with
		/// useFirstElement set, so the result is the first element of the dimension whatever its
		/// caption. The result is null only when the dimension is not found or has no elements.
		/// </summary>
		public StarElement GetElementByCaptionForSetElementValue(DimId dimid, string caption, MetaData.ESearchOption searchoption)
		{
			StarElement returnElement = GetElementByCaption(dimid, caption, ProjectGloableSettings.LanguageIndex,searchoption);
			if (returnElement == null)
			{
				returnElement = GetElementByCaptionSetElementValue(dimid, caption, 0, searchoption, true);
			}
			return returnElement;
		}
		/// <summary>
		/// Finds the dimension by master id and scans its elements, trimming and upper-casing both
		/// captions. An exact match ends the search at once. With StartsWith or Contains, the first
		/// element that matches that way is returned, so an earlier partial match beats a later
		/// exact one: searching "Net" with StartsWith over "Network" then "Net" returns "Network".
		/// caption must not be null once a dimension with elements is found.
		/// </summary>
		public StarElement GetElementByCaption(DimId dimid, string caption, int lindex, MetaData.ESearchOption searchoption)
		{
			StarElement returnElement = null;
			if (dimid == null)
			{
				return null;
			}
			StarDim foundDim=GetDimByMasterId(dimid);
			if ((foundDim!=null) && (foundDim.Elements!=null))
			{
					foreach (StarElement element in foundDim.Elements)
					{
						string currentCaption = element.Caption;
						if ((lindex >= 0) && (element.Captions != null) && (lindex < element.Captions.Count))
						{
							currentCaption = element.Captions[lindex];
							if (currentCaption == null) currentCaption = "";
						}


						if (currentCaption.Trim().ToUpper() == caption.Trim().ToUpper())
						{
							returnElement=element;
							break;
						}
						else
						{
							if (searchoption != MetaData.ESearchOption.Exact)
							{
								if (returnElement == null)
								{
									if (searchoption == MetaData.ESearchOption.StartsWith)
									{
										if (currentCaption.Trim().ToUpper().StartsWith(caption.Trim().ToUpper()))
										{
											returnElement = element;
											break;
										}
									}
									else
									{
										if (searchoption == MetaData.ESearchOption.Contains)
										{
											if (currentCaption.Trim().ToUpper().Contains(caption.Trim().ToUpper()))
											{
												returnElement = element;
												break;
											}
										}
									}
								}
							}
						}


					}
			}
			return returnElement;
		}

		/// <summary>
		/// Runs the same search as the four-argument GetElementByCaption. With useFirstElement set,
		/// it returns the first element without comparing captions.
		/// </summary>
		public StarElement GetElementByCaptionSetElementValue(DimId dimid, string caption, int lindex, MetaData.ESearchOption searchoption, bool useFirstElement = false)
		{
			StarElement returnElement = null;
			if (dimid == null)
			{
				return null;
			}
			StarDim foundDim = GetDimByMasterId(dimid);
			if ((foundDim != null) && (foundDim.Elements != null))
			{
				foreach (StarElement element in foundDim.Elements)
				{
					string currentCaption = element.Caption;
					if ((lindex >= 0) && (element.Captions != null) && (lindex < element.Captions.Count))
					{
						currentCaption = element.Captions[lindex];
						if (currentCaption == null) currentCaption = "";
					}
                    if (useFirstElement)
                    {
                        returnElement = element;
                        break;
                    }
					else
                    {
						if (currentCaption.Trim().ToUpper() == caption.Trim().ToUpper())
						{
							returnElement = element;
							break;
						}
						else
						{
							if (searchoption != MetaData.ESearchOption.Exact)
							{
								if (returnElement == null)
								{
									if (searchoption == MetaData.ESearchOption.StartsWith)
									{
										if (currentCaption.Trim().ToUpper().StartsWith(caption.Trim().ToUpper()))
										{
											returnElement = element;
											break;
										}
									}
									else
									{
										if (searchoption == MetaData.ESearchOption.Contains)
										{
											if (currentCaption.Trim().ToUpper().Contains(caption.Trim().ToUpper()))
											{
												returnElement = element;
												break;
											}
										}
									}
								}
							}
						}
                    }
				}
			}
			return returnElement;
		}
		
		/// <summary>
		/// Returns the first element of the master-id dimension that lists keyIn among its Keys.
		/// Keys are compared ordinally and case-sensitively, and elements with a null or empty key
		/// list are skipped.
		/// </summary>
		public StarElement GetElementByKey(DimId dimid, string keyIn)
		{
			if (dimid == null)
			{
				return null;
			}
			StarDim foundDim = GetDimByMasterId(dimid);
			if ((foundDim != null) && (foundDim.Elements != null))
			{
				foreach (StarElement element in foundDim.Elements)
				{
					List<string> elementKeys = element.Keys;
					if (elementKeys != null)
					{
						if (elementKeys.Count > 0)
						{
							foreach (string key in elementKeys)
							{
								if (String.Equals(key, keyIn))
								{
									return element;
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// For a dimension whose isNumIDs is false, the element is found by a linear scan on the
		/// full ID. For numeric ids, the method builds ElementIdIndex once per dimension: an array
		/// that maps the number after the dot to the element's position in Elements. It then
		/// answers each request with one array lookup.
		/// </summary>
		public StarElement GetElementByID(StarDim dim, string id)
		{
			if (String.IsNullOrEmpty(id)) return null;
			StarElement returnElement = null;
			// The dot position comes from the requested id and is used to cut every element id, so
			// all ids in the dimension are expected to have a prefix of that same length. For
			// example, with request "D.7", two characters are removed, so "D.12" yields 12.
			int dimIdCharPos = id.IndexOf('.');
			string[] splittedIDs = id.Split(new[] { '.' });
			if (dim != null)
			{
				if ((dim.Elements != null) && (dim.Elements.Count > 0))
				{
					if (!dim.isNumIDs)
					{
						foreach (StarElement se in dim.Elements)
						{
							if (se.ID == id)
							{
								return se;
							}
						}
						return null;
					}
					// The index is cached on the dimension and built only while it is null, so it
					// is valid only while Elements keeps its content and order. Example: elements
					// with numbers 3, 0 and 5, in that order, give an array of length 6 with slot
					// 3 = 0, slot 0 = 1 and slot 5 = 2.
					if (dim.ElementIdIndex == null)
					{
						int maxIndex = 0;
						foreach (StarElement se in dim.Elements)
						{
							int tempindex = Convert.ToInt32(se.ID.Remove(0, (dimIdCharPos + 1)));
							if (tempindex > maxIndex)
							{
								maxIndex = tempindex;
							}
						}
						dim.ElementIdIndex = new int[maxIndex + 1];

						int count = 0;
						foreach (StarElement se in dim.Elements)
						{
							int tempindex = Convert.ToInt32(se.ID.Remove(0, (dimIdCharPos + 1)));
							dim.ElementIdIndex[tempindex] = count;
							count++;
						}

					}

					// A number past the end of the array, such as 9 in the example above, skips
					// the lookup and returns null.
					int intid = StarElement.GetIntId(id);

					// Slots never filled keep their default of 0, so the element found there is
					// returned only when its own number equals the requested one.
					if (intid < dim.ElementIdIndex.Length)
					{
						int newindex = dim.ElementIdIndex[intid];
						if (StarElement.GetIntId(dim.Elements[newindex].ID) == intid)
						{
							returnElement = dim.Elements[newindex];
						}
					}
				}
			}
			return returnElement;
		}

		/// <summary>
		/// Resolves the dimension through the prefix-matching GetDimByMasterId before the id
		/// lookup, so an unknown master id gives null.
		/// </summary>
		public StarElement GetElementByID(DimId dimid, string id)
		{
			StarElement returnElement = null;
			StarDim foundDim = GetDimByMasterId(dimid);
			if (foundDim != null)
			{
				returnElement = GetElementByID(foundDim, id);
			}
			return returnElement;
		}

		/// <summary>
		/// Returns the first dimension whose DimId equals the given one, calling Equals on the
		/// requested id. A null id gives null.
		/// </summary>
		public StarDim GetDimFromIdAndViewId(DimId dimid)
		{
			StarDim returnDim = null;
			if (dimid != null)
			{
				foreach (StarDim dim in this)
				{
					if (dimid.Equals(dim.DimId))
					{
						returnDim = dim;
						break;
					}
				}
			}
			return returnDim;
		}


        /// <summary>
        /// Finds a dimension that equals callerdim when views are ignored (EqualsWoView) and whose
        /// own non-empty view id equals viewId exactly. An exception thrown during the scan is
        /// caught, and the method then returns null.
        /// </summary>
        public StarDim GetDimFromIdAndViewId(StarDim callerdim, string viewId)
        {
            StarDim returnDim = null;
            if (!String.IsNullOrEmpty(viewId) && (callerdim != null))
            {
			    try
			    {
                    foreach (StarDim dim in this)
                    {
                        if (callerdim.DimId != null)
                        {
							if (callerdim.DimId.EqualsWoView(dim.DimId))
							{
                                if (!String.IsNullOrEmpty(dim.DimId.ViewId))
                                {
									if (dim.DimId.ViewId.Equals(viewId))
									{
										returnDim = dim;
										break;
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
            return returnDim;
        }

		/// <summary>
		/// Only a dimension with SupportsViews produces a copy; otherwise the method returns null
		/// and adds nothing. The copy drops its elements, gets stardim.DimId.Clone() as its id with
		/// ViewId set to the view's, and is flagged IsViewDim before it is appended. It shares the
		/// view's Captions list when the view has a caption. view must not be null in that case.
		/// </summary>
		public StarDim AddNewDimFromView(StarDim stardim, StarView view)
		{
			StarDim newDim = null;
			if ((stardim != null) && (stardim.SupportsViews == true))
			{
				newDim = stardim.Clone();
				newDim.Elements = null;
				newDim.DimId = stardim.DimId.Clone();
				newDim.DimId.ViewId = view.ViewId;
				if (!String.IsNullOrEmpty(view.Caption))
				{
					newDim.Caption = view.Caption;
					newDim.Captions = view.Captions;
				}
				newDim.IsViewDim = true;
				Add(newDim);
			}
			return newDim;
		}
		/// <summary>
		/// Appends the given dimension unchanged; no view data is applied here.
		/// </summary>
		public void AddNewDimFromView(StarDim stardim)
		{
			Add(stardim);
		}
		

		/// <summary>
		/// For each dimension id of the cube, every allowed view id is tried on a clone of that id,
		/// and each dimension found is added. Ids without an allowed-view list are looked up as
		/// they are. Ids with no matching dimension are left out, so the result can be shorter than
		/// cube.DimIds.
		/// </summary>
		public StarDims GetDimsAndViewsForCube(StarCube cube)
		{
			StarDims dimsAndViews = new StarDims();
			foreach (DimId dimId in cube.DimIds)
			{
				if (dimId.AllowedViewIds != null)
				{
					foreach (string viewId in dimId.AllowedViewIds)
					{
						DimId viewDimId = dimId.Clone();
						viewDimId.ViewId = viewId;
						StarDim foundDim=GetDimFromIdAndViewId(viewDimId);
						if (foundDim != null)
						{
							dimsAndViews.Add(foundDim);
						}
					}
				}
				else
				{
					StarDim foundDim = GetDimFromIdAndViewId(dimId);
					if (foundDim != null)
					{
						dimsAndViews.Add(foundDim);
					}
				}
			}
			return dimsAndViews;
		}

		/// <summary>
		/// Expands a single dimension the same way. With no allowed-view list, the result holds the
		/// dimension itself, whether or not it is in this list. A null dimension gives an empty
		/// list.
		/// </summary>
		public StarDims GetDimAndViews(StarDim dim)
		{
			StarDims dimsAndViews = new StarDims();
			if (dim != null)
			{
				if (dim.DimId.AllowedViewIds != null)
				{
					foreach (string viewId in dim.DimId.AllowedViewIds)
					{
						DimId viewDimId = dim.DimId.Clone();
						viewDimId.ViewId = viewId;
						StarDim foundDim = GetDimFromIdAndViewId(viewDimId);
						if (foundDim != null)
						{
							dimsAndViews.Add(foundDim);
						}
					}
				}
				else
				{
					dimsAndViews.Add(dim);
				}
			}
			return dimsAndViews;
		}

		/// <summary>
		/// The allowed views of every dimension in this list, each view id once.
		/// </summary>
		public List<StarView> DimViews()
		{
		    List<StarView> views = new List<StarView>();
		    foreach (StarDim dim in this)
		    {
		        if (dim.AllAllowedViews != null)
		        {
		            foreach (StarView view in dim.AllAllowedViews)
		            {
		                // Duplicates are detected by comparing view ids with ==, so the first
		                // dimension that supplies a view id decides which StarView object is kept.
		                if (!views.Exists(v => v.ViewId == view.ViewId))
		                {
		                    views.Add(view);
		                }
		            }
		        }
		    }
		    return views;
		}
	}
}
