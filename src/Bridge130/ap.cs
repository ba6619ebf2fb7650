/* .NET Bridge Callbacks */

namespace Telsalin
{
	using System;
	using System.Reflection.Emit;
	using System.Windows.Forms;
	using System.Resources;
	using System.Security.Cryptography.X509Certificates;
	using System.Security;

	public class APs
	{
		/// <summary>
		/// Casts the raw pointers to the bridge's interface and pocket types and passes them
		/// straight on, so callers must pass pointers of exactly those kinds.
		/// </summary>
		unsafe public static object ARRAYToObject(IntPtr sdyalog, IntPtr p, Type t) 
			{ return Module1.PockToType((sTelsalinInterfaces*) sdyalog,(Pocket *)p,-1,t); }
		unsafe public static IntPtr ObjectToARRAY(IntPtr sdyalog, object obj) 
			{ return (IntPtr) Module1.ObjectToPock((sTelsalinInterfaces *) sdyalog,obj) ; }
	}
}
