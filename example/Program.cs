/*
 * Prints the wrapper and native library versions, the reference versions and the schema counts of
 * the tnm and eod catalogues. It then works out the schema ID for the case given on the command
 * line and, when a schema with that ID is found, lists its SSDIs and prints every table row by
 * row. Exit code 2 means too few arguments, 1 that no schema was found, and 0 success.
 */
using System;
using TNM8_Staging;

// A registry program's use of TNM8_Staging: versions, schema counts, the schema ID of a case,
// and that schema's SSDIs and tables.
// Usage: dotnet run --project example -- ALGORITHM SITE HISTOLOGY BEHAVIOR [DISCRIMINATOR1]
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.WriteLine("usage: ALGORITHM SITE HISTOLOGY BEHAVIOR [DISCRIMINATOR1]");
            return 2;
        }

        TNM8_Stage stage = new TNM8_Stage();

        string libVersion, baseVersion;
        stage.GetVersion(out libVersion, out baseVersion);
        Console.WriteLine("TNM8_Staging " + libVersion + ", native library " + baseVersion);
        Console.WriteLine("AJCC: " + stage.GetAJCCVersion() + "; SEER: " + stage.GetSEERVersion());
        Console.WriteLine("Schemas: tnm " + stage.NumSchemas("tnm") + ", eod " + stage.NumSchemas("eod"));

        string algorithm = args[0];
        string discriminator1 = args.Length > 4 ? args[4] : "";
        ErrorCode errorCode;
        // Sex, age and the second discriminator are passed empty, and the first discriminator is
        // empty too unless a fifth argument was given.
        string schemaID = stage.GetSchemaID(algorithm, args[1], args[2], args[3], "", "", discriminator1, "", out errorCode);
        Console.WriteLine("Schema ID: " + schemaID + " (" + errorCode + ")");

        Schema schema = stage.GetSchemaByID(algorithm, schemaID);
        if (schema == null)
            return 1;

        Console.WriteLine("SSDIs: " + string.Join(", ", stage.GetSSDIs(algorithm, schemaID)));
        foreach (SchemaTable table in schema.Tables)
        {
            Console.WriteLine();
            Console.WriteLine(table.ID + ": " + table.Title);
            foreach (var row in table.Data)
                Console.WriteLine("  " + string.Join(" | ", row));
        }

        return 0;
    }
}
