/*
 * ByRef carries a value for by-reference passing: the current value, an original object, flags and
 * a target type. Assigning Value with flag 4 set copies array elements back into the original.
 * Value types are converted to the target type. Any failure surfaces as ByRefException.
 */
using System;
using System.Windows.Forms;

/* =============================================================[Type:ByRef]========================*/
namespace Telsalin {
    public class ByRef
    {
	private object _original = null ;
	private object _value ;
	private uint _flags;
	private Type _type ;

	public object Value
	{
	    // With flag 4 set, both the original and the new value must be non-null arrays of equal
	    // total length, and their elements are copied in place. _value is then assigned as well.
	    // Example: _type int and value 3.0 give _value 3 through Convert.ChangeType.
	    set  // already saved by set_admin_value -- only change to new_value 
	    {
		
		if (0 != (_flags & 4)  /* Array */)// if same dimensions then re-fill original;
		{   
		    if ( null != _original && (null != value))
		    {
			try {		Array jj = _original as Array;
		                    Array kk = value as Array;
				    // Array.Length counts every element. For arrays of more than one dimension the
				    // single-index GetValue and SetValue throw, and that also ends in
				    // ByRefException.
				    if (jj.Length != kk.Length) throw new ByRefException(); // Dimensionality changed...
		        
				    for (int i = 0 ; i < kk.Length; i++)
		    	    	jj.SetValue(kk.GetValue(i), i);
		    	    }   catch(Exception) { throw new ByRefException(); }
		    }
		    else
			throw new ByRefException(); // Dimensionality changed...
		}
		if ( _type.IsValueType)    try { _value = System.Convert.ChangeType(value,_type ); } catch(Exception) {throw new ByRefException();}
		else _value = value;
	    }
	    get
	    {
		return _value;
	    }
	}
	/// <summary>
	/// Sets the value, the original and the flags, but never replaces a type that is already set.
	/// </summary>
	public virtual void _ByRef(object v, object o, int flags)
	{
	    _value = v;
	    _original = o;
	    _flags= (uint)flags;
	    if ( null == _type)
		_type = typeof(object);
	}
	/// <summary>
	/// The value doubles as the original. A null type falls back to object.
	/// </summary>
	public ByRef(object v, Type t)
	{
	    _type = t;
	    _value = v;
	    _original = v;
	    _flags = 0;
	    
	    if ( null == t)
		_type = typeof(object);
	}
	/// <summary>
	/// _type is still null here, so it always becomes object.
	/// </summary>
	public ByRef(object v)
	{
	    _value = v;
	    _original = null;
	    _flags= 0;
	    if ( null == _type)
		_type = typeof(object);
	}

	/// <summary>
	/// Leaves an empty wrapper typed as object.
	/// </summary>
	public ByRef()
	{
	    _value = null;
	    _original = null;
	    _flags= 0;
	    if ( null == _type)
		_type = typeof(object);
	}
	/// <summary>
	/// Returns null when obj is not a ByRef.
	/// </summary>
	public static ByRef Convert(object obj)
	{
	    return obj as ByRef ;
	}
	
	/// <summary>
	/// Assigning through Value applies the array write-back and the conversion rules.
	/// </summary>
	unsafe public void SetValue(sTelsalinInterfaces *sdyalog,LOCALP *lp)
	{
	    Value = Module1.PockToType(sdyalog, Module1.pock_value(lp),-1,_type);
	    return ;
	}

	
	/// <summary>
	/// Elements that are not strings become null through 'as'. A non-array yields a one-element
	/// vector. Any exception becomes ByRefException.
	/// </summary>
	public static string [] ToStringVector(object  obj)
	{
	    string [] res = null ;
	    
	    try {
	    if (TelsalinNet.Utils.ObjectIsArray(obj))
	    {
		Array a = obj as Array;
		res = new string[ a.Length ];
		for (int i  = 0 ; i < a.Length ; i ++)
		    res[i] = a.GetValue(i) as string;
	    }
	    else
	    {
		res = new string[1];
		res[0] = obj as string;
	    }
	    } catch(Exception) { throw new ByRefException(); }

	    return res;

	}
    }
}
