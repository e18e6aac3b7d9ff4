/*
 * Declares the native TNM8 entry points that the staging wrapper calls through P/Invoke, each
 * using the cdecl convention and ANSI string marshalling, so every managed string argument reaches
 * native code as a null-terminated single-byte char pointer. Text comes back as a raw IntPtr that
 * the marshaller does not convert, while counts, flags and data item numbers come back as int.
 * Schema-level calls address a schema by algorithm name plus schema index, table-level calls add a
 * table index, and the cell call adds a row and a column. Most calls also take an error code by
 * ref that the native side can set.
 */
using System;
using System.Runtime.InteropServices;

namespace TNM8_Staging
{
    internal static class TNM8_Interop
    {
        /// <summary>
        /// The three version calls take no arguments and no error code, and the pointer they return
        /// has to be read as an ANSI string by the caller.
        /// </summary>
        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetVersion();

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetAJCCVersion();

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetSEERVersion();

        /// <summary>
        /// Works out a schema from the case data rather than from an index. Because ec is passed by
        /// ref, the caller must assign it before the call and reads the native result code from it
        /// afterwards.
        /// </summary>
        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_CalculateSchemaID(string algorithm, string site, string hist, string behavior, string sex, string age, string discriminator1, string discriminator2, ref int ec);

        /// <summary>
        /// Has no error code parameter, so its int result is its only output.
        /// </summary>
        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_NumSchemas(string algorithm);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetSchemaID(string algorithm, int schemaIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetSchemaTitle(string algorithm, int schemaIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetSchemaChapterNumber(string algorithm, int schemaIndex, ref int ec);

        /// <summary>
        /// SSDIs, required data items, tables, notes, rows and columns all follow the same pattern
        /// of a count call plus an indexed item call, so a reader loops up to the count.
        /// </summary>
        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetNumSSDIs(string algorithm, int schemaIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetSSDI(string algorithm, int schemaIndex, int ssdiIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetNumRequiredDataItemsForTNMStaging(string algorithm, int schemaIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetRequiredDataItemForTNMStaging(string algorithm, int schemaIndex, int itemIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetNumSchemaTables(string algorithm, int schemaIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetTableID(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetTableTitle(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        /// <summary>
        /// Table properties are read one at a time by schema and table index. The data item,
        /// primary column and the two flag calls return int, while the default value comes back as
        /// a pointer.
        /// </summary>
        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetTableDataItem(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetTablePrimaryColumn(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetTableDefaultValue(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_TableIsSSDI(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_TableHasRanges(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_NumTableNotes(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetTableNote(string algorithm, int schemaIndex, int tableIndex, int noteIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_NumTableRows(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_NumTableColumns(string algorithm, int schemaIndex, int tableIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetTableColumnTitle(string algorithm, int schemaIndex, int tableIndex, int columnIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_IsTableColumnDescription(string algorithm, int schemaIndex, int tableIndex, int columnIndex, ref int ec);

        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int TNM_GetTableColumnDataItem(string algorithm, int schemaIndex, int tableIndex, int columnIndex, ref int ec);

        /// <summary>
        /// A cell is addressed by row and column within a table, and its text is returned as an
        /// ANSI string pointer like the other text calls.
        /// </summary>
        [DllImport("TNM8", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr TNM_GetTableCode(string algorithm, int schemaIndex, int tableIndex, int rowIndex, int columnIndex, ref int ec);
    }
}
