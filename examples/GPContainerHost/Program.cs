// The native host's part (the Qt application and its C++/CLI bridge in the product): it starts the container,
// answers its callbacks from the storage/ folder beside this program and acts as the bus and the datalogger.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml;
using Selsatia;

namespace GPContainerHost
{
    static class Program
    {
        static readonly string storage = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "storage");
        static readonly Dictionary<int, double> bus = new Dictionary<int, double>();
        static GPContainer container;

        [STAThread]
        static void Main(string[] args)
        {
            string language = args.Length > 0 ? args[0] : "de";
            Application app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            Window window = new Window { Title = "GPContainerHost", SizeToContent = SizeToContent.WidthAndHeight,
                                         ResizeMode = ResizeMode.NoResize, Content = new Border { Width = 800, Height = 480 } };
            // The window is shown before createCanvas because WindowInteropHelper.Handle stays
            // zero until the window's native handle exists.
            window.Show();

            // The callbacks are assigned before container.init(), and the bus is filled from
            // tags.csv before any plugin can register an observer.
            container = new GPContainer("panel", "config.xml");
            GPCallback cb = container._callback;
            // The id argument is ignored, so plugins share one storage tree; a missing file yields
            // null instead of an exception.
            cb.LoadFile = (id, path) => { string file = StoragePath(path); return File.Exists(file) ? File.ReadAllBytes(file) : null; };
            cb.logDebug = Console.WriteLine;
            cb.runtimeLang = () => language;
            // User data is written to userdata/<object>, the path the instance loop reads at
            // startup, so saved data returns on the next run.
            cb.SaveFile = (objectName, data) => WriteFile("userdata/" + objectName, data);
            cb.SetSnapshot = data => WriteFile("snapshot.bmp", data);
            cb.SendBroadcastMsg = (msg, value) =>
            {
                Console.WriteLine("broadcast " + msg + " = " + value);
                // For this message the value is a plugin id: "3" shows the container and then
                // plugin 3, while a non-numeric value makes int.Parse throw.
                if (msg == "_CGP_SHOW_")
                {
                    container.showContainer();
                    container.showPlugin(int.Parse(value));
                }
            };
            cb.DataloggerChannelData = Datalogger;
            // Each line is "tag;value" with a decimal point regardless of culture; a line without
            // ';' throws, and a later line for the same tag overwrites an earlier one.
            foreach (string line in File.ReadAllLines(StoragePath("tags.csv")))
                bus[int.Parse(line.Split(';')[0])] = double.Parse(line.Split(';')[1], CultureInfo.InvariantCulture);
            // Registering for a tag the bus already holds echoes its current value at once;
            // unknown tags stay silent until something writes them.
            cb.RegisterKNXObserver = tag => { if (bus.ContainsKey(tag)) Echo(tag, bus[tag]); };
            cb.WriteTagDouble = Echo;
            // A nonzero current value toggles to 0, otherwise the given value is written: with
            // bus[5] = 1, toggling with 1 gives 0 and the next toggle gives 1.
            cb.ToggleTagDouble = (tag, value) => Echo(tag, bus.ContainsKey(tag) && bus[tag] != 0 ? 0 : value);
            // String writes go to the observers with 0 as the number and are not kept in the bus.
            cb.WriteTagString = (tag, text) => container.notifyObservers(tag, 0, text);

            container.init();
            XmlDocument instances = new XmlDocument();
            instances.Load(StoragePath("instances.xml"));
            foreach (XmlElement item in instances.DocumentElement.SelectNodes("instance"))
            {
                string objectName = item.GetAttribute("object");
                // Project data comes from the instance's project attribute and user data from
                // userdata/<object>, which is null if nothing was saved yet.
                container.loadPlugin(item.GetAttribute("title"), objectName, item.GetAttribute("class"), item.GetAttribute("type"),
                                     item.GetAttribute("master"), cb.LoadFile("", item.GetAttribute("project")), cb.LoadFile("", "userdata/" + objectName));
            }
            container.initPlugins();
            container.createCanvas(new WindowInteropHelper(window).Handle, new System.Drawing.Rectangle(0, 0, 800, 480));
            container.showContainer();
            app.Run(window);
        }

        static string StoragePath(string path)
        {
            return Path.Combine(storage, path.Replace('\\', '/'));
        }

        static void WriteFile(string path, byte[] data)
        {
            string file = StoragePath(path);
            // The target folder, such as userdata/, is created first because WriteAllBytes fails
            // when the directory is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
        }

        // the bus: keeps the value (tags.csv holds "tag;value" lines of the values it starts with)
        // and echoes it to the container's observers
        static void Echo(int tag, double value)
        {
            bus[tag] = value;
            // Observers get the number and its invariant text, so 21.5 arrives as "21.5" in every
            // culture.
            container.notifyObservers(tag, value, value.ToString(CultureInfo.InvariantCulture));
        }

        // the datalogger: datalog/<archive>.csv holds "hours before now;value" lines; each block of the period
        // "dd.MM.yyyy HH:mm:ss/dd.MM.yyyy HH:mm:ss" gives the count, sum, min or max of the values logged in it
        static double[] Datalogger(int archive, string period, string function, int blockCount)
        {
            string file = StoragePath("datalog/" + archive + ".csv");
            // An archive without a file returns null rather than empty blocks.
            if (!File.Exists(file))
                return null;
            string[] times = period.Split('/');
            DateTime start = DateTime.ParseExact(times[0], "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            DateTime end = DateTime.ParseExact(times[1], "dd.MM.yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            // Block width in ticks: a 24-hour period with 24 blocks gives one hour per block.
            double blockTicks = (double)(end - start).Ticks / blockCount;
            List<double>[] blocks = Enumerable.Range(0, blockCount).Select(i => new List<double>()).ToArray();
            DateTime now = DateTime.Now;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(';');
                if (parts.Length != 2)
                    continue;
                // The first field is hours before now: "1.5;20" was logged 90 minutes ago.
                DateTime time = now.AddHours(-double.Parse(parts[0], CultureInfo.InvariantCulture));
                if (time >= start && time < end)
                    blocks[(int)((time - start).Ticks / blockTicks)].Add(double.Parse(parts[1], CultureInfo.InvariantCulture));
            }
            // An empty block yields 0, and any function other than count, sum or min yields the
            // maximum.
            return blocks.Select(values => values.Count == 0 ? 0
                                         : function == "count" ? values.Count
                                         : function == "sum" ? values.Sum()
                                         : function == "min" ? values.Min()
                                         : values.Max()).ToArray();
        }
    }
}
