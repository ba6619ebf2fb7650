#pragma warning disable 1591

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct HINSTANCE__
{
    private int value;
}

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

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct IDispatch
{
    private long value;
}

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

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct IUnknown
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct LOCALP
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 88)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct OLENET_STR
{
    private long value;

    [StructLayout(LayoutKind.Explicit, Size = 64)]
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(66)]
    internal struct DataUnion
    {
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

[StructLayout(LayoutKind.Sequential, Size = 896)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
public struct Pocket
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 280)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct ThreadMap
{
    private long value;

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

public class ThreadSync
{
    public unsafe sTelsalinInterfaces* _sdyalog;
    public unsafe ThreadMap* _map;
    public System.Threading.Thread _thread;
    public ToTelsalinDelegates _delegates;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
internal struct _EXCEPTION_POINTERS
{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct _GUID
{
    private int value;
}

[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct _OFSTRUCT
{
    private short value;
}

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

[StructLayout(LayoutKind.Sequential, Size = 100)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct decf_thread_context
{
    private int value;
}

internal unsafe delegate int del_AbortNetThread(void* p0);
internal unsafe delegate int del_Break(sTelsalinInterfaces* p0, byte* p1);
internal unsafe delegate int del_BridgeStop(sTelsalinInterfaces* p0);
internal unsafe delegate int del_CallBaseConstructor(sTelsalinInterfaces* sdyalog, void* handle, void* type, Pocket** args);
internal unsafe delegate int del_CallMethod(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3, int p4);
internal unsafe delegate void* del_Cast(sTelsalinInterfaces* p0, int p1, void* p2, void* p3, LOCALP* p4);
internal delegate int del_CheckThreadAbort();
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe delegate bool del_ClassImplementsMember(sTelsalinInterfaces* p0, void* p1, void* p2, byte* p3, ulong p4);
internal unsafe delegate int del_ClearAppDomain(sTelsalinInterfaces* p0);
internal unsafe delegate int del_Compact(sTelsalinInterfaces* p0);
internal unsafe delegate void* del_CreateTelsalinException(sTelsalinInterfaces* p0, int p1, byte* p2, byte* p3, byte* p4);
internal unsafe delegate void* del_CreateException(sTelsalinInterfaces* p0, LOCALP* p1);
internal unsafe delegate int del_CreateNetThread(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate int del_Destroy(void* p0, int p1);
internal unsafe delegate int del_DisplayException(sTelsalinInterfaces* p0, void* p1, int p2);
internal unsafe delegate void* del_DupHandle(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate void del_EmitDestroy(sTelsalinInterfaces* sdyalog, void* hEmit);
internal unsafe delegate int del_EmitEvent(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate int del_EmitField(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3, ulong p4);
internal unsafe delegate int del_EmitFunction(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate void* del_EnumeratorCreate(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate int del_EnumeratorGetAll(sTelsalinInterfaces* p0, void* p1, LOCALP* p2);
internal unsafe delegate int del_EnumeratorGetNext(sTelsalinInterfaces* p0, void* p1, LOCALP* p2);
internal unsafe delegate int del_Equality(sTelsalinInterfaces* p0, void* p1, void* p2);
internal unsafe delegate int del_ExitApplication(sTelsalinInterfaces* p0, int p1);
internal unsafe delegate int del_FinalizeNamespace(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate void* del_FinalizeWorkspace(sTelsalinInterfaces* p0, void* p1, byte* p2, byte* p3, byte* p4);
internal unsafe delegate int del_FindMethodMatch(sTelsalinInterfaces* p0, tagNET_FROM_APL* p1);
internal unsafe delegate void* del_FindNetDefaultProp(sTelsalinInterfaces* p0, void* p1, void* p2, uint* p3);
internal unsafe delegate uint del_FindOverrideTargets(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate int del_FindPropMatch(sTelsalinInterfaces* p0, tagNET_FROM_APL* p1);
internal unsafe delegate void* del_GetBaseImplementation(sTelsalinInterfaces* p0, void* p1, void* p2);
internal unsafe delegate int del_GetClassTree(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate void* del_GetConstructors(sTelsalinInterfaces* p0, void* p1, int* p2);
internal unsafe delegate void* del_GetControlHandle(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate int del_GetDataTableContents(sTelsalinInterfaces* p0, void* p1, LOCALP* p2, LOCALP* p3);
internal unsafe delegate int del_GetDefaultProperty(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate int del_GetDesc(sTelsalinInterfaces* p0, void* p1, void* p2, byte* p3, int p4, int p5);
internal unsafe delegate int del_GetEventArgs(sTelsalinInterfaces* p0, void* p1, byte* p2, LOCALP* p3, void** p4, void** p5);
internal unsafe delegate int del_GetField(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate uint del_GetMemberFlags(sTelsalinInterfaces* p0, void* p1, byte* p2, ulong p3);
internal unsafe delegate Pocket* del_GetMembers(sTelsalinInterfaces* sdyalog, void* handle, void* type, int classes, int NonPublic);
internal unsafe delegate void* del_GetMyType(sTelsalinInterfaces* p0, void* p1, void* p2, byte* p3);
internal unsafe delegate Pocket* del_GetNthStackSection(sTelsalinInterfaces* p0, int p1);
internal unsafe delegate int del_GetProperty(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate void* del_GetTypeBuilder(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate uint del_GetTypeFlags(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate void* del_GetTypeOf(sTelsalinInterfaces* p0, void* p1, byte* p2);
internal unsafe delegate int del_InSysError(sTelsalinInterfaces* p0, int p1, int p2);
internal unsafe delegate int del_InUse(void* p0);
internal unsafe delegate int del_InstallMetaDataForType(sTelsalinInterfaces* p0, byte* p1);
internal unsafe delegate int del_IsInterfaceMethod(sTelsalinInterfaces* p0, void* p1, byte* p2);
internal unsafe delegate int del_IsMember(sTelsalinInterfaces* p0, void* p1, void* p2, byte* p3, int* p4, void** p5, int p6);
[return: MarshalAs(UnmanagedType.U1)]
internal unsafe delegate bool del_IsNamespace(sTelsalinInterfaces* p0, void* p1, byte* p2);
internal unsafe delegate int del_IsType(sTelsalinInterfaces* p0, void* p1, byte* p2, void** p3);
internal unsafe delegate int del_IsTypeOrNamespace(sTelsalinInterfaces* p0, byte* p1);
internal unsafe delegate int del_ListAllMetaData(sTelsalinInterfaces* p0);
internal unsafe delegate void* del_Load(sTelsalinInterfaces* p0, void* p1, byte* p2, void* p3, LOCALP* p4);
internal unsafe delegate void* del_LoadAssemblies(sTelsalinInterfaces* p0, void* p1, void* p2, byte* p3);
internal unsafe delegate int del_LoadAssembly(sTelsalinInterfaces* p0, byte* p1, int p2, char* p3, ulong p4);
internal unsafe delegate int del_NameIsEvent(sTelsalinInterfaces* p0, void* p1, void* p2, byte* p3);
internal unsafe delegate int del_NetControlGetIUnknown(sTelsalinInterfaces* p0, void* p1, IUnknown** p2);
internal unsafe delegate void* del_NetControlLoad(sTelsalinInterfaces* p0, void* p1, byte* p2, LOCALP* p3, void** p4);
internal unsafe delegate void* del_NewNamespace(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3, int p4, byte* p5, byte* p6, byte* p7, byte* p8, void* p9, int p10);
internal unsafe delegate void* del_NewWorkspace(sTelsalinInterfaces* p0, byte* p1, byte* p2, byte* p3, int p4, long p5, int p6);
internal unsafe delegate int del_RaiseEvent(sTelsalinInterfaces* p0, void* p1, byte* p2, LOCALP* p3);
internal unsafe delegate Pocket* del_ReadUnicodeFile(sTelsalinInterfaces* p0, byte* p1, int p2);
internal unsafe delegate int del_RemoveAllEvents(sTelsalinInterfaces* p0, void* p1, void* p2);
internal unsafe delegate int del_RunOperator(sTelsalinInterfaces* sdyalog, LOCALP* args, void* hl, void* hr, LOCALP* res, int fn);
internal unsafe delegate int del_RunmOperator(sTelsalinInterfaces* sdyalog, LOCALP* args, void* hr, int fn);
internal unsafe delegate int del_SetDataTableContents(sTelsalinInterfaces* p0, void* p1, LOCALP* p2, LOCALP* p3);
internal unsafe delegate int del_SetDefaultProperty(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate int del_SetEventHandler(sTelsalinInterfaces* p0, void* p1, int p2, void* p3, int p4, int p5, byte* p6, byte* p7);
internal unsafe delegate int del_SetField(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate int del_SetProperty(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3, int p4);
internal delegate void del_SetThunks(long idyalog);
internal unsafe delegate int del_SetUnicodeTable(char* p0);
internal unsafe delegate int del_SortRefArray(sTelsalinInterfaces* sdyalog, void** handle, ulong count, int mode);
internal unsafe delegate int del__Sync(sTelsalinInterfaces* p0, void* p1);
internal unsafe delegate int del__ToString(sTelsalinInterfaces* p0, void* p1, void* p2, LOCALP* p3);
internal unsafe delegate Pocket* del_delObjectToPock(sTelsalinInterfaces* p0, void* p1, int p2);
internal unsafe delegate void* del_delPockToType(sTelsalinInterfaces* p0, Pocket* p1, void* p2);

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

public struct sTelsalinInterfaces
{
    public unsafe ITelsalin* telsalin;
    public unsafe ITelsalinObjects* objects;
    public unsafe ITelsalinMemoryManager* memory;
    public unsafe ITelsalinTranslate* trans;
    public unsafe ITelsalinSync* sync;
    public unsafe ITelsalinMetaData* meta;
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

[StructLayout(LayoutKind.Sequential, Size = 200)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(65)]
public struct tagNET_FROM_APL
{
    private long value;
}
