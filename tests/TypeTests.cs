/*
 * Tests the reflection entry points of the interop bridge with xUnit: loading assemblies,
 * resolving types and namespaces, describing members and class trees, and reading Unicode text
 * files. Strings go in through Str, and objects go in through Save. Returned handles are turned
 * back into objects with Saved, Host.Read or Host.Value, so each result can be compared with
 * ordinary reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using TelsalinHost;
using Xunit;

public unsafe class TypeTests : BridgeTest
{
	[Fact]
	public void LoadsAssembliesAndFindsTypesAndNamespaces()
	{
		char *ebuf = stackalloc char[200];
		Assert.Equal(1, B.LoadAssembly(S, Str("System.Windows.Forms"), 0, ebuf, 200));
		Assert.Equal(1, B.LoadAssembly(S, Str(typeof(Sample).Assembly.Location), 1, ebuf, 200));
		// Loading fails here with an error buffer length of 20, and the message read up to its
		// first null is 19 characters long, one short of that length.
		Assert.Equal(0, B.LoadAssembly(S, Str("No.Such.Assembly"), 0, ebuf, 20));
		Assert.Equal(19, new string(ebuf).Length);

		void *ass = B.LoadAssemblies(S, null, null, Str("System.Windows.Forms;" + typeof(Sample).Assembly.Location));
		Assembly[] list = (Assembly[])Saved(ass);
		Assert.Equal(new[] { typeof(System.Windows.Forms.Form).Assembly, typeof(Sample).Assembly }, list);
		// Passing the earlier handle as the second argument adds mscorlib to the two assemblies
		// already loaded, giving three.
		Assert.Equal(3, ((Assembly[])Saved(B.LoadAssemblies(S, null, ass, Str("mscorlib")))).Length);
		Assert.True(null == B.LoadAssemblies(S, null, null, Str("No.Such.Assembly")));

		void *t = null;
		Assert.Equal(1, B.IsType(S, ass, Str("System.Windows.Forms.Button"), &t));
		Assert.Same(typeof(System.Windows.Forms.Button), Saved(t));
		// System.String lives in mscorlib, which is not in this assembly set, so the lookup
		// reports 0.
		Assert.Equal(0, B.IsType(S, ass, Str("System.String"), &t));
		Assert.True(B.IsNamespace(S, ass, Str("System.Windows")));
		Assert.False(B.IsNamespace(S, ass, Str("System.Win")));
		// No assembly set is passed here; the result is 1 for a type, 2 for a namespace and 0 for
		// a bare prefix such as System.Tex.
		Assert.Equal(1, B.IsTypeOrNamespace(S, Str("System.Text.StringBuilder")));
		Assert.Equal(2, B.IsTypeOrNamespace(S, Str("System.Text")));
		Assert.Equal(0, B.IsTypeOrNamespace(S, Str("System.Tex")));

		// Inner is resolved relative to the saved Sample type, while the next call finds Sample by
		// name alone.
		Assert.Same(typeof(Sample.Inner), Saved(B.GetMyType(S, Save(typeof(Sample)), null, Str("Inner"))));
		Assert.Same(typeof(Sample), Saved(B.GetMyType(S, null, null, Str("Sample"))));
		Assert.Same(typeof(Sample), Saved(B.GetTypeOf(S, Save(new Sample()), null)));
		Assert.Same(typeof(Sample), Saved(B.GetTypeOf(S, null, Str("Sample"))));
	}

	[Fact]
	public void DescribesMembersAndTypes()
	{
		int fnsyn;
		void *list = null, math = Save(typeof(Math)), sb = Save(new StringBuilder("hi"));
		Assert.Equal(8, B.IsMember(S, null, math, Str("Max"), &fnsyn, &list, 0));
		Assert.Equal(7, fnsyn);
		Assert.All((MemberInfo[])Saved(list), m => Assert.Equal("Max", m.Name));
		Assert.Equal(16, B.IsMember(S, sb, null, Str("Length"), &fnsyn, &list, 0));
		// The same field name is found only when the last argument is 1, not 0.
		Assert.Equal(0, B.IsMember(S, sb, null, Str("m_ChunkChars"), &fnsyn, &list, 0));
		Assert.Equal(4, B.IsMember(S, sb, null, Str("m_ChunkChars"), &fnsyn, &list, 1));
		Assert.Equal(1, B.NameIsEvent(S, Save(new Sample()), null, Str("Changed")));
		Assert.Equal(0, B.NameIsEvent(S, Save(new Sample()), null, Str("F")));
		Assert.Equal(7, B.IsInterfaceMethod(S, Save(typeof(System.Runtime.Serialization.IFormatterConverter)), Str("Convert")));

		void *sample = Save(typeof(Sample));
		// This call and the next differ only in the high bit of the flag. With that bit set,
		// thirteen names come back in ordinal order, so the lower-case add_ and remove_ names sort
		// last.
		object[] methods = (object[])Host.Read(B.GetMembers(S, null, sample, unchecked((int)0x80000008), 0));
		Assert.Equal(new object[] { "Ask", "Equals", "F", "GetHashCode", "GetType", "ReferenceEquals", "ToString", "Twice", "V",
			"add_Asked", "add_Changed", "remove_Asked", "remove_Changed" }, methods);
		Assert.Equal(new object[] { "Equals", "ReferenceEquals" }, Host.Read(B.GetMembers(S, null, sample, 8, 0)));
		Assert.Equal(new object[] { "Field" }, Host.Read(B.GetMembers(S, Save(new Sample()), null, 4, 0)));
		Assert.Equal(2u, B.GetMemberFlags(S, sample, Str("Changed"), 7));
		Assert.Equal(8u, B.GetMemberFlags(S, sample, Str("Vx"), 1));

		LOCALP *lp = Lp((Pocket *)null);
		// The call returns the depth, 3, and stores an array of saved handles running from Derived
		// up to object.
		Assert.Equal(3, B.GetClassTree(S, null, Save(typeof(Derived)), lp));
		Assert.Equal(new object[] { typeof(Derived), typeof(Sample), typeof(object) }, Array.ConvertAll((object[])Host.Value(lp), x => Saved((void *)(IntPtr)x)));
		B._ToString(S, sb, null, lp);
		Assert.Equal("hi", Host.Value(lp));
		B._ToString(S, null, sample, lp);
		Assert.Equal("Sample", Host.Value(lp));
		byte *cp = stackalloc byte[10];
		// The 10-byte buffer holds 9 characters of the type name plus a terminator, so it reads
		// System.Te.
		Assert.Equal(2, B.GetDesc(S, sb, null, cp, 10, 1));
		Assert.Equal(9, B.GetDesc(S, sb, null, cp, 10, 0));
		Assert.Equal("System.Te", new string((sbyte *)cp));

		int n = 0;
		Assert.Contains("System.Windows.Forms.Button\n", Printed(() => Assert.True(B.ListAllMetaData(S) > 1000)));
		// The returned count must equal the number of public members that reflection reports for
		// Sample.
		Assert.Contains("Void Twice(Int32 ByRef)\n", Printed(() => n = B.InstallMetaDataForType(S, Str("Sample"))));
		Assert.Equal(typeof(Sample).GetMembers().Length, n);
		Assert.Equal(0, B.InstallMetaDataForType(S, Str("No.Such")));
	}

	[Fact]
	public void ReadsUnicodeFilesByTheirByteOrderMark()
	{
		string f = Path.GetTempFileName();
		// UTF-16 little-endian with a byte order mark; a limit of 4 then yields only the first
		// character.
		File.WriteAllText(f, "\u00e9t\u00e9", new UnicodeEncoding(false, true));
		Assert.Equal("\u00e9t\u00e9", Host.Read(B.ReadUnicodeFile(S, Str(f), 0)));
		Assert.Equal("\u00e9", Host.Read(B.ReadUnicodeFile(S, Str(f), 4)));
		File.WriteAllText(f, "\u00e9t\u00e9", new UTF8Encoding(false));
		Assert.Equal("\u00e9t\u00e9", Host.Read(B.ReadUnicodeFile(S, Str(f), -1)));
		File.Delete(f);
		// Once the file is deleted, the read returns null.
		Assert.True(null == B.ReadUnicodeFile(S, Str(f), 0));
	}
}
