using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for ElementList.
	/// </summary>
	[Serializable]
	public class ElementList: IEnumerable
	{
		/// <summary>
		/// Holds IElement items; subclasses may swap this for a list built from an array.
		/// </summary>
		protected ArrayList list;

		/**
		 *	Constructor
		 **/
		public ElementList()
		{
			list = new ArrayList();
		}

		/// <summary>
		/// An index at or beyond Count appends instead of throwing, so setting [10] on a list of 2
		/// stores the element at index 2.
		/// </summary>
		protected void addElementAt(int i, IElement element)
		{
			if(list.Count <= i)
				list.Add(element);
			else
				list[i] = element;
		}

		protected IElement getElementAt(int i)
		{
			return ((IElement)list[i]);		
		}

		/**
		 *	Gets the number of the elements
		 **/
		public int Count
		{
			get
			{
				return list.Count;
			}

		}

		/**
		 * removes the element from the list
		 * @param element ths element to removed from the list
		 **/
		public void Remove(IElement element)
		{
			list.Remove(element);
		}

		/**
		 * removes the element at the specified index.
		 * @param i the index of the element to removed.
		 **/
		public void RemoveAt(int i)
		{
			list.RemoveAt(i);
		}

		/**
		 * searches for the element in the list 
		 * @param element the element to be searched for
		 **/
		public int IndexOf(IElement element)
		{
			return list.IndexOf(element);
		}

		/**
		 *	Override method to compare whether an object equals to this one
		 *	@param obj the object to be compared with this one
		 * @returns a boolean the indicates if the given object is equal to one or not
		 **/
		public override bool Equals(object obj)
		{
			bool ret = false;
			
			// Needs the exact runtime type, so a RuleList never equals a FileList even when their
			// contents match.
			if (obj != null && this.GetType().Equals(obj.GetType()))
			{
				ElementList elementList = obj as ElementList;
				ret = XmlPackageProcessor.Util.Misc.
					CompareArrays(this.list.ToArray(), 
					elementList.list.ToArray(), false);
			}
			
			return ret;
		}

		/**
		 *	Overriden method to return the string representation of the current object
		 *	@returns the string representation of the current object
		 **/
		public override string ToString()
		{
			return base.ToString ();
		}

		/**
		 *	Overriden GetHashCode method
		 **/
		public override int GetHashCode()
		{
			return this.list.Count;
		}


		public void clear()
		{
			this.list.Clear(); 
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
