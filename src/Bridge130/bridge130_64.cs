/*
 * Declares fixed-size value types that mirror native structures byte for byte, plus the delegate
 * signatures and the pointer-holding types that pass them across the managed and native boundary.
 * Most structs are opaque: managed code never reads their contents, but their declared sizes must
 * match native memory so that pointers, copies and array strides stay correct. sTelsalinInterfaces
 * gathers pointers to several of these opaque types and is shared through ThreadSync together with
 * a ThreadMap pointer and a managed thread. The delegates fix the call shapes, and most of them
 * take that interface block as their first argument. Warning CS1591, which reports public members
 * with no XML documentation comment, is turned off for the rest of the file.
 */
#pragma warning disable 1591

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

/// <summary>
/// Every struct declared in this pattern takes its byte count from StructLayout's Size and not from
/// its fields. With sequential layout, a Size larger than the fields pads the struct out to that
/// size, so HINSTANCE__ is 4 bytes. Removing Size would shrink a struct such as LOCALP from 32
/// bytes to 8 and shift every pointer stride over it. The Microsoft.VisualC attributes are metadata
/// markers only and add no fields.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct HINSTANCE__
{
    /// <summary>
    /// The private field is never read. Its type sets the struct's alignment: int gives 4-byte
    /// alignment and long gives 8, so changing the field type moves where the struct can sit inside
    /// another one.
    /// </summary>
    private int value;
}

/// <summary>
/// Four bytes with 4-byte alignment, the same shape as HINSTANCE__.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct HKEY__
{
    private int value;
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct HWND__
{
    private int value;
}

/// <summary>
/// Eight bytes, so a single long both fills it and gives it 8-byte alignment; the interface-named
/// structs that follow use the same shape.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct IDispatch
{
    private long value;
}

/// <summary>
/// ITelsalin and the other ITelsalin* structs are reached only through the pointer fields of
/// sTelsalinInterfaces in this file. That is why they must stay public: a public field of a pointer
/// type cannot point at a less accessible type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ITelsalin
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ITelsalinMemoryManager
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ITelsalinMetaData
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ITelsalinObjects
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ITelsalinSync
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ITelsalinTranslate
{
    private long value;
}

/// <summary>
/// del_NetControlGetIUnknown takes an IUnknown**, a pointer to a pointer slot, so the callee can
/// store an IUnknown pointer into memory the caller owns.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct IUnknown
{
    private long value;
}

/// <summary>
/// 32 bytes: the long field gives 8-byte alignment, and Size pads the remaining 24 bytes. Many
/// delegates take LOCALP* for arguments and results, so this size sets the stride when such a
/// pointer indexes several entries.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct LOCALP
{
    private long value;
}

/// <summary>
/// 88 bytes in all, 8-byte aligned by its long field. The nested DataUnion is 64 bytes, which
/// leaves 24 bytes of the outer size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 88)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct OLENET_STR
{
    private long value;

    /// <summary>
    /// Explicit layout lets members share offsets. The 64-byte Size equals the largest nested
    /// variant, Variant7.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 64)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(66)]
    internal struct DataUnion
    {
        /// <summary>
        /// The nested variants are 24, 8, 8, 16, 24, 40, 64 and 8 bytes, so each fits within the 64
        /// bytes of DataUnion.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant1
        {
            private long value;
        }

        [StructLayout(LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant2
        {
            private long value;
        }

        [StructLayout(LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant3
        {
            private long value;
        }

        [StructLayout(LayoutKind.Sequential, Size = 16)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant4
        {
            private long value;
        }

        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant5
        {
            private long value;
        }

        [StructLayout(LayoutKind.Sequential, Size = 40)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant6
        {
            private long value;
        }

        /// <summary>
        /// At exactly 64 bytes this is the variant that fills DataUnion completely; growing it past
        /// 64 would no longer fit the declared union size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 64)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant7
        {
            private long value;
        }

        [StructLayout(LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        [DebugInfoInPDB]
        [MiscellaneousBits(65)]
        internal struct Variant8
        {
            private long value;
        }
    }
}

/// <summary>
/// 896 bytes, 8-byte aligned. UnsafeValueType marks the struct as holding an unmanaged buffer that
/// could overrun, which the runtime may guard. Several delegates return Pocket*, and
/// del_CallBaseConstructor takes a Pocket** argument list.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 896)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
public struct Pocket
{
    private long value;
}

/// <summary>
/// 280 bytes. The eight nested 16-byte entry types add up to 128 bytes; together they do not
/// account for the full size. It is public because ThreadSync exposes a public ThreadMap* field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 280)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ThreadMap
{
    private long value;

    /// <summary>
    /// Entry1 through Entry8 share one shape: 16 bytes, 8-byte aligned by the long field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry1
    {
        private long value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry2
    {
        private long value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry3
    {
        private long value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry4
    {
        private long value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry5
    {
        private long value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry6
    {
        private long value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry7
    {
        private long value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Entry8
    {
        private long value;
    }
}

/// <summary>
/// Groups the native interface block pointer, the ThreadMap pointer, a managed Thread and the
/// delegate set for one thread. Nothing in this class allocates, frees or synchronizes any of
/// these.
/// </summary>
public class ThreadSync
{
    /// <summary>
    /// A raw pointer that the garbage collector does not track, so the memory it points to must
    /// outlive every use through this field.
    /// </summary>
    public unsafe sTelsalinInterfaces* _sdyalog;
    public unsafe ThreadMap* _map;
    /// <summary>
    /// The only garbage-collected reference besides _delegates; the two pointer fields above do not
    /// keep their targets alive.
    /// </summary>
    public System.Threading.Thread _thread;
    public ToTelsalinDelegates _delegates;
}

/// <summary>
/// 16 bytes, room for two 8-byte pointers on a 64-bit target.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct _EXCEPTION_POINTERS
{
    private long value;
}

/// <summary>
/// 16 bytes, but the int field holds alignment at 4 rather than 8, so it can sit at any 4-byte
/// offset inside an enclosing native struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct _GUID
{
    private int value;
}

/// <summary>
/// A short field gives 2-byte alignment; Size alone supplies the 136 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct _OFSTRUCT
{
    private short value;
}

/// <summary>
/// 40 bytes. It must be public because sTelsalinInterfaces.semap is a public field that points to
/// it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct _RTL_CRITICAL_SECTION
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct _SECURITY_ATTRIBUTES
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct _iobuf
{
    private long value;
}

/// <summary>
/// Eight bytes with 4-byte alignment, room for two 32-bit integers.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct _ldiv_t
{
    private int value;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct _stat64i32
{
    private long value;
}

/// <summary>
/// An explicit 8-byte layout whose two nested parts are each 8 bytes, so either part exactly fills
/// it.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(66)]
internal struct all64_t
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Part1
    {
        private int value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(65)]
    internal struct Part2
    {
        private int value;
    }
}

/// <summary>
/// 16 bytes, or 128 bits, with 8-byte alignment from its long field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct apldecf128
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct decContext
{
    private int value;
}

/// <summary>
/// 100 bytes with only 4-byte alignment, since its one field is an int. It carries UnsafeValueType
/// like Pocket.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct decf_thread_context
{
    private int value;
}

/// <summary>
/// The delegate types below fix the exact parameter and return shapes of calls across the boundary.
/// Pointer parameters pass addresses unchanged, so every pointed-to struct must keep the sizes
/// declared above.
/// </summary>
internal unsafe delegate int del_AbortNetThread(void* map);
internal unsafe delegate int del_Break(sTelsalinInterfaces* sdyalog, byte* str);
internal unsafe delegate int del_BridgeStop(sTelsalinInterfaces* sdyalog);
internal unsafe delegate int del_CallBaseConstructor(sTelsalinInterfaces* sdyalog, void* handle, void* type, Pocket** args);
internal unsafe delegate int del_CallMethod(sTelsalinInterfaces* sdyalog, void* handle, void* methods, LOCALP* args, int baseref);
internal unsafe delegate void* del_Cast(sTelsalinInterfaces* sdyalog, int code, void* type, void* handle, LOCALP* args);
/// <summary>
/// Takes no arguments, unlike most of these delegates, which need the sTelsalinInterfaces pointer
/// first.
/// </summary>
internal delegate int del_CheckThreadAbort();
/// <summary>
/// MarshalAs U1 makes the bool cross as a single byte, 0 or 1, instead of the default four-byte
/// Win32 BOOL; dropping it would make the two sides read a different width.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe delegate bool del_ClassImplementsMember(sTelsalinInterfaces* sdyalog, void* cType, void* iType, byte* name, ulong n_len);
internal unsafe delegate int del_ClearAppDomain(sTelsalinInterfaces* sdyalog);
internal unsafe delegate int del_Compact(sTelsalinInterfaces* sdyalog);
internal unsafe delegate void* del_CreateTelsalinException(sTelsalinInterfaces* sdyalog, int error, byte* msg, byte* stack, byte* source);
internal unsafe delegate void* del_CreateException(sTelsalinInterfaces* sdyalog, LOCALP* lp);
internal unsafe delegate int del_CreateNetThread(sTelsalinInterfaces* sdyalog, void* map);
/// <summary>
/// Like del_InUse and del_AbortNetThread, this signature takes no interface block, only the object
/// pointer and an int.
/// </summary>
internal unsafe delegate int del_Destroy(void* handle, int dispose);
internal unsafe delegate int del_DisplayException(sTelsalinInterfaces* sdyalog, void* handle, int debug);
internal unsafe delegate void* del_DupHandle(sTelsalinInterfaces* sdyalog, void* handle);
internal unsafe delegate void del_EmitDestroy(sTelsalinInterfaces* sdyalog, void* hEmit);
internal unsafe delegate int del_EmitEvent(sTelsalinInterfaces* sdyalog, void* ws, void* ns, LOCALP* @event);
internal unsafe delegate int del_EmitField(sTelsalinInterfaces* sdyalog, void* ws, void* ns, LOCALP* fld, ulong flags);
internal unsafe delegate int del_EmitFunction(sTelsalinInterfaces* sdyalog, void* ws, void* ns, LOCALP* Fn);
internal unsafe delegate void* del_EnumeratorCreate(sTelsalinInterfaces* sdyalog, void* handle);
internal unsafe delegate int del_EnumeratorGetAll(sTelsalinInterfaces* sdyalog, void* handle, LOCALP* lp);
internal unsafe delegate int del_EnumeratorGetNext(sTelsalinInterfaces* sdyalog, void* handle, LOCALP* lp);
internal unsafe delegate int del_Equality(sTelsalinInterfaces* sdyalog, void* id1, void* id2);
internal unsafe delegate int del_ExitApplication(sTelsalinInterfaces* sdyalog, int n);
internal unsafe delegate int del_FinalizeNamespace(sTelsalinInterfaces* sdyalog, void* hEmit);
internal unsafe delegate void* del_FinalizeWorkspace(sTelsalinInterfaces* sdyalog, void* hEmit, byte* name, byte* resource, byte* wsid);
internal unsafe delegate int del_FindMethodMatch(sTelsalinInterfaces* sdyalog, tagNET_FROM_APL* from_apl);
internal unsafe delegate void* del_FindNetDefaultProp(sTelsalinInterfaces* sdyalog, void* handle, void* type, uint* fnsyn);
internal unsafe delegate uint del_FindOverrideTargets(sTelsalinInterfaces* sdyalog, void* type, void* asms, LOCALP* Fn);
internal unsafe delegate int del_FindPropMatch(sTelsalinInterfaces* sdyalog, tagNET_FROM_APL* from_apl);
internal unsafe delegate void* del_GetBaseImplementation(sTelsalinInterfaces* sdyalog, void* handle, void* type);
internal unsafe delegate int del_GetClassTree(sTelsalinInterfaces* sdyalog, void* handle, void* type, LOCALP* rslt);
internal unsafe delegate void* del_GetConstructors(sTelsalinInterfaces* sdyalog, void* type, int* flags);
internal unsafe delegate void* del_GetControlHandle(sTelsalinInterfaces* sdyalog, void* handle);
internal unsafe delegate int del_GetDataTableContents(sTelsalinInterfaces* sdyalog, void* handle, LOCALP* data, LOCALP* flags);
internal unsafe delegate int del_GetDefaultProperty(sTelsalinInterfaces* sdyalog, void* handle, void* type, LOCALP* lp);
internal unsafe delegate int del_GetDesc(sTelsalinInterfaces* sdyalog, void* handle, void* type, byte* cp, int len, int full);
internal unsafe delegate int del_GetEventArgs(sTelsalinInterfaces* sdyalog, void* handle, byte* name, LOCALP* args, void** iargs, void** imethod);
internal unsafe delegate int del_GetField(sTelsalinInterfaces* sdyalog, void* handle, void* method, LOCALP* args);
internal unsafe delegate uint del_GetMemberFlags(sTelsalinInterfaces* sdyalog, void* handle, byte* name, ulong len);
internal unsafe delegate Pocket* del_GetMembers(sTelsalinInterfaces* sdyalog, void* handle, void* type, int classes, int NonPublic);
internal unsafe delegate void* del_GetMyType(sTelsalinInterfaces* sdyalog, void* ptype, void* ass, byte* name);
internal unsafe delegate Pocket* del_GetNthStackSection(sTelsalinInterfaces* sdyalog, int n);
internal unsafe delegate int del_GetProperty(sTelsalinInterfaces* sdyalog, void* handle, void* method, LOCALP* args);
internal unsafe delegate void* del_GetTypeBuilder(sTelsalinInterfaces* sdyalog, void* handle);
internal unsafe delegate uint del_GetTypeFlags(sTelsalinInterfaces* sdyalog, void* handle);
internal unsafe delegate void* del_GetTypeOf(sTelsalinInterfaces* sdyalog, void* handle, byte* name);
internal unsafe delegate int del_InSysError(sTelsalinInterfaces* sdyalog, int code, int err);
internal unsafe delegate int del_InUse(void* handle);
internal unsafe delegate int del_InstallMetaDataForType(sTelsalinInterfaces* sdyalog, byte* type);
internal unsafe delegate int del_IsInterfaceMethod(sTelsalinInterfaces* sdyalog, void* type, byte* name);
internal unsafe delegate int del_IsMember(sTelsalinInterfaces* sdyalog, void* handle, void* type, byte* name, int* fnsyn, void** list, int flags);
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe delegate bool del_IsNamespace(sTelsalinInterfaces* sdyalog, void* ass, byte* name);
internal unsafe delegate int del_IsType(sTelsalinInterfaces* sdyalog, void* ass, byte* cp, void** handle);
internal unsafe delegate int del_IsTypeOrNamespace(sTelsalinInterfaces* sdyalog, byte* list);
internal unsafe delegate int del_ListAllMetaData(sTelsalinInterfaces* sdyalog);
internal unsafe delegate void* del_Load(sTelsalinInterfaces* sdyalog, void* ass, byte* name, void* type, LOCALP* Args);
internal unsafe delegate void* del_LoadAssemblies(sTelsalinInterfaces* sdyalog, void* domain, void* ass, byte* names);
/// <summary>
/// ebuf is a char pointer, so each element is a 2-byte UTF-16 unit; the caller supplies elen
/// alongside it.
/// </summary>
internal unsafe delegate int del_LoadAssembly(sTelsalinInterfaces* sdyalog, byte* file, int read, char* ebuf, ulong elen);
internal unsafe delegate int del_NameIsEvent(sTelsalinInterfaces* sdyalog, void* handle, void* type, byte* name);
internal unsafe delegate int del_NetControlGetIUnknown(sTelsalinInterfaces* sdyalog, void* handle, IUnknown** ptr);
internal unsafe delegate void* del_NetControlLoad(sTelsalinInterfaces* sdyalog, void* ass, byte* name, LOCALP* args, void** Inner);
internal unsafe delegate void* del_NewNamespace(sTelsalinInterfaces* sdyalog, void* hWS, void* hNS, LOCALP* Class, int id, byte* name, byte* @base, byte* ints, byte* file, void* asms, int dbg);
internal unsafe delegate void* del_NewWorkspace(sTelsalinInterfaces* sdyalog, byte* name, byte* wsid, byte* file, int flags, long ptrs, int isolation);
internal unsafe delegate int del_RaiseEvent(sTelsalinInterfaces* sdyalog, void* handle, byte* name, LOCALP* args);
internal unsafe delegate Pocket* del_ReadUnicodeFile(sTelsalinInterfaces* sdyalog, byte* file, int bytes_to_read);
internal unsafe delegate int del_RemoveAllEvents(sTelsalinInterfaces* sdyalog, void* handle, void* events);
internal unsafe delegate int del_RunOperator(sTelsalinInterfaces* sdyalog, LOCALP* args, void* hl, void* hr, LOCALP* res, int fn);
internal unsafe delegate int del_RunmOperator(sTelsalinInterfaces* sdyalog, LOCALP* args, void* hr, int fn);
internal unsafe delegate int del_SetDataTableContents(sTelsalinInterfaces* sdyalog, void* handle, LOCALP* data, LOCALP* flags);
internal unsafe delegate int del_SetDefaultProperty(sTelsalinInterfaces* sdyalog, void* handle, void* type, LOCALP* lp);
internal unsafe delegate int del_SetEventHandler(sTelsalinInterfaces* sdyalog, void* handle, int idx, void* events, int inst, int cls, byte* name, byte* fn);
internal unsafe delegate int del_SetField(sTelsalinInterfaces* sdyalog, void* handle, void* method, LOCALP* args);
internal unsafe delegate int del_SetProperty(sTelsalinInterfaces* sdyalog, void* handle, void* method, LOCALP* args, int indexable);
/// <summary>
/// The argument is a plain 64-bit integer rather than a pointer type, so it crosses as a number.
/// </summary>
internal delegate void del_SetThunks(long idyalog);
internal unsafe delegate int del_SetUnicodeTable(char* table);
/// <summary>
/// Passes an array of object pointers as void** with a 64-bit element count.
/// </summary>
internal unsafe delegate int del_SortRefArray(sTelsalinInterfaces* sdyalog, void** handle, ulong count, int mode);
/// <summary>
/// The names del__Sync and del__ToString carry a double underscore, so they stay distinct from the
/// framework's ToString.
/// </summary>
internal unsafe delegate int del__Sync(sTelsalinInterfaces* sdyalog, void* s);
internal unsafe delegate int del__ToString(sTelsalinInterfaces* sdyalog, void* handle, void* type, LOCALP* lp);
internal unsafe delegate Pocket* del_delObjectToPock(sTelsalinInterfaces* sdyalog, void* handle, int destroy);
internal unsafe delegate void* del_delPockToType(sTelsalinInterfaces* sdyalog, Pocket* p, void* type);

/// <summary>
/// Eight bytes, 8-byte aligned; opaque to managed code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct InternalHandle
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct localeinfo_struct
{
    private long value;
}

/// <summary>
/// Has no StructLayout attribute, but C# structs default to sequential layout, so the seven
/// pointers sit in declaration order. On a 64-bit target that is 7 × 8 = 56 bytes. Reordering the
/// fields changes every offset the other side reads.
/// </summary>
public struct sTelsalinInterfaces
{
    public unsafe ITelsalin* telsalin;
    public unsafe ITelsalinObjects* objects;
    public unsafe ITelsalinMemoryManager* memory;
    public unsafe ITelsalinTranslate* trans;
    public unsafe ITelsalinSync* sync;
    public unsafe ITelsalinMetaData* meta;
    /// <summary>
    /// Points at the 40-byte critical-section struct declared above. Nothing here initializes or
    /// enters it.
    /// </summary>
    public unsafe _RTL_CRITICAL_SECTION* semap;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct stat
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct tagACTCTXW
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct tagDISPPARAMS
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct tagEXCEPINFO
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct tagMSG
{
    private long value;
}

/// <summary>
/// 200 bytes, 8-byte aligned. del_FindMethodMatch and del_FindPropMatch each receive a pointer to
/// one.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 200)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct tagNET_FROM_APL
{
    private long value;
}
