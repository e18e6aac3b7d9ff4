/*
 * Wraps a native staging library through TNM8_Interop. The constructor copies every schema for the
 * "tnm" and "eod" algorithms into two in-memory lists, including each schema's SSDIs, required
 * data items and tables with their notes, columns and cell codes. The lookup methods then search
 * those lists by algorithm string and by schema ID or index, with no further native calls. Version
 * queries and schema ID calculation call the native library directly. Native strings are read as
 * ANSI, algorithm strings are compared case-sensitively, and any algorithm other than "tnm" or
 * "eod" yields 0 or null.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections.Generic;

namespace TNM8_Staging
{
    public class TNM8_Stage
    {
        /// <summary>
        /// Filled once by the constructor, in native schema index order, so position i in the list
        /// is native schema i.
        /// </summary>
        private List<Schema> tnmSchemaList = new List<Schema>();
        private List<Schema> eodSchemaList = new List<Schema>();

        /// <summary>
        /// Every lookup method below reads the lists loaded here, so none of them query the native
        /// library again after construction.
        /// </summary>
        public TNM8_Stage()
        {
            GetSchemas("tnm", ref tnmSchemaList);
            GetSchemas("eod", ref eodSchemaList);
        }

        public void GetVersion(out string libVersion, out string baseVersion)
        {
            libVersion = "0.0.0.0";
            baseVersion = "0.0.0.0";

            baseVersion = Marshal.PtrToStringAnsi(TNM8_Interop.TNM_GetVersion());
            libVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        public string GetAJCCVersion()
        {
            return Marshal.PtrToStringAnsi(TNM8_Interop.TNM_GetAJCCVersion());
        }

        public string GetSEERVersion()
        {
            return Marshal.PtrToStringAnsi(TNM8_Interop.TNM_GetSEERVersion());
        }

        /// <summary>
        /// The native call receives ec by reference and may overwrite it. The returned pointer is
        /// converted even when the error code is not OK, and Marshal.PtrToStringAnsi yields null
        /// for a zero pointer.
        /// </summary>
        public string GetSchemaID(string algorithm,
            string site, string hist,
            string behavior, string sex,
            string age,
            string discriminator1,
            string discriminator2,
            out ErrorCode errorCode)
        {
            errorCode = ErrorCode.OK;
            int ec = (int)ErrorCode.OK;
            IntPtr ptr = TNM8_Interop.TNM_CalculateSchemaID(algorithm, site, hist, behavior, sex, age, discriminator1, discriminator2, ref ec);
            errorCode = (ErrorCode)ec;
            return Marshal.PtrToStringAnsi(ptr);
        }

        /// <summary>
        /// An unknown algorithm returns 0, the same result as a known algorithm that loaded no
        /// schemas.
        /// </summary>
        public int NumSchemas(string algorithm)
        {
            if (algorithm == "tnm")
                return tnmSchemaList.Count;
            if (algorithm == "eod")
                return eodSchemaList.Count;
            return 0;
        }

        /// <summary>
        /// This is a linear scan in load order, so if IDs repeat, the first-loaded schema wins. It
        /// returns null both for an unknown algorithm and for an unmatched ID.
        /// </summary>
        public Schema GetSchemaByID(string algorithm, string id)
        {
            List<Schema> list = null;

            if (algorithm == "tnm")
                list = tnmSchemaList;
            else if (algorithm == "eod")
                list = eodSchemaList;
            else
                return null;

            foreach (Schema s in list)
            {
                if (s.ID == id)
                    return s;
            }

            return null;
        }

        public Schema GetSchema(string algorithm, int index)
        {
            List<Schema> list = null;

            if (algorithm == "tnm")
                list = tnmSchemaList;
            else if (algorithm == "eod")
                list = eodSchemaList;
            else
                return null;

            // An out-of-range index returns null instead of throwing. For example, index 5 on a
            // 5-schema list is rejected.
            if (index < 0 || index >= list.Count)
                return null;

            return list[index];
        }

        /// <summary>
        /// The result is a new list, so adding or removing entries does not change the cached
        /// schema.SSDIs. A null return marks an unknown schema, while an empty list means the
        /// schema has no SSDIs.
        /// </summary>
        public List<DataItem> GetSSDIs(string algorithm, string schemaID)
        {
            List<DataItem> ssdis = new List<DataItem>();
            var schema = GetSchemaByID(algorithm, schemaID);
            if (schema == null)
                return null;

            foreach (DataItem item in schema.SSDIs)
            {
                ssdis.Add(item);
            }

            return ssdis;
        }

        public List<DataItem> GetRequiredDataItemsForStaging(string algorithm, string schemaID)
        {
            List<DataItem> data = new List<DataItem>();

            // Only "tnm" is served here. An "eod" request returns null even though the loader
            // fills RequiredDataItemsForStaging for both algorithms.
            if (algorithm != "tnm")
                return null;

            var schema = GetSchemaByID(algorithm, schemaID);
            if (schema == null)
                return null;

            foreach (DataItem item in schema.RequiredDataItemsForStaging)
            {
                data.Add(item);
            }

            return data;
        }

        /// <summary>
        /// The schema must be non-null. The method returns the first table whose dataItem equals
        /// the argument, or null if none matches.
        /// </summary>
        public SchemaTable GetTableByDataItem(ref Schema schema, DataItem dataItem)
        {
            foreach (var table in schema.Tables)
            {
                if (table.dataItem == dataItem)
                    return table;
            }

            return null;
        }

        public SchemaTable GetTableByDataItem(string algorithm, string schemaID, DataItem dataItem)
        {
            List<Schema> list = null;

            if (algorithm == "tnm")
                list = tnmSchemaList;
            else if (algorithm == "eod")
                list = eodSchemaList;
            else
                return null;

            foreach (Schema s in list)
            {
                if (s.ID == schemaID)
                {
                    // A foreach iteration variable cannot be passed by ref, so it is copied into a
                    // local first.
                    Schema tempSchema = s;
                    return GetTableByDataItem(ref tempSchema, dataItem);
                }
            }

            return null;
        }

        /// <summary>
        /// A null table reports the code as invalid rather than throwing. Otherwise the check is
        /// delegated to the table.
        /// </summary>
        public bool IsCodeValid(ref SchemaTable table, string code)
        {
            if(table == null)
                return false;

            return table.IsCellValueValid(code);
        }

        /// <summary>
        /// Out parameters must be assigned before any return, so a null table still hands back
        /// rangeType 0, empty low and high values, and false.
        /// </summary>
        public bool IsCodeRange(ref SchemaTable table, int i, out int rangeType, out string low, out string high)
        {
            low = "";
            high = "";
            rangeType = 0;

            if(table == null)
                return false;

            return table.IsCellValueRange(i, out rangeType, out low, out high);
        }

        /// <summary>
        /// The method walks native indices in nested order: i is the schema, j is the table, k is
        /// the note, column or row, and l is the cell column. Clearing first means the list holds
        /// only this load.
        /// </summary>
        private void GetSchemas(string algorithm, ref List<Schema> masterList)
        {
            masterList.Clear();

            // The same ec is passed to every native call in this method.
            int ec = (int)ErrorCode.OK;
            int nSchemas = TNM8_Interop.TNM_NumSchemas(algorithm);

            for (int i = 0; i < nSchemas; i++)
            {
                Schema schema = new Schema();

                // Only "tnm" and "eod" set the algorithm. Any other string leaves the Schema's
                // default value.
                if (algorithm == "tnm")
                    schema.algorithm = Algorithm.TNM;
                else if (algorithm == "eod")
                    schema.algorithm = Algorithm.EOD;

                IntPtr ptr = TNM8_Interop.TNM_GetSchemaID(algorithm, i, ref ec);
                schema.ID = Marshal.PtrToStringAnsi(ptr);

                ptr = TNM8_Interop.TNM_GetSchemaTitle(algorithm, i, ref ec);
                schema.Title = Marshal.PtrToStringAnsi(ptr);

                ptr = TNM8_Interop.TNM_GetSchemaChapterNumber(algorithm, i, ref ec);
                schema.ChapterNumber = Marshal.PtrToStringAnsi(ptr);

                //get the SSDIs
                int nSsdis = TNM8_Interop.TNM_GetNumSSDIs(algorithm, i, ref ec);
                for (int j = 0; j < nSsdis; j++)
                {
                    // The native call returns an integer, which is cast directly to DataItem, so
                    // both sides must agree on the numbering.
                    schema.SSDIs.Add((DataItem)TNM8_Interop.TNM_GetSSDI(algorithm, i, j, ref ec));
                }

                //get the required items for staging
                int nRequired = TNM8_Interop.TNM_GetNumRequiredDataItemsForTNMStaging(algorithm, i, ref ec);
                for (int j = 0; j < nRequired; j++)
                {
                    schema.RequiredDataItemsForStaging.Add((DataItem)TNM8_Interop.TNM_GetRequiredDataItemForTNMStaging(algorithm, i, j, ref ec));
                }

                //get the data tables
                int nTables = TNM8_Interop.TNM_GetNumSchemaTables(algorithm, i, ref ec);
                for (int j = 0; j < nTables; j++)
                {
                    SchemaTable table = new SchemaTable();
                    // The table keeps its native table index and its parent schema index.
                    table._internalIndex = j;
                    table._parentInternalIndex = i;

                    if (algorithm == "tnm")
                        table._algorithm = Algorithm.TNM;
                    else if (algorithm == "eod")
                        table._algorithm = Algorithm.EOD;

                    ptr = TNM8_Interop.TNM_GetTableID(algorithm, i, j, ref ec);
                    table.ID = Marshal.PtrToStringAnsi(ptr);

                    ptr = TNM8_Interop.TNM_GetTableTitle(algorithm, i, j, ref ec);
                    table.Title = Marshal.PtrToStringAnsi(ptr);

                    table.dataItem = (DataItem)TNM8_Interop.TNM_GetTableDataItem(algorithm, i, j, ref ec);

                    table.PrimaryColumn = TNM8_Interop.TNM_GetTablePrimaryColumn(algorithm, i, j, ref ec);

                    ptr = TNM8_Interop.TNM_GetTableDefaultValue(algorithm, i, j, ref ec);
                    table.DefaultValue = Marshal.PtrToStringAnsi(ptr);

                    table.isSSDI = TNM8_Interop.TNM_TableIsSSDI(algorithm, i, j, ref ec);

                    table.hasRanges = TNM8_Interop.TNM_TableHasRanges(algorithm, i, j, ref ec);

                    //get the notes
                    int nNotes = TNM8_Interop.TNM_NumTableNotes(algorithm, i, j, ref ec);
                    for (int k = 0; k < nNotes; k++)
                    {
                        ptr = TNM8_Interop.TNM_GetTableNote(algorithm, i, j, k, ref ec);
                        table.Notes.Add(Marshal.PtrToStringAnsi(ptr));
                    }

                    //get the table data
                    int nRows = TNM8_Interop.TNM_NumTableRows(algorithm, i, j, ref ec);
                    int nCols = TNM8_Interop.TNM_NumTableColumns(algorithm, i, j, ref ec);

                    // Columns are read before rows, and each row is read across the same nCols.
                    // For example, 3 rows and 2 columns give Columns two entries and Data three
                    // lists of two codes each.
                    for (int k = 0; k < nCols; k++)
                    {
                        SchemaTableColumn col = new SchemaTableColumn();
                        ptr = TNM8_Interop.TNM_GetTableColumnTitle(algorithm, i, j, k, ref ec);
                        col.Title = Marshal.PtrToStringAnsi(ptr);
                        col.IsDescription = TNM8_Interop.TNM_IsTableColumnDescription(algorithm, i, j, k, ref ec);

                        col.Item = (DataItem)TNM8_Interop.TNM_GetTableColumnDataItem(algorithm, i, j, k, ref ec);

                        table.Columns.Add(col);
                    }

                    for (int k = 0; k < nRows; k++)
                    {
                        List<string> rowList = new List<string>();

                        for (int l = 0; l < nCols; l++)
                        {
                            // Cells are fetched row by row, so Data[k][l] is the code at native
                            // row k, column l.
                            ptr = TNM8_Interop.TNM_GetTableCode(algorithm, i, j, k, l, ref ec);
                            rowList.Add(Marshal.PtrToStringAnsi(ptr));
                        }

                        table.Data.Add(rowList);
                    }

                    schema.Tables.Add(table);
                }

                // Each schema is added only after all its parts are loaded, which keeps its list
                // position equal to the native index i.
                masterList.Add(schema);
            }
        }
    }

}
