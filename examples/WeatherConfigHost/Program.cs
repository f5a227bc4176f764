// Does the configuration tool's part for the weather-forecast settings page:
//   WeatherConfigHost [project.xml] [Name=value ...]
// Name is the property a grid field is bound to; a list field takes an item's text or position (from 0).
using System;
using System.IO;
using de.oblavio_ha.config_framework;
using plugin_weatherforecast;

class Program
{
    static int Main(string[] args)
    {
        CConfigWeatherForecast plugin = new CConfigWeatherForecast();
        plugin.Init("de", null, new CPluginImageManager());
        // Every argument without '=' is loaded as a project file, in the order given.
        foreach (string arg in args)
        {
            if (!arg.Contains("="))
                plugin.LoadFromArray(File.ReadAllBytes(arg));
        }

        CGridFields grid = new CGridFields();
        plugin.OnSelectNode(grid);
        foreach (CGridField field in grid.Fields)
        {
            Console.Write(field.PropertyName + ": " + field.Caption + " = " + field.Value);
            if (field is CGridFieldList list)
                Console.Write("   [" + string.Join(" | ", list.Items) + "]");
            Console.WriteLine();
        }

        // Assignments run after the listing, so the printed values are those before any change.
        foreach (string arg in args)
        {
            int eq = arg.IndexOf('=');
            if (eq < 0)
                continue;
            // Only the first '=' splits, so a value may itself contain '='.
            string name = arg.Substring(0, eq), text = arg.Substring(eq + 1);
            CGridField field = grid.Fields.Find(f => f.PropertyName == name);
            if (field == null)
            {
                Console.Error.WriteLine("no field bound to " + name);
                return 1;
            }
            if (field is CGridFieldList list)
            {
                // Item text is matched first and position only as fallback: with items Off and On,
                // "On" and "1" both select On unless an item's text is "1".
                object item = Array.Find(list.Items, i => i.ToString() == text);
                if (item == null && int.TryParse(text, out int pos) && pos >= 0 && pos < list.Items.Length)
                    item = list.Items[pos];
                if (item == null)
                {
                    Console.Error.WriteLine(name + " offers no item " + text);
                    // An unknown name or item ends with exit code 1 before anything is saved.
                    return 1;
                }
                field.Value = item;
            }
            else
                field.Value = text;
        }

        plugin.SaveToArray(out byte[] data);
        // A null result gives exit code 1; otherwise the saved bytes are printed as text and the
        // exit code is 0.
        if (data == null)
            return 1;
        Console.WriteLine(new StreamReader(new MemoryStream(data)).ReadToEnd());
        return 0;
    }
}
