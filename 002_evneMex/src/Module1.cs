/*
 * Declares P/Invoke bindings to SQLite and the C runtime, and implements helpers that work on
 * wrapper structs (buffer, binary, query, table, statement, database and exception) through raw
 * pointers. Each helper reads and writes the struct's fields at fixed byte offsets instead of
 * through named members, so every offset here must match the struct layout used by the rest of the
 * program. Callers own the struct memory: they initialize it with BufferInit or BinaryInit first
 * and release its contents with the Clear, Destroy, Finalize or Close helpers. Each kind of memory
 * is released with the allocator matching how the code treats it: sqlite3_free for buffer text,
 * sqlite3_free_table for table results, and the C runtime free for binary data.
 */
#pragma warning disable 109

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Library name shared by every sqlite3_ import, so changing it here retargets all of them at
	/// once.
	/// </summary>
	private const string SqliteLibrary = "sqlite3";

	/// <summary>
	/// C runtime library for the memory, string and number-parsing imports; their size and length
	/// parameters are declared as uint.
	/// </summary>
	private const string CRuntimeLibrary = "msvcrt";

	/// <summary>
	/// Every import below uses the Cdecl calling convention and SetLastError; this one reads a
	/// column of the statement's current row as a double.
	/// </summary>
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe double sqlite3_column_double(sqlite3_stmt* p0, int p1);

	/// <summary>
	/// Returns the whole result set as one flat array of strings, with the column and row counts
	/// written through the int pointers; the array must later be passed to sqlite3_free_table, as
	/// TableFinalize does.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe int sqlite3_get_table(sqlite3* p0, sbyte* p1, sbyte*** p2, int* p3, int* p4, sbyte** p5);

	/// <summary>
	/// Parses a C string as a double; TableGetFloatField uses it on table cell text.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe double atof(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe int sqlite3_step(sqlite3_stmt* p0);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_finalize(sqlite3_stmt* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int sqlite3_column_bytes(sqlite3_stmt* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* sqlite3_column_blob(sqlite3_stmt* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe int sqlite3_bind_null(sqlite3_stmt* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_column_int(sqlite3_stmt* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe int sqlite3_bind_double(sqlite3_stmt* p0, int p1, double p2);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_busy_timeout(sqlite3* p0, int p1);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe sbyte* sqlite3_errmsg(sqlite3* p0);

	/// <summary>
	/// Declared as returning byte*, so the query helpers cast the result to sbyte* before handing
	/// it back as a C string.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe byte* sqlite3_column_text(sqlite3_stmt* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe int strcmp(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* memset(void* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void sqlite3_free_table(sbyte** p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_column_count(sqlite3_stmt* p0);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_open(sbyte* p0, sqlite3** p1);

	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int atoi(sbyte* p0);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_bind_int(sqlite3_stmt* p0, int p1, int p2);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_close(sqlite3* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe sbyte* sqlite3_column_decltype(sqlite3_stmt* p0, int p1);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* sqlite3_column_name(sqlite3_stmt* p0, int p1);

	/// <summary>
	/// The returned string is allocated by SQLite, which is why text of this kind is released with
	/// sqlite3_free, as BufferClear does.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* sqlite3_vmprintf(sbyte* p0, sbyte* p1);

	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe uint strlen(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* malloc(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int sqlite3_column_type(sqlite3_stmt* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern unsafe void free(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int sqlite3_changes(sqlite3* p0);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe long sqlite3_last_insert_rowid(sqlite3* p0);

	/// <summary>
	/// The byte count and the tail pointer let a caller prepare only the first statement of a
	/// longer SQL string.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int sqlite3_prepare(sqlite3* p0, sbyte* p1, int p2, sqlite3_stmt** p3, sbyte** p4);

	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_reset(sqlite3_stmt* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void sqlite3_free(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void* memcpy(void* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int wcstombs_s(uint* p0, sbyte* p1, uint p2, char* p3, uint p4);

	[DllImport(CRuntimeLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

	/// <summary>
	/// Zeroes the text pointer at offset 0, so a later BufferClear sees null and frees nothing.
	/// </summary>
	internal unsafe static CppSQLite3Buffer* BufferInit(CppSQLite3Buffer* buffer)
	{
		*(sbyte**)buffer = null;
		return buffer;
	}

	internal unsafe static void BufferDestroy(CppSQLite3Buffer* buffer)
	{
		// Destroying a buffer means only releasing its text, because the struct memory itself
		// belongs to the caller.
		BufferClear(buffer);
	}

	internal unsafe static void BufferClear(CppSQLite3Buffer* buffer)
	{
		sbyte** text = (sbyte**)buffer;
		if (*text != null)
		{
			// Text is released with sqlite3_free, so it must have come from a SQLite allocation;
			// the pointer is nulled afterwards so a second clear does nothing.
			sqlite3_free(*text);
			*text = null;
		}
	}

	internal unsafe static CppSQLite3Binary* BinaryInit(CppSQLite3Binary* binary)
	{
		// Layout used throughout: data pointer at 0, length at 4, ints at 8 and 12, and an encoded
		// flag byte at 16; all of them start out zero.
		byte* fields = (byte*)binary;
		*(byte**)fields = null;
		*(int*)(fields + 4) = 0;
		*(int*)(fields + 8) = 0;
		*(int*)(fields + 12) = 0;
		// A flag of 0 tells BinaryGetEncoded that the data has not been encoded yet.
		fields[16] = 0;
		// Returns the same pointer so the call can be used inline when a struct is set up.
		return binary;
	}

	internal unsafe static void BinaryDestroy(CppSQLite3Binary* binary)
	{
		// Destroy does the same as BinaryClear; the struct memory stays with the caller.
		BinaryClear(binary);
	}

	/// <summary>
	/// The pointer returned by kz(binary, nLen) becomes the data pointer at offset 0, and nLen
	/// bytes are then copied into it from pBuf.
	/// </summary>
	internal unsafe static void BinarySetBinary(CppSQLite3Binary* binary, byte* pBuf, int nLen)
	{
		*(byte**)binary = kz(binary, nLen);
		// Copies exactly nLen bytes, so pBuf must hold at least that many.
		memcpy(*(byte**)binary, pBuf, (uint)nLen);
	}

	internal unsafe static byte* BinaryGetEncoded(CppSQLite3Binary* binary)
	{
		// Encodes the data only once; after the flag at offset 16 is set, later calls return the
		// stored pointer without touching it again.
		byte* fields = (byte*)binary;
		if (fields[16] == 0)
		{
			// The encoder writes into the struct's own buffer, so the source bytes are first
			// copied to a temporary block to serve as its input.
			byte* copy = (byte*)malloc((uint)(*(int*)(fields + 4)));
			memcpy(copy, *(byte**)fields, (uint)(*(int*)(fields + 4)));
			*(int*)(fields + 12) = sqlite3_encode_binary(copy, *(int*)(fields + 4), *(byte**)fields);
			// The temporary copy is freed right away; only the encoded buffer at offset 0 stays
			// referenced.
			free(copy);
			// Marks the data as encoded so a second call does not encode it twice.
			fields[16] = 1;
		}
		return *(byte**)fields;
	}

	internal unsafe static int BinaryGetLength(CppSQLite3Binary* binary)
	{
		// kx runs before the length at offset 4 is read, so any change it makes to that field is
		// reflected in the result.
		kx(binary);
		return *(int*)((byte*)binary + 4);
	}

	internal unsafe static void BinaryClear(CppSQLite3Binary* binary)
	{
		byte* fields = (byte*)binary;
		// Nothing happens when no data is held, which makes repeated clears harmless.
		if (*(byte**)fields != null)
		{
			*(int*)(fields + 4) = 0;
			*(int*)(fields + 8) = 0;
			// Data is released with the C runtime free, so it must come from a compatible
			// allocator; the pointer is nulled so it cannot be freed twice.
			free(*(byte**)fields);
			*(byte**)fields = null;
		}
	}

	internal unsafe static int QueryFieldCount(CppSQLite3Query* query)
	{
		// lt runs before the count at offset 16 is read.
		lt(query);
		return *(int*)((byte*)query + 16);
	}

	internal unsafe static sbyte* QueryFieldValue(CppSQLite3Query* query, sbyte* szField)
	{
		// Resolves the field name to an index with lm, then reads that column as text from the
		// statement stored at offset 8.
		int field = lm(query, szField);
		return (sbyte*)sqlite3_column_text(*(sqlite3_stmt**)((byte*)query + 8), field);
	}

	internal unsafe static int QueryGetIntField(CppSQLite3Query* query, int nField, int nNullValue)
	{
		int result;
		// When lp returns 5 the caller's fallback value is returned and the column is not read at
		// all.
		if (lp(query, nField) == 5)
		{
			result = nNullValue;
		}
		else
		{
			// For non-null fields the value comes directly from sqlite3_column_int on the
			// statement held at offset 8.
			result = sqlite3_column_int(*(sqlite3_stmt**)((byte*)query + 8), nField);
		}
		return result;
	}

	internal unsafe static int QueryGetIntField(CppSQLite3Query* query, sbyte* szField, int nNullValue)
	{
		// The name overload only converts the name to an index and reuses the index overload, so
		// both share the same null handling.
		int field = lm(query, szField);
		return QueryGetIntField(query, field, nNullValue);
	}

	internal unsafe static double QueryGetFloatField(CppSQLite3Query* query, int nField, double fNullValue)
	{
		double result;
		// Same null test as the integer getter; a result of 5 from lp selects fNullValue.
		if (lp(query, nField) == 5)
		{
			result = fNullValue;
		}
		else
		{
			result = sqlite3_column_double(*(sqlite3_stmt**)((byte*)query + 8), nField);
		}
		return result;
	}

	internal unsafe static double QueryGetFloatField(CppSQLite3Query* query, sbyte* szField, double fNullValue)
	{
		int field = lm(query, szField);
		return QueryGetFloatField(query, field, fNullValue);
	}

	/// <summary>
	/// The returned text pointer points into the statement's data rather than a copy, so it should
	/// be used before the statement moves on to another row.
	/// </summary>
	internal unsafe static sbyte* QueryGetStringField(CppSQLite3Query* query, int nField, sbyte* szNullValue)
	{
		sbyte* result;
		// With a null field the caller's szNullValue pointer is returned as is, which may itself
		// be null.
		if (lp(query, nField) == 5)
		{
			result = szNullValue;
		}
		else
		{
			result = (sbyte*)sqlite3_column_text(*(sqlite3_stmt**)((byte*)query + 8), nField);
		}
		return result;
	}

	internal unsafe static sbyte* QueryGetStringField(CppSQLite3Query* query, sbyte* szField, sbyte* szNullValue)
	{
		int field = lm(query, szField);
		return QueryGetStringField(query, field, szNullValue);
	}

	/// <summary>
	/// The field index is found with lm, and both the blob and its length, written through nLen,
	/// come from lk.
	/// </summary>
	internal unsafe static byte* QueryGetBlobField(CppSQLite3Query* query, sbyte* szField, int* nLen)
	{
		int field = lm(query, szField);
		return lk(query, field, nLen);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool QueryFieldIsNull(CppSQLite3Query* query, int nField)
	{
		int result;
		// A field counts as null only when lp returns exactly 5; any other result gives false.
		if (lp(query, nField) == 5)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool QueryFieldIsNull(CppSQLite3Query* query, sbyte* szField)
	{
		// Turns the name into an index first and then applies the same test as the index overload.
		int field = lm(query, szField);
		int result;
		if (lp(query, field) == 5)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool QueryEof(CppSQLite3Query* query)
	{
		// lt runs before the end-of-results byte at offset 12 is read, and any non-zero value
		// counts as true.
		lt(query);
		return *((byte*)query + 12) != 0;
	}

	internal unsafe static void TableFinalize(CppSQLite3Table* table)
	{
		// The result array at offset 16 is freed with sqlite3_free_table and then nulled, so
		// calling this a second time does nothing.
		sbyte*** results = (sbyte***)((byte*)table + 16);
		if (*results != null)
		{
			sqlite3_free_table(*results);
			*results = null;
		}
	}

	internal unsafe static int TableFieldCount(CppSQLite3Table* table)
	{
		// Table layout used here: field count at 4, row count at 8, result array at 16; mi runs
		// before each read.
		mi(table);
		return *(int*)((byte*)table + 4);
	}

	internal unsafe static int TableRowCount(CppSQLite3Table* table)
	{
		mi(table);
		return *(int*)((byte*)table + 8);
	}

	internal unsafe static int TableGetIntField(CppSQLite3Table* table, int nField, int nNullValue)
	{
		int result;
		// Table cells are strings, so the null test comes first and conversion happens only for
		// non-null cells.
		if (TableFieldIsNull(table, nField))
		{
			result = nNullValue;
		}
		else
		{
			// The cell string returned by mb is converted with atoi, so text that is not numeric
			// yields 0 instead of an error.
			result = atoi(mb(table, nField));
		}
		return result;
	}

	internal unsafe static int TableGetIntField(CppSQLite3Table* table, sbyte* szField, int nNullValue)
	{
		int result;
		if (TableFieldIsNull(table, szField))
		{
			result = nNullValue;
		}
		else
		{
			// Named access goes through mb with the field name; a name the table does not contain
			// follows whatever mb does with it.
			result = atoi(mb(table, szField));
		}
		return result;
	}

	internal unsafe static double TableGetFloatField(CppSQLite3Table* table, int nField, double fNullValue)
	{
		double result;
		if (TableFieldIsNull(table, nField))
		{
			result = fNullValue;
		}
		else
		{
			// Converted with atof, so a cell such as "2.5" gives 2.5 and text that is not numeric
			// gives 0.0.
			result = atof(mb(table, nField));
		}
		return result;
	}

	internal unsafe static double TableGetFloatField(CppSQLite3Table* table, sbyte* szField, double fNullValue)
	{
		double result;
		if (TableFieldIsNull(table, szField))
		{
			result = fNullValue;
		}
		else
		{
			result = atof(mb(table, szField));
		}
		return result;
	}

	internal unsafe static sbyte* TableGetStringField(CppSQLite3Table* table, int nField, sbyte* szNullValue)
	{
		sbyte* result;
		if (TableFieldIsNull(table, nField))
		{
			result = szNullValue;
		}
		else
		{
			// Returns the cell pointer itself, which lives inside the table's result array and
			// becomes invalid once TableFinalize runs.
			result = mb(table, nField);
		}
		return result;
	}

	internal unsafe static sbyte* TableGetStringField(CppSQLite3Table* table, sbyte* szField, sbyte* szNullValue)
	{
		sbyte* result;
		if (TableFieldIsNull(table, szField))
		{
			result = szNullValue;
		}
		else
		{
			result = mb(table, szField);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TableFieldIsNull(CppSQLite3Table* table, int nField)
	{
		mi(table);
		int result;
		// A cell is treated as NULL exactly when mb returns a null pointer for it.
		if (mb(table, nField) == null)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TableFieldIsNull(CppSQLite3Table* table, sbyte* szField)
	{
		mi(table);
		int result;
		// Same rule as the index overload, with mb resolving the name.
		if (mb(table, szField) == null)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Passes ownership of the prepared statement: the source's statement pointer is cleared so
	/// that only the target can finalize it.
	/// </summary>
	internal unsafe static CppSQLite3Statement* StatementAssign(CppSQLite3Statement* statement, CppSQLite3Statement* rStatement)
	{
		*(sqlite3**)((byte*)statement + 4) = *(sqlite3**)((byte*)rStatement + 4);
		*(sqlite3_stmt**)((byte*)statement + 8) = *(sqlite3_stmt**)((byte*)rStatement + 8);
		*(sqlite3_stmt**)((byte*)rStatement + 8) = null;
		return statement;
	}

	/// <summary>
	/// Copies the connection handle and sets the timeout field at offset 8 to 60000;
	/// sqlite3_busy_timeout is not called here.
	/// </summary>
	internal unsafe static CppSQLite3DB* DbCopy(CppSQLite3DB* target, CppSQLite3DB* db)
	{
		*(sqlite3**)((byte*)target + 4) = *(sqlite3**)((byte*)db + 4);
		*(int*)((byte*)target + 8) = 60000;
		return target;
	}

	internal unsafe static void DbClose(CppSQLite3DB* db)
	{
		sqlite3** handle = (sqlite3**)((byte*)db + 4);
		// Closes only an open handle and nulls it afterwards, so closing twice is harmless.
		if (*handle != null)
		{
			sqlite3_close(*handle);
			*handle = null;
		}
	}

	internal unsafe static long DbLastRowId(CppSQLite3DB* db)
	{
		// Reports the rowid of the most recent insert on the connection at offset 4.
		return sqlite3_last_insert_rowid(*(sqlite3**)((byte*)db + 4));
	}

	internal unsafe static void DbSetBusyTimeout(CppSQLite3DB* db, int nMillisecs)
	{
		*(int*)((byte*)db + 8) = nMillisecs;
		sqlite3_busy_timeout(*(sqlite3**)((byte*)db + 4), *(int*)((byte*)db + 8));
	}

	/// <summary>
	/// Decodes bytes until a 0 terminator: the first byte is an offset, byte 1 escapes the next
	/// byte, and every decoded value has the offset added modulo 256.
	/// </summary>
	internal unsafe static int sqlite3_decode_binary(byte* @in, byte* @out)
	{
		int offset = *@in;
		@in++;
		int count = 0;
		for (;;)
		{
			int value = *@in;
			@in++;
			// A zero byte ends the input, so plain zeros cannot appear in the encoded data and
			// only occur as the terminator.
			if (value == 0)
			{
				break;
			}
			if (value == 1)
			{
				value = *@in;
				@in++;
				// Escape pairs 1,1 then 1,2 then 1,3 decode to 0, 1 and 39 before the offset is
				// added; any other byte after an escape makes the whole decode fail with -1.
				if (value == 1)
				{
					value = 0;
				}
				else if (value == 2)
				{
					value = 1;
				}
				else if (value == 3)
				{
					value = 39;
				}
				else
				{
					return -1;
				}
			}
			// Example: with offset 250 and input byte 10, the output is (10 + 250) & 255 = 4.
			@out[count] = (byte)(value + offset & 255);
			count++;
		}
		// Returns the number of bytes written; the caller's output buffer must be big enough for
		// them.
		return count;
	}

	internal unsafe static sbyte* ExceptionMessage(CppSQLite3Exception* exception)
	{
		// The message pointer lives at offset 8 of the exception struct; ownership is not
		// transferred to the caller.
		return *(sbyte**)((byte*)exception + 8);
	}

	internal unsafe static sbyte* BufferText(CppSQLite3Buffer* buffer)
	{
		// Returns the pointer without copying it, so the text stays valid only until BufferClear
		// frees it.
		return *(sbyte**)buffer;
	}
}
