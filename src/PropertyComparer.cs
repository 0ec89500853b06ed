using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Peltaro
{
	/// <summary>
	/// A comparer to sort a list by the value of one of its items' properties.
	/// </summary>
	public class PropertyComparer<T> : IComparer<T>
	{
	    private PropertyDescriptor _property;
	    private ListSortDirection _direction;
	
	    public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
	    {
	        _property = property;
	        _direction = direction;
	    }
	
	    /// <summary>
	    /// Reads both values by reflection on every call, so a sort of n items costs about n log n
	    /// property reads.
	    /// </summary>
	    public int Compare(T xWord, T yWord)
	    {
	      // Get property values
	      object xValue = GetPropertyValue(xWord, _property.Name);
	      object yValue = GetPropertyValue(yWord, _property.Name);
	    
	      // Determine sort order
	      if (_direction == ListSortDirection.Ascending)
	      {
	        return CompareAscending(xValue, yValue);
	      }
	      else
	      {
	        return CompareDescending(xValue, yValue);
	      }
	    }
		
	    public bool Equals(T xWord, T yWord)
	    {
	      return xWord.Equals(yWord);
	    }
		
	    public int GetHashCode(T obj)
	    {
	      return obj.GetHashCode();
	    }
		
	    // Compare two property values of any type
	    private int CompareAscending(object xValue, object yValue)
	    {
	      int result;
	    
	      // Only the left value decides how to compare; a null left value throws here, while a
	      // null right value is passed on to CompareTo or Equals.
	      if (xValue is IComparable)
	      {
	        result = ((IComparable)xValue).CompareTo(yValue);
	      }
	      else if (xValue.Equals(yValue))
	      {
	        result = 0;
	      }
	      else
	      {
	        // Values that are neither comparable nor equal fall back to ordinal-culture string
	        // order of their ToString text.
	        result = xValue.ToString().CompareTo(yValue.ToString());
	      }
	      return result;
	    }
	   
	    /// <summary>
	    /// Negates the ascending result, so equal values still return 0.
	    /// </summary>
	    private int CompareDescending(object xValue, object yValue)
	    {
	      // Return result adjusted for ascending or descending sort order ie
	      // multiplied by 1 for ascending or -1 for descending
	      return CompareAscending(xValue, yValue) * -1;
	    }
		
	    /// <summary>
	    /// Looks the property up by name on each item's runtime type, so items of derived types
	    /// still resolve; a name the item lacks gives a null PropertyInfo and the call throws.
	    /// </summary>
	    private object GetPropertyValue(T value, string property)
	    {
	      // Get property 
	      PropertyInfo propertyInfo = value.GetType().GetProperty(property);
	      return propertyInfo.GetValue(value, null);
	    }
	}
}
