using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Collections;

namespace Telrevex.XmlPackageProcessor.Util
{
	/// <summary>
	/// Summary description for Misc.
	/// </summary>
	internal class Misc
	{

		/// <summary>
		/// Compare arrays to check if both contains the same elements
		/// </summary>
		/// <param name="a1">The first array</param>
		/// <param name="a2">The second array</param>
		/// <param name="inOrder">Check that every element has the same position in the arrays</param>
		/// <returns>true if both arrays contains the same elements</returns>
		public static bool CompareArrays(object[] a1, object[] a2, bool inOrder)
		{
			bool result = false;
			
			// Arrays of different lengths are never equal. Two null arrays are equal; null against
			// non-null is not.
			if (a1 != null && a2 != null && a1.Length == a2.Length)
				result = (inOrder) ? compareArrays(a1, a2) : compareArraysWithoutOrder(a1, a2);			
			else if (a1 == null && a2 == null)
				result = true;
			
			return result;
		}

		private static bool compareArrays(object[] a1, object[] a2)
		{
			for (int i = 0; i < a1.Length; i++)
				if (!Object.Equals(a1[i], a2[i]))
					return false;
			return true;
		}

		private static bool compareArraysWithoutOrder(object[] a1, object[] a2)
		{
			// Looked up by Equals, as not every element's hash code follows its Equals.
			ArrayList list = new ArrayList(a1);
			
			foreach (object o in a2)
				if (!list.Contains(o))
					return false;

			return true;
		}

		/// <summary>
		/// Copy an array into another array
		/// </summary>
		/// <param name="o">the source array</param>
		/// <param name="d">the target array</param>
		public static void CopyArray(object[] o, object[] d)
		{
			// Copies only as many elements as the shorter array holds.
			for (int i = 0; i < d.Length && i < o.Length; i++)
				d[i] = o[i];
		}

		/// <summary>
		/// Make a clone (deep copy) of the specified object
		/// </summary>
		/// <param name="obj">The object to be cloned</param>
		/// <returns>a new object, that is an identical copy of the param</returns>
		public static object Clone(object obj)
		{
			// The object graph must be serializable; otherwise Serialize throws. Null returns
			// null.
			if (obj != null)
			{
				MemoryStream memStream = new MemoryStream();
				IFormatter formatter = new BinaryFormatter();
				
				formatter.Serialize(memStream, obj);

				// GetBuffer can include unused trailing bytes, but Deserialize reads only the one
				// object.
				MemoryStream cloned = new MemoryStream(memStream.GetBuffer());
				return formatter.Deserialize(cloned);
			}
			else
			{
				return null;
			}
		}
	}
}
