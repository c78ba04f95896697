using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{

	[Serializable]
	public class RuleList : ElementList
	{
		/**
		 *	Default constructor
		 **/
		public RuleList():base()
		{
			
		}

		/**
		 *	Constructor to initialize rules in list
		 **/
		public RuleList(IRule[] rules)
		{
			// Replaces the empty list that the base constructor made with a copy taken from the
			// given array.
			list = new ArrayList(rules);
		}

		/**
		 *	Gets an element at the specified index
		 *	@param i the index
		 **/
		public IRule this[int i]
		{
			get
			{
				return ((IRule)getElementAt(i));
			}
			set
			{
				// Setting an index past the end appends at the end rather than at that index.
				addElementAt(i, value);
			}
		}

		/**
		 * adds element to the list
		 **/
		public void Add(IRule rule)
		{
			list.Add (rule);
		}

		/**
		 * Indert the rule at a specific location
		 **/
		public void Insert(int index, IRule rule)
		{
			list.Insert(index, rule);
		}
	}
}
