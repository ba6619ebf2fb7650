/*
 * Implements the native-facing callback surface of the bridge as instance methods that mostly
 * forward their arguments to Module1 routines. Objects cross the boundary as void* handles:
 * incoming handles are resolved with Module1.GetSavedObject, or with GetSavedType when a type
 * handle may stand in for an instance, and managed results are registered with Module1.SaveObject
 * so that a handle can be returned. The constructors run Init before storing the thunk value or
 * calling SetThunks, so those assignments are not wiped afterwards. Because the class derives from
 * MarshalByRefObject, a proxy can call an instance living in another application domain.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms.Design;
///////////////////////////////////////////////////////////////////////////////
/* interface to APL */
///////////////////////////////////////////////////////////////////////////////
public partial class ToTelsalinDelegates : MarshalByRefObject
{
    /// <summary>
    /// One Delegate slot per callback, and most slots share a name with a method of this class.
    /// Being typed only as Delegate, each slot accepts any delegate, so its signature is fixed by
    /// whatever is stored there.
    /// </summary>
    public struct delegates_DotNetFns {
    public Delegate Load 			;
    public Delegate CallMethod 		;
    public Delegate NameIsEvent 	;
    public Delegate GetTypeFlags 	;
    public Delegate GetTypeBuilder	;
    public Delegate IsMember 		;
    public Delegate IsInterfaceMethod	;
    public Delegate Destroy		;
    public Delegate GetDesc 		;
	
    public Delegate GetProperty		;
    public Delegate SetProperty		;
    
    public Delegate SetEventHandler		;

    public Delegate GetField		;
    public Delegate SetField		;

    public Delegate IsType		;
    public Delegate IsNamespace		;
    public Delegate IsTypeOrNamespace	;
    
    public Delegate NewWorkspace 	;
    public Delegate NewNamespace 	;

    public Delegate EmitFunction 	;
    public Delegate EmitField 		;
    public Delegate EmitEvent 		;

    public Delegate RaiseEvent 		;
    public Delegate GetEventArgs	;

    public Delegate FinalizeNamespace	;
    public Delegate FinalizeWorkspace	;

    public Delegate CreateTelsalinException;
    public Delegate CreateException;

    public Delegate CallBaseConstructor 	;

    public Delegate BridgeStop 		;
    public Delegate LoadAssembly 	;
    public Delegate LoadAssemblies 	;
    public Delegate Cast 		;
    
    public Delegate Compact 		;
    
    public Delegate ListAllMetaData 		;
    public Delegate InstallMetaDataForType 	;

    public Delegate InUse 			;
    
    public Delegate DisplayException 		;
    
    public Delegate Equality 		;
    
    public Delegate GetTypeOf 		;
    public Delegate ReadUnicodeFile 		;
    
    public Delegate DupHandle 		;
    
    public Delegate _Sync 			;
    public Delegate _ToString 		;
    
    public Delegate InSysError 		;
    public Delegate Break 			;
    
    public Delegate GetConstructors 	;
    public Delegate SortRefArray 		;
    
    public Delegate EmitDestroy 		;

    public Delegate EnumeratorCreate 	;
    public Delegate EnumeratorGetNext 	;
    public Delegate EnumeratorGetAll 	;
    
    public Delegate RunOperator 		;
    public Delegate RunmOperator 		;
    
    public Delegate GetBaseImplementation 	;
    
    public Delegate ClearAppDomain 		;
    public Delegate GetNthStackSection 		;
    
    public Delegate delObjectToPock 		;
    
    public Delegate FindMethodMatch 		;
    public Delegate FindPropMatch 		;
    
    public Delegate delPockToType 		;
    
    public Delegate CreateNetThread 		;
    public Delegate AbortNetThread 		;
    
    public Delegate SetThunks 			;
    public Delegate ExitApplication		;

    public Delegate RemoveAllEvents		;
    
    public Delegate GetControlHandle		;
    
    public Delegate GetMembers			;
    
    public Delegate GetDefaultProperty		;
    public Delegate SetDefaultProperty		;
    
    public Delegate FindNetDefaultProp		;

    public Delegate GetMyType			;

    public Delegate GetClassTree		;

    public Delegate GetMemberFlags		;
    public Delegate FindOverrideTargets		;

    public Delegate CheckThreadAbort		;
    public Delegate SetUnicodeTable		;

    public Delegate ClassImplementsMember	;
    public Delegate NetControlLoad		;
    public Delegate NetControlGetIUnknown	;

    public Delegate SetDataTableContents	;
    public Delegate GetDataTableContents	;
    }
    
    /// <summary>
    /// The struct is value-initialised, so every Delegate slot is null until something assigns it.
    /// </summary>
    public  delegates_DotNetFns Fns = new delegates_DotNetFns();
    /// <summary>
    /// Opaque value handed back by GetThunks. Init clears it and the long constructor sets it.
    /// </summary>
    public  long thunks;
    /// <summary>
    /// Set to 1 by LoadAssemblies after it shows its first exception, which stops later failures
    /// from being displayed.
    /// </summary>
    public  int failed;

    /// <summary>
    /// Cleared to null by Init. No other method in this class reads or writes it.
    /// </summary>
    unsafe public sTelsalinInterfaces *_sdyalog;
    
    /// <summary>
    /// Returns whatever thunks holds at the moment: 0 after Init, the constructor argument for the
    /// long overload, or any value assigned since.
    /// </summary>
    public long GetThunks() 
    	{ return thunks; }
    
    /// <summary>
    /// Registers this instance with Module1.SaveObject before returning the thunks, so the
    /// saved-object store also keeps a reference to it. The handle that SaveObject returns is
    /// discarded.
    /// </summary>
    unsafe public long GetThunksAndStick() 
	{ Module1.SaveObject(this); return GetThunks(); }
    
    /// <summary>
    /// Every constructor calls this first. Any later assignment in a constructor therefore
    /// survives, while anything set before this call would be reset.
    /// </summary>
    unsafe public void Init()
    {
    	failed = 0;
    	this._sdyalog = null;
    	thunks = 0;
    }

    /// <summary>
    /// Forwards to Module1.WinForms_Init. When reached through a cross-domain proxy, the call runs
    /// in the domain that holds this instance.
    /// </summary>
    public void WinForms_InitInDomain()
	{ Module1.WinForms_Init() ; }
    
    // Create the DotNetFns struct of callable functions
    public ToTelsalinDelegates()
    	{ Init() ; }
    /// <summary>
    /// Stores ptrs after Init, so GetThunks returns ptrs.
    /// </summary>
    public ToTelsalinDelegates(long ptrs)
    	{ Init() ; thunks = ptrs;}
    /// <summary>
    /// Init must run before SetThunks because Init zeroes thunks and nulls _sdyalog.
    /// </summary>
    unsafe public ToTelsalinDelegates(sTelsalinInterfaces *sdyalog)
	    { Init() ; SetThunks(sdyalog);  }
    
    #region Callbacks 
    ///////////////////////////////////////////////////////////////////////////

    unsafe public int CallBaseConstructor(sTelsalinInterfaces *sdyalog,  void *handle, void *type, Pocket **args)
    { return Module1._CallBaseConstructor(sdyalog, handle, type, args); }
    
    /// <summary>
    /// The interface pointer is accepted for signature uniformity but is not passed on.
    /// </summary>
    unsafe public void *GetConstructors(sTelsalinInterfaces *sdyalog, void *type, int *flags)
    { return  Module1._GetConstructors(type, flags); }

    /// <summary>
    /// Forwards with a trailing 0. Several accessors below (CallMethod, Get/SetProperty,
    /// Get/SetField) pass the same extra 0.
    /// </summary>
    unsafe public void *Load(sTelsalinInterfaces *sdyalog, 
			     void *ass, byte * name, void * type , LOCALP *Args)
    { return Module1._Load(sdyalog,ass,name,type,Args,0); }

    /// <summary>
    /// baseref is handed through unchanged alongside the fixed trailing 0.
    /// </summary>
    unsafe public int  CallMethod(sTelsalinInterfaces *sdyalog, void *handle, void * methods, LOCALP *args, int baseref)
    { return Module1._CallMethod(sdyalog, handle, methods, args, baseref,0);}
	
    /// <summary>
    /// Forwards the handle, the method handle and the argument block to Module1._GetProperty with
    /// the trailing 0.
    /// </summary>
    unsafe public int GetProperty(sTelsalinInterfaces *sdyalog, void *handle, void * method , LOCALP *args)
    { return Module1._GetProperty(sdyalog,handle,method,args,0); }

    /// <summary>
    /// indexable goes after the fixed 0, which is the reverse order of this method's own
    /// parameters.
    /// </summary>
    unsafe public int SetProperty(sTelsalinInterfaces *sdyalog, 
				 void *handle, void * method , LOCALP *args, int indexable)
    { return Module1._SetProperty(sdyalog,handle,method,args,0, indexable); }

    /// <summary>
    /// Same forwarding shape as GetProperty, targeting Module1._GetField.
    /// </summary>
    unsafe public int GetField(sTelsalinInterfaces *sdyalog, void *handle, void * method , LOCALP *args)
    { return Module1._GetField(sdyalog,handle,method,args,0); }

    /// <summary>
    /// Same forwarding shape as GetField, targeting Module1._SetField.
    /// </summary>
    unsafe public int SetField(sTelsalinInterfaces *sdyalog, 
			       void *handle, void * method , LOCALP *args)
    { return Module1._SetField(sdyalog,handle,method,args,0); }

    /// <summary>
    /// Both handles are resolved here. The events handle is cast with 'as', so it becomes null when
    /// the saved object is not a Hashtable. When the instance handle does not resolve, the method
    /// returns 0 without calling Module1; otherwise it passes the object's runtime type along with
    /// the object itself.
    /// </summary>
    unsafe public int SetEventHandler(sTelsalinInterfaces *sdyalog, 
				      void *handle, int idx, void * events, int inst, int cls, byte *name, byte *fn)
    {
	object obj =   Module1.GetSavedObject(handle);
	Type t ;
	Hashtable handlers = Module1.GetSavedObject( events ) as Hashtable;
	
	if (null != obj )
	{
	    t = obj.GetType();

	    return Module1._SetEventHandler(sdyalog, t , obj, 
					    idx , handlers, inst, cls, name,fn);
	}
	return  0;
    }

    /// <summary>
    /// GetSavedType receives the resolved object (possibly null) together with the type handle and
    /// decides which Type to use. A null result returns 0 before _IsMember is reached.
    /// </summary>
    unsafe public int IsMember(sTelsalinInterfaces *sdyalog, 
				       void *handle, void *type, byte *name , int *fnsyn , void **list,int flags)
    { 
	Type  t;
	object obj = Module1.GetSavedObject(handle) ;

	t = Module1.GetSavedType(obj,type);

	if ( null == t)
	    return 0;

	return Module1._IsMember(t,obj,name,fnsyn,list,flags);
    }

    /// <summary>
    /// Builds a bit mask for the first public method of the type whose name matches exactly: 1 =
    /// found (function), 2 = it takes any parameters, 4 = its return type is not void. Examples:
    /// int M(string) gives 1|2|4 = 7, void M() gives 1, and no match gives 0. The type handle must
    /// resolve to a Type, otherwise the cast throws.
    /// </summary>
    unsafe public int IsInterfaceMethod(sTelsalinInterfaces *sdyalog, void *type , byte *name)
    {
	 Type ifc;
	 ifc = (Type) Module1.GetSavedObject(type);
	 // The name is read as a null-terminated 8-bit string.
	 string name_s = new string((sbyte*) name); // name is fneedconv

	 MethodInfo m;
	 int ifce,args,done;
	 Type targ;

	 // Array.Find stops at the first match, so among overloads only the first one returned by
	 // GetMethods is examined. Matching is case-sensitive.
	 m = Array.Find(ifc.GetMethods(), x => x.Name == name_s);

	 ifce=0;
	 
	 if ( null != m)
	 {
	     targ= m.ReturnType;
	     // Only the presence of parameters is recorded: one parameter and five parameters both
	     // yield 2.
	     args = (m.GetParameters().Length==0?0:2);
	     ifce = args|1;		// 2 bit is HasTarg; 1 bit is IsFn
	     if ( null != targ && ! TelsalinNet.Utils.IsVoid(targ))
		 done=4;		//4 bit is HasResult
	     else
		 done=0;
	     ifce = ifce | done;
	 }
	 return ifce;
    }

    /// <summary>
    /// Returns 0 when the instance handle does not resolve, even if a type handle is supplied. The
    /// type is looked up only for a live object.
    /// </summary>
    unsafe public int NameIsEvent(sTelsalinInterfaces *sdyalog,
	    				   void *handle, void *type , byte *name)
    {
	 Type  t;
	 object obj = Module1.GetSavedObject(handle) ;
	 if ( null != obj)
	 {
	     t = Module1.GetSavedType(obj,type);

	    
	     return Module1._IsEvent(t,name);
	 }
	 return 0;
    }

    /// <summary>
    /// Bit 1 marks an interface and bit 2 a sealed type, so a sealed class or any struct gives 2
    /// and an ordinary class gives 0. A handle that resolves to null yields 0; a saved object that
    /// is not a Type makes the cast throw.
    /// </summary>
    unsafe public uint GetTypeFlags(sTelsalinInterfaces *sdyalog, void *handle)
    {
	Type t = (Type) Module1.GetSavedObject(handle) ;
	uint flags = 0;
	
	if ( null != t)
	{
	    flags = t.IsInterface ? (uint)1 : 0;
	    if (t.IsSealed)
		flags |= 2 ;
	}

	return flags;
    }

    /// <summary>
    /// The builder obtained from Module1 is registered with SaveObject, and the caller receives a
    /// handle to it rather than the object.
    /// </summary>
    unsafe public void *GetTypeBuilder(sTelsalinInterfaces *sdyalog , void *handle)
    {
	return Module1.SaveObject(Module1._GetTypeBuilder(handle));

    }

    /// <summary>
    /// Unlike most callbacks, this one takes no interface pointer. dispose is passed to
    /// Module1._Destroy as is.
    /// </summary>
    unsafe public int Destroy(void *handle, int dispose)
    { return Module1._Destroy(handle,dispose); }

    /// <summary>
    /// Forwards to Module1._GetDesc without the interface pointer. cp and len are the caller's
    /// output buffer and its length.
    /// </summary>
    unsafe public int GetDesc(sTelsalinInterfaces *sdyalog, void *handle,  void *type , byte *cp,int len, int full)
    { return Module1._GetDesc(handle,type,cp,len, full); }
    
    /// <summary>
    /// handle is an optional out parameter. It is written only when the caller supplied a pointer
    /// and the type was found, and it then receives a fresh saved-object handle. The result is 1 or
    /// 0.
    /// </summary>
    unsafe public int IsType(sTelsalinInterfaces *sdyalog, void *ass , byte *cp ,void **handle)
    { Type found = Module1._IsType(ass,cp);
	if (handle != null && null != found)
	   *handle = (void *) Module1.SaveObject( found ) ;
	return  null != found ? 1 : 0 ;
    }

    /// <summary>
    /// Forwards to Module1.__ToString; the result is delivered through lp.
    /// </summary>
    unsafe public int _ToString(sTelsalinInterfaces *sdyalog, void *handle, void *type, LOCALP *lp)
    { return Module1.__ToString(sdyalog, handle,type,lp); }
    
   
    /// <summary>
    /// error and the three text pointers are forwarded; the interface pointer is dropped.
    /// </summary>
    unsafe public void *CreateTelsalinException
	    (sTelsalinInterfaces * sdyalog, int error, byte * msg, byte * stack, byte * source)
    { return Module1._CreateTelsalinException(error, msg, stack, source ); }
    
    /// <summary>
    /// Forwards only lp to Module1._CreateException.
    /// </summary>
    unsafe public void *CreateException
	    (sTelsalinInterfaces * sdyalog, LOCALP * lp)
    { return Module1._CreateException(lp); }
    
    /// <summary>
    /// Always reports 1 once _BridgeStop returns. An exception from it propagates to the caller.
    /// </summary>
    unsafe public int BridgeStop(sTelsalinInterfaces *sdyalog)
	    {  Module1._BridgeStop() ;return 1; }
    
    /// <summary>
    /// ebuf and elen are passed through so that Module1 can write error text for the caller.
    /// </summary>
    unsafe public int LoadAssembly(sTelsalinInterfaces *sdyalog, byte *file, int read, char * ebuf, ulong elen)
	    {  return  Module1._LoadAssembly(sdyalog,file,read,ebuf,elen); }
    
    /// <summary>
    /// Any exception is swallowed and null is returned. The failed flag limits display to the first
    /// failure: once it is set, later failures return null silently until failed is cleared.
    /// </summary>
    unsafe public void * LoadAssemblies(sTelsalinInterfaces *sdyalog, void * domain, void *ass, byte *names)
    {  void * res = (void *) 0;
       try {
       res = Module1._LoadAssemblies(sdyalog,domain,ass,names);
	   }
	   catch (Exception ex)
	   {
	       // we might have already displayed the message,so if we try 3x in a row without appending to the stack trace, we won't
	       if (failed == 0)  
	       {
		   Module1._DisplayException(sdyalog,ex,0);
		   failed=1;
	       }
	   }
       return res;
    }

    /// <summary>
    /// code, the type handle, the object handle and args all go straight to Module1._Cast.
    /// </summary>
    unsafe public void *Cast(sTelsalinInterfaces *sdyalog, int code, void *type , void * handle , LOCALP *args)
	    {  return Module1._Cast(sdyalog,code,type,handle,args) ; }

    /// <summary>
    /// 'as Exception' yields null when the saved object is not an exception, and that null is
    /// passed on to _DisplayException. Always returns 1.
    /// </summary>
    unsafe public int DisplayException(sTelsalinInterfaces *sdyalog, void * handle, int debug)
    {
	Module1._DisplayException(sdyalog, Module1.GetSavedObject(handle) as Exception, debug);
	return 1;
    }

    

    
    /// <summary>
    /// The bool is marshalled as a single byte instead of the default 4-byte BOOL, so the native
    /// side must read one byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool IsNamespace(sTelsalinInterfaces *sdyalog, void *ass, byte * name)
    {	return Module1._IsNamespace(sdyalog,ass,name) ; }
    
    /// <summary>
    /// Converts the null-terminated list to a managed string before the lookup.
    /// </summary>
    unsafe public int IsTypeOrNamespace(sTelsalinInterfaces *sdyalog, byte *list)
    {	
	string name = new string((sbyte*) list);
	 
	return Module1._IsTypeOrNamespace(name);}

    /// <summary>
    /// Takes no argument besides the interface pointer and returns Module1._Compact's result.
    /// </summary>
    unsafe public int Compact(sTelsalinInterfaces *sdyalog)
    {   return Module1._Compact(); }
 
	
    /// <summary>
    /// Forwards only the interface pointer to Module1._ListAllMetaData.
    /// </summary>
    unsafe public int ListAllMetaData(sTelsalinInterfaces *sdyalog)
    {   return Module1._ListAllMetaData(sdyalog); }

    /// <summary>
    /// The type name arrives as a null-terminated byte string and is converted before forwarding.
    /// </summary>
    unsafe public int InstallMetaDataForType(sTelsalinInterfaces *sdyalog, byte * type)
    {	string tt = new string((sbyte*) type);
	return Module1._InstallMetaDataForType(sdyalog,tt); 
    }

    /// <summary>
    /// Compares two handles through Module1._Equality; the interface pointer is not used.
    /// </summary>
    unsafe public int Equality(sTelsalinInterfaces *sdyalog, void *id1, void *id2)
    {   return Module1._Equality(id1,id2) ; }

    /// <summary>
    /// bytes_to_read is passed on untouched; only the file name is converted to a managed string.
    /// </summary>
    unsafe public Pocket *ReadUnicodeFile(sTelsalinInterfaces *sdyalog, byte *file, int bytes_to_read)
    { 	string name = new string((sbyte*) file);
        return Module1._ReadUnicodeFile(sdyalog, name, bytes_to_read) ; }
	
    /// <summary>
    /// Returns a new handle from Module1.DupSavedObject for the object saved under handle.
    /// </summary>
    unsafe public void *DupHandle(sTelsalinInterfaces *sdyalog, void *handle)
    {   return Module1.DupSavedObject(handle );   }
    

    /// <summary>
    /// code and err are not forwarded. Always returns 1.
    /// </summary>
    unsafe public int InSysError(sTelsalinInterfaces *sdyalog, int code, int err)
	    {
        Module1._InSysError();
        	
	return 1;
    }
     
    /// <summary>
    /// Debugger.Break signals a breakpoint to the debugger. Always returns 1.
    /// </summary>
    unsafe public int Break(sTelsalinInterfaces *sdyalog, byte *str)
    {
	string ss = new string((sbyte*) str);
	Debugger.Break();
	return 1;
    }

    /// <summary>
    /// len counts the handles at the pointer, and up is forwarded unchanged.
    /// </summary>
    unsafe public int SortRefArray(sTelsalinInterfaces *sdyalog, void ** handles, ulong len, int up)
    {	return Module1._SortRefArray(sdyalog,handles,len,up) ; }

    /// <summary>
    /// Maps Module1.IsAllocated to 1 or 0. No interface pointer is taken.
    /// </summary>
    unsafe public int InUse(void *handle) 
    { return Module1.IsAllocated(handle) ? 1 : 0;}

    /* Emitting TypeBuilder Workspaces */

    unsafe public void * NewWorkspace(sTelsalinInterfaces *sdyalog,  byte *name, byte *wsid, byte * file, int flags, long ptrs, int isolation)
    { return Module1._NewWorkspace(sdyalog,name,wsid,file,flags,ptrs,isolation) ; }
    
    /// <summary>
    /// ws and ns are the workspace and namespace handles from NewWorkspace and NewNamespace.
    /// </summary>
    unsafe public int EmitFunction(sTelsalinInterfaces *sdyalog, 
				   void *ws, void * ns, LOCALP *Fn)
	    { return Module1._EmitFunction(ws,ns,Fn) ; }

    /// <summary>
    /// flags is the unsigned 64-bit value received from the caller, passed on without change.
    /// </summary>
    unsafe public int EmitField(sTelsalinInterfaces *sdyalog, 
				void *ws, void * ns, LOCALP *fld, ulong flags)

	    { return Module1._EmitField(ws,ns,fld, flags) ; }

    unsafe public int EmitEvent(sTelsalinInterfaces *sdyalog, 
				   void *ws, void * ns, LOCALP *@event)
      { return Module1._EmitEvent(ws,ns,@event); }

    /// <summary>
    /// The event name stays a raw byte pointer; Module1 receives it unconverted.
    /// </summary>
    unsafe public int RaiseEvent(sTelsalinInterfaces *sdyalog, void *handle, byte * name, LOCALP *args)
      { return Module1._RaiseEvent(sdyalog,handle,name,args); }
    
    /// <summary>
    /// iargs and imethod are out pointers filled in by Module1._GetEventArgs.
    /// </summary>
    unsafe public int GetEventArgs(sTelsalinInterfaces *sdyalog, void *handle, byte * name, LOCALP *args, void **iargs, void **imethod)
      {return Module1._GetEventArgs(sdyalog,handle,name,args,iargs,imethod) ;}
	    
    unsafe public void *NewNamespace(sTelsalinInterfaces *sdyalog, 
     void *hWS,  void *hNS, LOCALP *Class, int id, 
     byte * name, byte *@base, byte *ints , byte * file, void * asms, int dbg)
    {  
       return Module1._NewNamespace(hWS, hNS,Class,id, name,@base, ints, file, asms,dbg);
    }
    
    /// <summary>
    /// Forwards the emit handle and three string pointers to Module1._FinalizeWorkspace.
    /// </summary>
    unsafe public void *FinalizeWorkspace(sTelsalinInterfaces * sdyalog, 
					  void * hEmit, byte *name, byte *resource, byte * wsid)
	    { return Module1._FinalizeWorkspace(hEmit,name,resource,wsid); }
    
    /// <summary>
    /// Returns Module1._FinalizeNamespace's result for the emit handle.
    /// </summary>
    unsafe public int FinalizeNamespace(sTelsalinInterfaces * sdyalog, void *hEmit)
	    { return  Module1._FinalizeNamespace(hEmit); }
    
    /// <summary>
    /// Releases the emit handle through DeleteSavedObject instead of calling an emit routine.
    /// </summary>
    unsafe public void EmitDestroy(sTelsalinInterfaces * sdyalog, void * hEmit)
    {Module1.DeleteSavedObject( hEmit); }

    /* Enumerator, Collection support */

    unsafe public void *EnumeratorCreate(sTelsalinInterfaces *sdyalog, void *handle)
	    { return Module1._EnumeratorCreate(handle); }
    
    /// <summary>
    /// Each call forwards the enumerator handle created by EnumeratorCreate, and the item is
    /// delivered through lp.
    /// </summary>
    unsafe public int EnumeratorGetNext(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *lp)
	    { return Module1._EnumeratorGetNext( sdyalog,handle, lp) ; }
    
    /// <summary>
    /// Same handle as EnumeratorGetNext, but Module1._EnumeratorGetAll fills lp.
    /// </summary>
    unsafe public int EnumeratorGetAll(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *lp)
	    { return Module1._EnumeratorGetAll( sdyalog, handle, lp) ; }
	
    /// <summary>
    /// Returns 0 without reading s.
    /// </summary>
    unsafe public int _Sync(sTelsalinInterfaces *sdyalog, void *s)
      { 
	  return 0; 
      }

/* Create an extra type for the base class for specific instance */
    
    unsafe public void *GetBaseImplementation(sTelsalinInterfaces *sdyalog, void *handle, void *type)
	    { return Module1._GetBaseImplementation(sdyalog,handle,type); }

    /// <summary>
    /// Calls Module1._EmitClearAppDomain and reports 1.
    /// </summary>
    unsafe public int ClearAppDomain(sTelsalinInterfaces *sdyalog)
    {   Module1._EmitClearAppDomain(); return 1; }
    
    /// <summary>
    /// n is passed straight to Module1._GetNthStackSection.
    /// </summary>
    unsafe public Pocket *GetNthStackSection(sTelsalinInterfaces *sdyalog, int n)
    {
	return Module1._GetNthStackSection(sdyalog,n); }

    /// <summary>
    /// Converts first and deletes second: with destroy nonzero the saved entry is removed only
    /// after its object has been read into the pocket, because deleting it first would leave
    /// nothing to convert.
    /// </summary>
    unsafe public Pocket *delObjectToPock(sTelsalinInterfaces *sdyalog, void *handle, int destroy)
    {
	Pocket *obj  = Module1.ObjectToPock( sdyalog, Module1.GetSavedObject( handle ));

	if (destroy != 0 )
	    Module1.DeleteSavedObject(handle);
	
	return obj;
    }

    /// <summary>
    /// Forwards the request structure to Module1._FindMethodMatch.
    /// </summary>
    unsafe public int FindMethodMatch(sTelsalinInterfaces *sdyalog, tagNET_FROM_APL *from_apl)
    { return Module1._FindMethodMatch(sdyalog,from_apl); }

    /// <summary>
    /// Same shape as FindMethodMatch, targeting Module1._FindPropMatch.
    /// </summary>
    unsafe public int FindPropMatch(sTelsalinInterfaces *sdyalog, tagNET_FROM_APL *from_apl)
    { return Module1._FindPropMatch(sdyalog,from_apl); }
    

    /// <summary>
    /// map is passed to Module1._CreateNetThread as is.
    /// </summary>
    unsafe public int CreateNetThread(sTelsalinInterfaces *sdyalog, void *map )
    {return Module1._CreateNetThread(sdyalog,map); }

    /// <summary>
    /// No interface pointer is taken.
    /// </summary>
    unsafe public int AbortNetThread(void *map )
    {return Module1._AbortNetThread(map); }

    /// <summary>
    /// Environment.Exit ends the process with code n, so the 0 below normally never reaches the
    /// caller.
    /// </summary>
    unsafe public int ExitApplication(sTelsalinInterfaces *sdyalog, int n)
      { 
	  Environment.Exit(n);
	  return 0;
      }

    /// <summary>
    /// The events table becomes null when its saved object is not a Hashtable. Both values are
    /// passed on even when null. Always returns 1.
    /// </summary>
    unsafe public int RemoveAllEvents(sTelsalinInterfaces *sdyalog, void *handle, void *events)
    {
    	object obj =   Module1.GetSavedObject(handle);
    	Hashtable ev =   Module1.GetSavedObject(events) as Hashtable;
    	
    	Module1._RemoveAllEvents(obj, ev);
    	return 1;
    }
    
    /// <summary>
    /// The control handle returned by Module1.WinFormsGetControlHandle is cast to void* for the
    /// caller.
    /// </summary>
    unsafe public void *GetControlHandle(sTelsalinInterfaces *sdyalog, void *handle)
    {
	object obj =   Module1.GetSavedObject(handle);
    	
    	return (void *) Module1.WinFormsGetControlHandle(obj);

    }

    /// <summary>
    /// The binding flags are built up step by step. They start as Public|FlattenHierarchy|Static,
    /// NonPublic != 0 adds NonPublic, and Instance is added when an object resolved or the top bit
    /// of classes (int.MinValue, 0x80000000) is set. Example: no object, classes = 5 and NonPublic
    /// = 0 ask for public static members only. An unresolved type returns null.
    /// </summary>
    unsafe public Pocket *GetMembers(sTelsalinInterfaces *sdyalog, void *handle, void *type, int classes, int NonPublic)
    {
	BindingFlags flags = BindingFlags.Public|BindingFlags.FlattenHierarchy|BindingFlags.Static;
	Type t;
	object obj = Module1.GetSavedObject(handle);
	t = Module1.GetSavedType(obj,type);
	

	if ( null == t)
	   return null;

	
	if (NonPublic != 0)
	 flags |= BindingFlags.NonPublic ;

	if ( null != obj || (classes & int.MinValue) != 0) 
	     flags |= BindingFlags.Instance;
	
	return  Module1._GetMembers(sdyalog , t,  classes, flags)  ;
    }


    /// <summary>
    /// Whatever Module1._GetDefaultProperty produces goes into lp, and this method always returns
    /// 0.
    /// </summary>
    unsafe public int GetDefaultProperty(sTelsalinInterfaces *sdyalog,void *handle, void *type, LOCALP *lp)
    {
	object obj = Module1.GetSavedObject(handle);
	Type t = Module1.GetSavedType(obj,type);
	Module1._GetDefaultProperty(sdyalog , obj, t ,lp ) ;
	return 0;
    }
    /// <summary>
    /// Always returns 0, whatever Module1._SetDefaultProperty does.
    /// </summary>
    unsafe public int SetDefaultProperty(sTelsalinInterfaces *sdyalog,void *handle, void *type , LOCALP *lp)
    {  

	object obj = Module1.GetSavedObject(handle);
	Type t = Module1.GetSavedType(obj,type);

	Module1._SetDefaultProperty(sdyalog, obj, t , lp);
	return 0;

    }
    /// <summary>
    /// Resolves the type from the instance and type handles, then lets Module1 search it. fnsyn is
    /// an out pointer.
    /// </summary>
    unsafe public void *FindNetDefaultProp(sTelsalinInterfaces *sdyalog, void *handle, void *type , uint * fnsyn)
    { 
	Type t = Module1.GetSavedType(Module1.GetSavedObject(handle),type);
	return Module1._FindNetDefaultProp(sdyalog, t , fnsyn);
    }

    /// <summary>
    /// Forwards the type pointer, the assembly handle and the name to Module1._GetMyType.
    /// </summary>
    unsafe public void *GetMyType(sTelsalinInterfaces *sdyalog, void *ptype, void *ass , byte *name)
    {	return Module1._GetMyType(sdyalog,ptype,ass,name); }	

    /// <summary>
    /// Forwards to Module1._GetClassTree; the result is delivered through rslt.
    /// </summary>
    unsafe public int GetClassTree(sTelsalinInterfaces *sdyalog, void *handle,  void *type, LOCALP *rslt)
    {	return Module1._GetClassTree(sdyalog,handle,type,rslt); }

    
    /// <summary>
    /// len gives the name's byte length, so the name is not converted here.
    /// </summary>
    unsafe public uint GetMemberFlags(sTelsalinInterfaces *sdyalog, void *handle, byte *name, ulong len)
    { return Module1._GetMemberFlags(handle,name,len);}

    /// <summary>
    /// Forwards to Module1._FindOverrideTargets and returns its unsigned result.
    /// </summary>
    unsafe public uint  FindOverrideTargets(sTelsalinInterfaces *sdyalog, void *type, void *asms , LOCALP *Fn)
    { return Module1._FindOverrideTargets(sdyalog,type,asms,Fn);}
    /// <summary>
    /// Takes no arguments and always returns 0.
    /// </summary>
    public int CheckThreadAbort() { return 0; }
	

    /// <summary>
    /// Any nonzero count from Module1 becomes true, returned as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool ClassImplementsMember(sTelsalinInterfaces *sdyalog, void *cType, void *iType, byte *name, ulong n_len)
    { uint did =  Module1._ClassImplementsMember(cType,iType,name,n_len); 
      return 0 != did;
    }

    /// <summary>
    /// Inner is an out pointer passed to Module1._NetControlLoad.
    /// </summary>
    unsafe public void * NetControlLoad(sTelsalinInterfaces *sdyalog, void *ass, byte * name, LOCALP *args, void **Inner) 
    { return Module1._NetControlLoad(sdyalog,ass,name,args,Inner);}
    
    /// <summary>
    /// ptr receives the IUnknown pointer from Module1.
    /// </summary>
    unsafe public int NetControlGetIUnknown(sTelsalinInterfaces *sdyalog, void *handle, IUnknown **ptr)
    { return Module1._NetControlGetIUnknown(sdyalog,handle,ptr); }

    /// <summary>
    /// data and flags are both passed to Module1._GetDataTableContents.
    /// </summary>
    unsafe public int GetDataTableContents(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *data, LOCALP * flags)
    { return Module1._GetDataTableContents( sdyalog,handle, data, flags); }
    
    /// <summary>
    /// Mirrors GetDataTableContents and passes the same argument set.
    /// </summary>
    unsafe public int SetDataTableContents(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *data , LOCALP *flags)
    { return Module1._SetDataTableContents(sdyalog,handle,data,flags) ; }
    
    #endregion
}
