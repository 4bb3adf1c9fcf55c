/*
 * Unit checks of Helper and Stats functions that need no running game. They cover time formatting,
 * the text form of int lists, text file writing, list generation, the order check and shuffle,
 * value colours, XML output and stat nodes. Only AddNode touches game state, which the test reads
 * through the log and a private static field.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

public class HelperTests : GameTest
{
    [Theory]
    [InlineData(0, "00:00")]
    [InlineData(59, "00:59")]
    [InlineData(60, "01:00")]
    [InlineData(600, "10:00")]
    [InlineData(671, "11:11")]
    public void TimeStringsPadMinutesAndSeconds(int seconds, string expected)
    {
        // 671 s = 11 × 60 + 11, so both formats give 11:11.
        Assert.Equal(expected, Helper.IntToTime(seconds));
        Assert.Equal(expected, Helper.getTimeString(seconds));
    }

    [Fact]
    public void IntListSerialisesAndParsesBack()
    {
        // Values are joined with '-', and the last check shows that negative values still parse
        // back.
        Assert.Equal("3-0-12", Helper.SerializeIntList(new List<int> { 3, 0, 12 }));
        Assert.Equal(new[] { 3, 0, 12 }, Helper.DeserializeIntList("3-0-12"));
        Assert.Empty(Helper.DeserializeIntList(Helper.SerializeIntList(new List<int>())));
        Assert.Equal(new[] { -3, 4, -5 }, Helper.DeserializeIntList(Helper.SerializeIntList(new List<int> { -3, 4, -5 })));
    }

    [Fact]
    public void WriteToTextFileKeepsEachLine()
    {
        // WriteToTextFile writes under Assets/Resources relative to the working directory, so the
        // test creates that tree first and deletes it afterwards.
        Directory.CreateDirectory("Assets/Resources");
        Helper.WriteToTextFile("<a>\n<b/>\n</a>\n", "helper_test.xml");
        Assert.Equal(new[] { "<a>", "<b/>", "</a>" }, File.ReadAllLines("Assets/Resources/helper_test.xml"));
        Directory.Delete("Assets", true);
    }

    [Fact]
    public void GeneratedListIsOrderedAndShuffleBreaksTheOrder()
    {
        List<int> list = Helper.GenerateIntList(5);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, list);
        Assert.True(Helper.CheckListOrder(list));
        Helper.ShuffleList(list);
        // The test expects the five shuffled items to be out of order but to hold the same values;
        // a single item comes back unchanged.
        Assert.False(Helper.CheckListOrder(list));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, list.OrderBy(x => x));
        Assert.Equal(new[] { 9 }, Helper.ShuffleList(new List<int> { 9 }));
        // Equal neighbours count as ordered.
        Assert.True(Helper.CheckListOrder(new List<int> { 1, 1, 2 }));
        Assert.False(Helper.CheckListOrder(new List<int> { 2, 1 }));
    }

    [Theory]
    [InlineData(0.76f, true, 0f, 1f, 0f)]
    [InlineData(0.75f, true, 0.92f, 0.74f, 0.35f)]
    [InlineData(0.5f, true, 1f, 0.39f, 0f)]
    [InlineData(0.25f, true, 1f, 0f, 0f)]
    [InlineData(0.76f, false, 1f, 0f, 0f)]
    [InlineData(0.75f, false, 1f, 0.39f, 0f)]
    [InlineData(0.5f, false, 0.92f, 0.74f, 0.35f)]
    [InlineData(0.25f, false, 0f, 1f, 0f)]
    public void ColorByValueBandsBothWays(float value, bool higherBetter, float r, float g, float b)
    {
        Color c = Helper.ColorByValue(value, higherBetter);
        Assert.Equal((r, g, b), (c.r, c.g, c.b));
    }

    [Fact]
    public void XmlToStringWritesTheDocument()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<stats><A>1</A></stats>");
        Assert.EndsWith("<stats><A>1</A></stats>", Helper.XmlToString(doc));
    }

    [Fact]
    public void AddNodeAppendsToTheStatDocument()
    {
        Stats.AddNode("HELPER_A", "1");
        Stats.AddNode("HELPER_B", "2");
        Assert.Contains("Add node:HELPER_A=1", log.ToString());
        Assert.Contains("Add node:HELPER_B=2", log.ToString());
        // xmlStats is private and static, so the test reads it by reflection.
        string xml = (string)typeof(Stats).GetField("xmlStats", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.EndsWith("<HELPER_A>1</HELPER_A><HELPER_B>2</HELPER_B></stats>", xml);
    }
}
