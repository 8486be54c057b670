/*
 * Reads the chosen folder into a tree where a file's size is its length and a folder's is the sum
 * of its contents, and shows it in three charts side by side. The sunburst walks the whole tree
 * through FolderItem and ItemEnumerator, the bar chart gets one value per direct entry of the
 * folder, and the line chart gets one point per file anywhere below it. Each chart sends its
 * events to its own ConsoleSink, and the bar and line charts get all their values before EndEdit
 * is called on each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jam.UI.Charting;
using Jam.UI.Charting.Events;

namespace Jam.UI.Charting.Example
{
    /// <summary>
    /// Does a host's part: shows the three charts of a folder and writes their events to standard
    /// output.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] pArgs)
        {
            // The first argument names the folder; with none, the current directory is charted.
            var lFolder = new DirectoryInfo(pArgs.Length > 0 ? pArgs[0] : Directory.GetCurrentDirectory());
            // The whole tree below the folder is read here, once, so later changes on disk are not
            // seen by the charts.
            var lRoot = new FolderItem(lFolder);
            var lBar = new BarChart { Dock = DockStyle.Fill, Events = new ConsoleSink("bar") };
            var lLine = new LineChart { Dock = DockStyle.Fill, Events = new ConsoleSink("line") };
            var lSunburst = new SunburstChart { Dock = DockStyle.Fill, Events = new ConsoleSink("sunburst") };

            lSunburst.UpdateChart(lRoot);
            var lEntries = lRoot.Children;
            // One bar per direct entry, in name order: X is the entry's position and Y its size in
            // bytes, so a folder holding files of 10 and 20 bytes gives a bar of 30.
            for (int lIndex = 0; lIndex < lEntries.Count; lIndex++)
                lBar.AddValue(lEntries[lIndex].Value, lIndex, lEntries[lIndex].Caption, 0);
            lBar.EndEdit();
            // Every file in every subfolder becomes one point: Y is its length, and X is the Unix
            // seconds of its last write, taken from the UTC time.
            foreach (var lFile in lFolder.EnumerateFiles("*", SearchOption.AllDirectories))
                lLine.AddValue(lFile.Length, new DateTimeOffset(lFile.LastWriteTimeUtc).ToUnixTimeSeconds(), lFile.Name, 0);
            lLine.EndEdit();

            // Three columns of a third each and one row of full height hold the three charts.
            var lLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
            lLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            for (int lColumn = 0; lColumn < 3; lColumn++)
                lLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
            lLayout.Controls.Add(lBar, 0, 0);
            lLayout.Controls.Add(lLine, 1, 0);
            lLayout.Controls.Add(lSunburst, 2, 0);
            var lForm = new Form { Text = lFolder.FullName, Width = 1500, Height = 600 };
            lForm.Controls.Add(lLayout);
            // Blocks until the form is closed.
            Application.Run(lForm);
        }
    }

    /// <summary>
    /// A folder or file of the tree: its name, its size in bytes (a folder's is the sum of what
    /// it holds) and its entries.
    /// </summary>
    internal class FolderItem : ISunburstItem
    {
        /// <summary>
        /// A folder's contents are read recursively here, with the children sorted by name, so an
        /// empty folder ends with no children and a Value of 0.
        /// </summary>
        public FolderItem(FileSystemInfo pEntry)
        {
            Caption = pEntry.Name;
            var lFolder = pEntry as DirectoryInfo;
            Children = lFolder == null ? new List<FolderItem>()
                : lFolder.EnumerateFileSystemInfos().OrderBy(e => e.Name).Select(e => new FolderItem(e)).ToList();
            Value = lFolder == null ? ((FileInfo)pEntry).Length : Children.Sum(e => e.Value);
        }

        public List<FolderItem> Children { get; }
        public bool HasChildren => Children.Count > 0;
        public double Value { get; }
        public string Caption { get; }
        public IntPtr Item => IntPtr.Zero;
        public long Color => 0;
        /// <summary>
        /// Each call makes a new enumerator over the same Children list, starting before its first
        /// item.
        /// </summary>
        public ISunburstEnumerator GetEnumerator() => new ItemEnumerator(Children);
    }

    internal class ItemEnumerator : ISunburstEnumerator
    {
        private readonly List<FolderItem> fItems;
        /// <summary>
        /// With -1 the position is before the first item, so the first MoveNext moves to index 0,
        /// and on an empty list it returns false at once.
        /// </summary>
        private int fIndex = -1;

        public ItemEnumerator(List<FolderItem> pItems)
        {
            fItems = pItems;
        }

        public ISunburstItem Current => fItems[fIndex];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++fIndex < fItems.Count;
        public void Reset() => fIndex = -1;
        /// <summary>
        /// Returns itself, so a foreach over it goes on from where earlier MoveNext calls left it
        /// rather than from the start.
        /// </summary>
        public ISunburstEnumerator GetEnumerator() => this;
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Writes each event of a chart to standard output in one line; a sunburst hint gets the
    /// hovered item's caption and size as its text.
    /// </summary>
    internal class ConsoleSink : IChartControlEvent
    {
        private readonly string fChart;

        public ConsoleSink(string pChart)
        {
            fChart = pChart;
        }

        public void Click(IJamMouseEvent evt)
        {
            Console.WriteLine("{0} Click: {1} button at {2},{3}, label '{4}', segment {5}, value {6}, outside {7}, double {8}", fChart,
                evt.MouseButton, evt.MouseX, evt.MouseY, evt.Label, evt.SegmentX, evt.SegmentY, evt.Outside, evt.DoubleClicked);
        }

        public void Hint(IJamHintEvent evt)
        {
            // Item is null when the hint is not about a sunburst item, and the chart's own text is
            // then printed unchanged.
            if (evt.Item != null)
                evt.Text = evt.Item.Caption + ": " + evt.Item.Value + " bytes";
            Console.WriteLine("{0} Hint: '{1}', position {2}, value {3}, percent {4}", fChart, evt.Text, evt.Position, evt.YValue, evt.Percentual);
        }

        public void Key(IJamKeyEvent evt)
        {
            Console.WriteLine("{0} Key: {1}, modifiers {2}", fChart, evt.Key, evt.ModifierKeys);
        }

        public void PropertyChanged()
        {
            Console.WriteLine("{0} PropertyChanged", fChart);
        }
    }
}
