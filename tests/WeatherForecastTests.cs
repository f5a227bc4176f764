/*
 * Runs the weather-forecast plug-in as the configuration tool would. xUnit makes a new instance
 * for every test, so the constructor gives each test a freshly initialised plug-in and a grid
 * filled by OnSelectNode. The tests set grid field values or call LoadFromArray, then read back
 * the plug-in's properties or the XML that SaveToArray writes. Load and save errors are read from
 * Console.Error rather than caught as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using de.oblavio_ha.config_framework;
using plugin_weatherforecast;
using Xunit;

// The weather-forecast settings page driven as the configuration tool drives it, through the tool's stand-in.
public class WeatherForecastTests
{
    private readonly CConfigWeatherForecast myPlugin = new CConfigWeatherForecast();
    private readonly CGridFields myGrid = new CGridFields();

    public WeatherForecastTests()
    {
        // Initialised with German as the default language, no configuration XML and an empty image
        // store.
        myPlugin.Init("de", null, new CPluginImageManager());
        // Fills myGrid.Fields, which Field and Items search.
        myPlugin.OnSelectNode(myGrid);
    }

    private CGridField Field(string _property)
    {
        // Single throws if no field, or more than one, is bound to the property.
        return myGrid.Fields.Single(f => f.PropertyName == _property);
    }

    private static string[] Items(CGridField _field)
    {
        // The cast fails for fields that are not option lists; items are compared by their text.
        return ((CGridFieldList)_field).Items.Select(i => i.ToString()).ToArray();
    }

    private void Load(string _xml)
    {
        // Encoded as UTF-8 because the project XML carries the degree sign.
        myPlugin.LoadFromArray(Encoding.UTF8.GetBytes(_xml));
    }

    private static string CaptureError(Action _action)
    {
        TextWriter old = Console.Error;
        StringWriter error = new StringWriter();
        Console.SetError(error);
        // The writer is put back in finally, so later tests write to the real stream even if the
        // action throws.
        try { _action(); }
        finally { Console.SetError(old); }
        return error.ToString();
    }

    [Fact]
    public void InitOffersTheOptionLists()
    {
        // Entries beginning with # are item texts that stay as keys.
        Assert.Equal(new[] { "#1-3_interval_off", "30 min", "1 h", "2 h", "6 h", "12 h", "24 h" }, Items(Field("Interval")));
        Assert.Equal(new[] { "°C", "°F" }, Items(Field("TemperatureUnit")));
        Assert.Equal(new[] { "km/h", "mph", "Bft", "m/s", "kn" }, Items(Field("WindSpeedUnit")));
        Assert.Equal(new[] { "#1-3_iconSet_s1", "#1-3_iconSet_s2" }, Items(Field("IconSet")));
    }

    [Fact]
    public void OnSelectNodeBindsTheFieldsToTheProperties()
    {
        // Equal compares the sequence, so the grid order of the fields matters too.
        Assert.Equal(new[] { "PortalID", "Interval", "TemperatureUnit", "WindSpeedUnit", "IconSet" }, myGrid.Fields.Select(f => f.PropertyName));
        Assert.IsType<CGridFieldStandard>(Field("PortalID"));
        Assert.Equal("#1-3_portalID", Field("PortalID").Caption);

        // Setting a field's value writes straight through to the bound plug-in property.
        Field("PortalID").Value = "4711";
        CGridFieldList wind = (CGridFieldList)Field("WindSpeedUnit");
        wind.Value = wind.Items[2];
        Assert.Equal("4711", myPlugin.PortalID);
        // The property receives the very item object from the list, not a copy or its text.
        Assert.Same(wind.Items[2], myPlugin.WindSpeedUnit);
    }

    [Fact]
    public void LoadFromArraySetsTheProperties()
    {
        // The interval attribute counts minutes: 360 loads as the "6 h" option.
        Load("<project portalID='4711' interval='360' temperatureUnit='°F' windSpeedUnit='kn' iconSet='s2'/>");

        Assert.Equal("4711", myPlugin.PortalID);
        Assert.Equal("360", myPlugin.Interval.GetInterval());
        // Loading also updates the value of the grid field that is already shown.
        Assert.Equal("6 h", Field("Interval").Value.ToString());
        Assert.Equal("°F", myPlugin.TemperatureUnit.ToString());
        Assert.Equal("kn", myPlugin.WindSpeedUnit.ToString());
        Assert.Equal("s2", myPlugin.IconSet.Name);
    }

    [Fact]
    public void SaveToArrayWritesTheProject()
    {
        // A plug-in that has loaded nothing saves interval 0, °C, km/h and icon set s1.
        myPlugin.SaveToArray(out byte[] fresh);
        XElement defaults = XElement.Load(new MemoryStream(fresh));
        Assert.Equal("0", (string)defaults.Attribute("interval"));
        Assert.Equal("°C", (string)defaults.Attribute("temperatureUnit"));
        Assert.Equal("km/h", (string)defaults.Attribute("windSpeedUnit"));
        Assert.Equal("s1", (string)defaults.Attribute("iconSet"));

        Load("<project portalID='4711' interval='30' temperatureUnit='°C' windSpeedUnit='mph' iconSet='s1'/>");
        CGridFieldList interval = (CGridFieldList)Field("Interval");
        // Items[6] is "24 h", saved below as 1440; the loaded value 30 is thereby replaced.
        interval.Value = interval.Items[6];

        myPlugin.SaveToArray(out byte[] data);

        XElement project = XElement.Load(new MemoryStream(data));
        Assert.Equal("project", project.Name.LocalName);
        // The server and portal URL are written by the plug-in itself, since the loaded XML has
        // neither.
        Assert.Equal("http://homeserver.example/dienste/wetter.xml", (string)project.Attribute("server"));
        Assert.Equal("http://registrierung.example/wetter", (string)project.Attribute("portalUrl"));
        Assert.Equal("4711", (string)project.Attribute("portalID"));
        Assert.Equal("1440", (string)project.Attribute("interval"));
        Assert.Equal("°C", (string)project.Attribute("temperatureUnit"));
        Assert.Equal("mph", (string)project.Attribute("windSpeedUnit"));
        Assert.Equal("s1", (string)project.Attribute("iconSet"));
    }

    [Fact]
    public void TheOtherPluginMembersGiveTheirFixedAnswers()
    {
        CPluginListItems children = myPlugin.GetChilds();
        Assert.False(children.Sort);
        Assert.Null(myPlugin.CreateChild());
        Assert.False(myPlugin.DeleteChild(new CPluginListItem()));
        Assert.False(myPlugin.CanAddChilds() || myPlugin.CanDeleteChilds() || myPlugin.CanMoveChilds());

        List<CPluginLink> links = new List<CPluginLink>();
        myPlugin.GetLinks(ref links);
        Assert.Empty(links);
        List<CPluginErrorItem> errors = new List<CPluginErrorItem>();
        Assert.True(myPlugin.Validate(ref errors));
        Assert.Empty(errors);

        Assert.Equal("html/index.htm", myPlugin.GetHelpTopic());
        // No drop is accepted for this object and field id.
        Assert.False(myPlugin.CanDrop(default(DragDropDestination), new CHsBase(), 300));
        Assert.Null(myPlugin.DropOverList(new CHsBase()));
    }

    [Fact]
    public void MissingAttributesGiveTheDefaults()
    {
        Load("<project/>");

        // A missing portal id stays null rather than becoming an empty string.
        Assert.Null(myPlugin.PortalID);
        Assert.Equal("0", myPlugin.Interval.GetInterval());
        Assert.Equal("#1-3_interval_off", myPlugin.Interval.ToString());
        Assert.Equal("°C", myPlugin.TemperatureUnit.ToString());
        Assert.Equal("km/h", myPlugin.WindSpeedUnit.ToString());
        Assert.Equal("s1", myPlugin.IconSet.Name);
    }

    [Fact]
    public void ErrorsAreLoggedNotThrown()
    {
        // The unclosed tag makes loading fail; the message goes to Console.Error with the method
        // name as prefix, and no exception escapes.
        string loadError = CaptureError(() => Load("<project portalID='4711'"));
        Assert.StartsWith("LoadFromArray: ", loadError);
        // A null interval makes saving fail.
        myPlugin.Interval = null;

        byte[] data = new byte[0];
        string saveError = CaptureError(() => myPlugin.SaveToArray(out data));
        Assert.StartsWith("SaveToArray: ", saveError);
        // The output starts as an empty array, so null shows that SaveToArray assigned it on
        // failure.
        Assert.Null(data);
    }
}
