// The config converter: turns the readable tables (Tables/<table>.json, a JSON array of rows of the
// WJExcelDataClass row types) into the BinaryFormatter files that DataManager.LoadAll reads
// (Resources/BinConfigData/<table>.bytes). Usage: Converter <tables folder> <output folder>
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using WJExcelDataClass;

static class Program
{
    static int Main(string[] args)
    {
        Directory.CreateDirectory(args[1]);
        var options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        foreach (string file in Directory.GetFiles(args[0], "*.json"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Type tableType = typeof(map).Assembly.GetType("WJExcelDataClass." + name);
            Type rowType = typeof(map).Assembly.GetType("WJExcelDataClass." + name + "Item");
            if (tableType == null || rowType == null) { Console.Error.WriteLine("no table class for " + file); return 1; }
            object table = Activator.CreateInstance(tableType);
            var dict = (IDictionary)tableType.GetField("Dict").GetValue(table);
            foreach (object row in (IList)JsonSerializer.Deserialize(File.ReadAllText(file), rowType.MakeArrayType(), options))
                dict.Add(rowType.GetField("id").GetValue(row), row);
#pragma warning disable SYSLIB0011
            using (FileStream fs = File.Create(Path.Combine(args[1], name + ".bytes")))
                new BinaryFormatter().Serialize(fs, table);
#pragma warning restore SYSLIB0011
        }
        return 0;
    }
}
