#pragma warning disable 109

using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

// Opaque SQLite handles.
internal struct sqlite3 { }
internal struct sqlite3_stmt { }

// The helper objects as Module1's helpers read them (32-bit offsets; see the note on BinaryInit).
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CppSQLite3Buffer { [FieldOffset(0)] public sbyte* mpBuf; }

[StructLayout(LayoutKind.Explicit, Size = 20)]
internal unsafe struct CppSQLite3Binary
{
	[FieldOffset(0)] public byte* mpBuf;
	[FieldOffset(4)] public int mnBinaryLen;
	[FieldOffset(8)] public int mnBufferLen;
	[FieldOffset(12)] public int mnEncodedLen;
	[FieldOffset(16)] public byte mbEncoded;
}

[StructLayout(LayoutKind.Explicit, Size = 24)]
internal unsafe struct CppSQLite3Query
{
	[FieldOffset(4)] public sqlite3* mpDB;
	[FieldOffset(8)] public sqlite3_stmt* mpVM;
	[FieldOffset(12)] public byte mbEof;
	[FieldOffset(16)] public int mnCols;
	[FieldOffset(20)] public byte mbOwnVM;
}

[StructLayout(LayoutKind.Explicit, Size = 24)]
internal unsafe struct CppSQLite3Table
{
	[FieldOffset(4)] public int mnCols;
	[FieldOffset(8)] public int mnRows;
	[FieldOffset(12)] public int mnCurrentRow;
	[FieldOffset(16)] public sbyte** mpaszResults;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct CppSQLite3Statement
{
	[FieldOffset(4)] public sqlite3* mpDB;
	[FieldOffset(8)] public sqlite3_stmt* mpVM;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct CppSQLite3DB
{
	[FieldOffset(4)] public sqlite3* mpDB;
	[FieldOffset(8)] public int mnBusyTimeoutMs;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct CppSQLite3Exception
{
	[FieldOffset(4)] public int mnErrCode;
	[FieldOffset(8)] public sbyte* mpszErrMessage;
}

internal partial class Module1
{
	[DllImport(SqliteLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int sqlite3_bind_text(sqlite3_stmt* p0, int p1, sbyte* p2, int p3, IntPtr p4);

	/// <summary>
	/// Frees the old buffer and allocates room for nLen raw bytes and their encoded form.
	/// </summary>
	internal unsafe static byte* kz(CppSQLite3Binary* binary, int nLen)
	{
		byte* fields = (byte*)binary;
		BinaryClear(binary);
		*(int*)(fields + 4) = nLen;
		*(int*)(fields + 8) = 2 + (257 * nLen) / 254;
		*(byte**)fields = (byte*)malloc((uint)(*(int*)(fields + 8)));
		if (*(byte**)fields == null)
		{
			throw new OutOfMemoryException("Cannot allocate memory");
		}
		fields[16] = 0;
		return *(byte**)fields;
	}

	/// <summary>
	/// Decodes the buffer in place when it holds the encoded form, and returns it.
	/// </summary>
	internal unsafe static byte* kx(CppSQLite3Binary* binary)
	{
		byte* fields = (byte*)binary;
		if (fields[16] != 0)
		{
			int nLen = sqlite3_decode_binary(*(byte**)fields, *(byte**)fields);
			if (nLen == -1)
			{
				throw new InvalidOperationException("Cannot decode binary");
			}
			*(int*)(fields + 4) = nLen;
			fields[16] = 0;
		}
		return *(byte**)fields;
	}

	internal unsafe static void lt(CppSQLite3Query* query)
	{
		if (*(sqlite3_stmt**)((byte*)query + 8) == null)
		{
			throw new InvalidOperationException("Null Virtual Machine pointer");
		}
	}

	internal unsafe static int lm(CppSQLite3Query* query, sbyte* szField)
	{
		lt(query);
		if (szField != null)
		{
			for (int field = 0; field < *(int*)((byte*)query + 16); field++)
			{
				if (strcmp(sqlite3_column_name(*(sqlite3_stmt**)((byte*)query + 8), field), szField) == 0)
				{
					return field;
				}
			}
		}
		throw new ArgumentException("Invalid field name requested");
	}

	internal unsafe static int lp(CppSQLite3Query* query, int nField)
	{
		lt(query);
		if (nField < 0 || nField > *(int*)((byte*)query + 16) - 1)
		{
			throw new ArgumentOutOfRangeException("nField", "Invalid field index requested");
		}
		return sqlite3_column_type(*(sqlite3_stmt**)((byte*)query + 8), nField);
	}

	internal unsafe static byte* lk(CppSQLite3Query* query, int nField, int* nLen)
	{
		lp(query, nField);
		byte* blob = (byte*)sqlite3_column_blob(*(sqlite3_stmt**)((byte*)query + 8), nField);
		*nLen = sqlite3_column_bytes(*(sqlite3_stmt**)((byte*)query + 8), nField);
		return blob;
	}

	internal unsafe static void mi(CppSQLite3Table* table)
	{
		if (*(sbyte***)((byte*)table + 16) == null)
		{
			throw new InvalidOperationException("Null Results pointer");
		}
	}

	/// <summary>
	/// The value of a field in the current row; row 0 of the results holds the column names.
	/// </summary>
	internal unsafe static sbyte* mb(CppSQLite3Table* table, int nField)
	{
		mi(table);
		int nCols = *(int*)((byte*)table + 4);
		if (nField < 0 || nField > nCols - 1)
		{
			throw new ArgumentOutOfRangeException("nField", "Invalid field index requested");
		}
		int index = (*(int*)((byte*)table + 12) * nCols) + nCols + nField;
		return (*(sbyte***)((byte*)table + 16))[index];
	}

	internal unsafe static sbyte* mb(CppSQLite3Table* table, sbyte* szField)
	{
		mi(table);
		if (szField != null)
		{
			for (int field = 0; field < *(int*)((byte*)table + 4); field++)
			{
				if (strcmp((*(sbyte***)((byte*)table + 16))[field], szField) == 0)
				{
					return mb(table, field);
				}
			}
		}
		throw new ArgumentException("Invalid field name requested");
	}

	/// <summary>
	/// The inverse of sqlite3_decode_binary: an offset byte chosen to need the fewest escapes,
	/// then each byte less the offset, with 0, 1 and 39 escaped, and a closing 0. Returns the
	/// length without the closing 0.
	/// </summary>
	internal unsafe static int sqlite3_encode_binary(byte* @in, int n, byte* @out)
	{
		int* count = stackalloc int[256];
		for (int i = 0; i < n; i++)
		{
			count[@in[i]]++;
		}
		int offset = 0, best = n * 3;
		for (int e = 0; e < 256; e++)
		{
			int escapes = count[e & 255] + count[(e + 1) & 255] + count[(e + 39) & 255];
			if (escapes < best)
			{
				best = escapes;
				offset = e;
			}
		}
		int j = 0;
		@out[j++] = (byte)offset;
		for (int i = 0; i < n; i++)
		{
			int value = (@in[i] - offset) & 255;
			if (value == 0 || value == 1 || value == 39)
			{
				@out[j++] = 1;
				value = (value == 39) ? 3 : value + 1;
			}
			@out[j++] = (byte)value;
		}
		@out[j] = 0;
		return j;
	}

	internal static byte[] Utf8(string text)
	{
		return System.Text.Encoding.UTF8.GetBytes(text + "\0");
	}

	internal unsafe static sqlite3* OpenDB(sbyte* dbFile)
	{
		sqlite3* db;
		if (sqlite3_open(dbFile, &db) != 0)
		{
			string msg = new string(sqlite3_errmsg(db));
			sqlite3_close(db);
			throw new InvalidOperationException(msg);
		}
		return db;
	}

	/// <summary>
	/// Fills a zeroed table with the results of a query through sqlite3_get_table, row 0 current.
	/// </summary>
	internal unsafe static void TableQuery(sqlite3* db, string sql, CppSQLite3Table* table)
	{
		sbyte** results;
		int nRows, nCols;
		sbyte* errMsg;
		TableFinalize(table);
		fixed (byte* pSql = Utf8(sql))
		{
			if (sqlite3_get_table(db, (sbyte*)pSql, &results, &nRows, &nCols, &errMsg) != 0)
			{
				string msg = new string(errMsg);
				sqlite3_free(errMsg);
				throw new InvalidOperationException(msg);
			}
		}
		*(int*)((byte*)table + 4) = nCols;
		*(int*)((byte*)table + 8) = nRows;
		*(int*)((byte*)table + 12) = 0;
		*(sbyte***)((byte*)table + 16) = results;
	}

	internal unsafe static void TableSetRow(CppSQLite3Table* table, int nRow)
	{
		mi(table);
		if (nRow < 0 || nRow > *(int*)((byte*)table + 8) - 1)
		{
			throw new ArgumentOutOfRangeException("nRow", "Invalid row index requested");
		}
		*(int*)((byte*)table + 12) = nRow;
	}

	/// <summary>
	/// Prepares sql and binds args to its parameters in order (text, int or double).
	/// </summary>
	internal unsafe static sqlite3_stmt* Prepare(sqlite3* db, string sql, object[] args)
	{
		sqlite3_stmt* stmt;
		fixed (byte* pSql = Utf8(sql))
		{
			if (sqlite3_prepare(db, (sbyte*)pSql, -1, &stmt, null) != 0)
			{
				throw new InvalidOperationException(new string(sqlite3_errmsg(db)));
			}
		}
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] is int)
			{
				sqlite3_bind_int(stmt, i + 1, (int)args[i]);
			}
			else if (args[i] is double)
			{
				sqlite3_bind_double(stmt, i + 1, (double)args[i]);
			}
			else
			{
				fixed (byte* pText = Utf8(args[i].ToString()))
				{
					// -1 asks SQLite to take its own copy of the text.
					sqlite3_bind_text(stmt, i + 1, (sbyte*)pText, -1, new IntPtr(-1));
				}
			}
		}
		return stmt;
	}

	/// <summary>
	/// Runs a change with bound values and returns the number of rows it changed.
	/// </summary>
	internal unsafe static int Execute(sqlite3* db, string sql, params object[] args)
	{
		sqlite3_stmt* stmt = Prepare(db, sql, args);
		int rc = sqlite3_step(stmt);
		sqlite3_finalize(stmt);
		// 101 is SQLITE_DONE.
		if (rc != 101)
		{
			throw new InvalidOperationException(new string(sqlite3_errmsg(db)));
		}
		return sqlite3_changes(db);
	}

	/// <summary>
	/// Runs a query with bound values; each row is a string array of its columns.
	/// </summary>
	internal unsafe static ArrayList Select(sqlite3* db, string sql, params object[] args)
	{
		ArrayList rows = new ArrayList();
		sqlite3_stmt* stmt = Prepare(db, sql, args);
		// 100 is SQLITE_ROW.
		while (sqlite3_step(stmt) == 100)
		{
			string[] row = new string[sqlite3_column_count(stmt)];
			for (int i = 0; i < row.Length; i++)
			{
				sbyte* text = (sbyte*)sqlite3_column_text(stmt, i);
				row[i] = (text == null) ? "" : new string(text, 0, (int)strlen(text), System.Text.Encoding.UTF8);
			}
			rows.Add(row);
		}
		sqlite3_finalize(stmt);
		return rows;
	}
}
