/*
 * Checks the container's helper classes against fixed inputs. Translation, keyboard and log tests
 * read real files: the storage tree copied next to the test assembly, and a temporary folder. The
 * queue, URL, calendar and chart tests build their objects in memory. CTranslate and CLog keep
 * their settings in static members, so a language code or log path set here stays in force for
 * every later call in the process.
 */
using System;
using System.IO;
using System.Xml;
using dalnetix;
using dalnetix.Core.Util;
using dalnetix.UI.Module;
using Selsatia;
using Xunit;

// Rules of the container that run without WPF, through the container's own classes,
// on the data files of the container's example (examples/GPContainerHost/storage).
public class ContainerTests
{
    /// <summary>
    /// Resolves a path inside the "storage" folder beside the test assembly, so the example's data
    /// files must be copied to the build output.
    /// </summary>
    private static string Storage(string _path)
    {
        return Path.Combine(AppContext.BaseDirectory, "storage", _path);
    }

    [Fact]
    public void TranslationsOfAllFilesInTheLanguageOfTheMap()
    {
        // Both language files are read into the same static table before any lookup.
        CTranslate.readTransData(File.OpenRead(Storage("framework/language.xml")));
        CTranslate.readTransData(File.OpenRead(Storage("client/language.xml")));

        // The static language code selects which column translate reads, so it is set before each
        // check.
        CTranslate._langCode = "en";
        Assert.Equal("Mon", CTranslate.translate("#mo"));
        CTranslate._langCode = "de";
        Assert.Equal("Mo", CTranslate.translate("#mo"));
        // Only proves that some loaded file has a German entry for this key.
        Assert.NotEqual("#chart.7d", CTranslate.translate("#chart.7d"));
        // An unknown key comes back unchanged, so a missing translation shows the key itself.
        Assert.Equal("#no.such.key", CTranslate.translate("#no.such.key"));
    }

    [Fact]
    public void KeyboardLayoutPagesGiveTheKeysTexts()
    {
        CTastaturLayout layout = new CTastaturLayout();
        XmlReader xml = XmlReader.Create(Storage("framework/keyboard/latin.xml"));
        // Moves the reader onto the root element before load gets it.
        xml.MoveToContent();
        layout.load(xml);

        // Page 0 holds the plain letters and page 1 the shifted ones; key 1 is q on both.
        Assert.Equal("q", layout.getPage(0).getText(1));
        Assert.Equal("Q", layout.getPage(1).getText(1));
        Assert.Equal("ä", layout.getPage(2).getText(11));
        Assert.Null(layout.getPage(0).getText(CTastatur.keyCapsLock));
        // Asking for a page the layout does not have gives null rather than an exception.
        Assert.Null(layout.getPage(4));
    }

    [Fact]
    public void QueueGivesTheLowestPriorityNumberFirst()
    {
        // Priorities 3, 1, 2 are tagged with positions 1, 2, 3, so lowest priority first must give
        // positions 2, 3, 1.
        QuadQueue queue = new QuadQueue();
        queue.enqueue(null, 3, 60, 1);
        queue.enqueue(null, 1, 60, 2);
        queue.enqueue(null, 2, 60, 3);

        int pos;
        queue.dequeue(out pos);
        Assert.Equal(2, pos);
        queue.dequeue(out pos);
        Assert.Equal(3, pos);
        queue.dequeue(out pos);
        Assert.Equal(1, pos);
        // On an empty queue, dequeue gives null and sets pos to 0.
        Assert.Null(queue.dequeue(out pos));
        Assert.Equal(0, pos);
    }

    [Fact]
    public void CheckLeaseDropsTheRequestsWhoseLeaseIsOver()
    {
        QuadQueue queue = new QuadQueue();
        // A lease of -1 counts as already over, so checkLease drops this entry and leaves count at
        // 1.
        queue.enqueue(null, 1, -1, 1);
        queue.enqueue(null, 2, 60, 2);

        queue.checkLease();

        Assert.Equal(1, queue.count);
        int pos;
        queue.dequeue(out pos);
        Assert.Equal(2, pos);
    }

    [Fact]
    public void CameraPictureUrlIsRelativeToTheStorage()
    {
        // A null host callback is enough here. Ids 3 and 17 become the last two path segments, in
        // order, with backslash separators.
        Uri url = new GPCallback(null).buildCamArchPicUrl(3, 17);

        Assert.False(url.IsAbsoluteUri);
        Assert.Equal("plugins\\camarch\\pic\\3\\17", url.OriginalString);
    }

    [Theory]
    [InlineData(2021, 1, 3, 53)]
    [InlineData(2021, 1, 4, 1)]
    [InlineData(2024, 12, 30, 1)]
    [InlineData(2026, 12, 10, 50)]
    public void CalendarWeeksFollowIso8601(int year, int month, int day, int week)
    {
        Assert.Equal(week, DateUtils.GetCalendarWeek(new DateTime(year, month, day)).Week);
    }

    [Fact]
    public void ChartWithoutTimespanOrTypeKeepsTheDailyDefaults()
    {
        // The element has neither a timespan nor a type attribute, so only the constructor's
        // defaults can fill them.
        XmlReader xml = XmlReader.Create(new StringReader("<chart name='#chart.7d' id='7d'> </chart>"));
        xml.MoveToContent();

        ChartDetailData chart = new ChartDetailData(xml);

        Assert.Equal(1440, chart.TimeSpan);
        Assert.Equal("D", chart.Type);
    }

    [Fact]
    public void LogWritesErrorsAndInfosToTheirFiles()
    {
        // A fresh folder per run keeps the asserts from reading lines left by earlier runs.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        CLog.init(Path.Combine(dir, "error.log"), Path.Combine(dir, "info.log"));

        CLog.logError("BAR-CHART", new InvalidOperationException("no archive"));
        CLog.logInfo("QUAD", "Reload BarChart");

        Assert.Contains("no archive", File.ReadAllText(Path.Combine(dir, "error.log")));
        Assert.Contains("Reload BarChart", File.ReadAllText(Path.Combine(dir, "info.log")));
        // The error must reach only error.log, not info.log as well.
        Assert.DoesNotContain("no archive", File.ReadAllText(Path.Combine(dir, "info.log")));
        Directory.Delete(dir, true);
    }
}
