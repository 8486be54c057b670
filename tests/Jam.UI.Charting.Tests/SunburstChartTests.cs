/*
 * Tests that SunburstChart turns a tree of ISunburstItem nodes into rings, one doughnut series per
 * level, sends hover hints through an event sink and places the rings the same way on a repeat
 * update. Node and Enumerator form a small test tree: each node hands out a new Enumerator over
 * its child list, and the chart walks that list by index. The tests then read the inner chart's
 * series, points, colours and chart areas, and they hover over found positions to check the hints
 * and the hint label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace Jam.UI.Charting.Tests
{
    public class SunburstChartTests
    {
        /// <summary>
        /// A host's tree item.
        /// </summary>
        private class Node : ISunburstItem
        {
            private readonly List<ISunburstItem> fChildren;

            public Node(string pCaption, double pValue, params Node[] pChildren)
            {
                Caption = pCaption;
                Value = pValue;
                // A node built without children gets an empty list, so HasChildren is false and it
                // counts as a leaf.
                fChildren = pChildren.ToList<ISunburstItem>();
            }

            public bool HasChildren => fChildren.Count > 0;
            public double Value { get; }
            public string Caption { get; }
            /// <summary>
            /// Item and Color return fixed zeros, so the tests rely only on caption, value and
            /// children.
            /// </summary>
            public IntPtr Item => IntPtr.Zero;
            public long Color => 0;
            public ISunburstEnumerator GetEnumerator() => new Enumerator(fChildren);
        }

        private class Enumerator : ISunburstEnumerator
        {
            private readonly List<ISunburstItem> fItems;
            /// <summary>
            /// Starting at -1 makes the first MoveNext land on index 0; reading Current before that
            /// makes the list indexer throw.
            /// </summary>
            private int fIndex = -1;

            public Enumerator(List<ISunburstItem> pItems) { fItems = pItems; }

            public bool MoveNext() => ++fIndex < fItems.Count;
            public ISunburstItem Current => fItems[fIndex];
            object IEnumerator.Current => Current;
            public void Reset() { fIndex = -1; }
            /// <summary>
            /// Returns itself, so once one pass reaches the end a second pass yields nothing unless
            /// Reset is called.
            /// </summary>
            public ISunburstEnumerator GetEnumerator() => this;
            public void Dispose() { }
        }

        [Fact]
        public void UpdateChartDrawsOneRingPerLevelAndHoverSendsTheItem()
        {
            var lLeaf = new Node("a1", 60);
            var lFolder = new Node("a", 60, lLeaf);
            var lFile = new Node("b", 40);
            // OnHint rewrites each hint's text from the hovered node's caption, and the chart's
            // label is expected to show that rewritten text.
            var lSink = new EventSink { OnHint = e => e.Text = ((Node)e.Item).Caption + " hovered" };
            var lChart = ChartHost.Show(new SunburstChart(), lSink);
            lChart.DetailLevel = 4;

            lChart.UpdateChart(new Node("root", 100, lFolder, lFile));

            var lSeries = ChartHost.Inner(lChart).Series;
            // Ring 0 holds the root, ring 1 holds a and b, rings 2 and 3 hold a1 plus a filler for
            // b, and ring 4 stays empty because the tree is only three levels deep.
            Assert.Equal(new[] { 1, 2, 2, 2, 0 }, lSeries.Take(5).Select(e => e.Points.Count));
            Assert.Equal(SeriesChartType.Doughnut, lSeries[1].ChartType);
            // b is a leaf on ring 1: rings 2 and 3 hold one transparent point for it.
            Assert.Equal(Color.Transparent, lSeries[2].Points[1].Color);
            Assert.Same(lSeries[2].Points[1], lSeries[3].Points[1]);

            var lInner = ChartHost.Inner(lChart);
            // ChartHost.Find gives a position whose hit falls on ring 1, here the folder a.
            var lOnFolder = ChartHost.Find(lChart, lInner.Height / 2, e => e.Series == lSeries[1], lInner.Width / 2);
            ChartHost.Hover(lChart, lOnFolder);

            // The hint carries the hovered node itself as Item and the node's value as YValue.
            Assert.Same(lFolder, lSink.Hints.Single().Item);
            Assert.Equal(60, lSink.Hints[0].YValue);
            Assert.Equal("a hovered", lChart.Controls.OfType<Label>().Single().Text);

            // Moving on to b takes the red border from a; leaving and coming back to b shows b again.
            var lOnFile = ChartHost.Find(lChart, lInner.Height / 2, e => e.Series == lSeries[1] && e.PointIndex == 1);
            ChartHost.Hover(lChart, lOnFile);
            Assert.Equal(Color.Red, lSeries[1].Points[1].BorderColor);
            Assert.NotEqual(Color.Red, lSeries[1].Points[0].BorderColor);
            // A point near the corner lies off every ring, so the label is cleared to an empty
            // string.
            ChartHost.Hover(lChart, new Point(2, 2));
            Assert.Equal("", lChart.Controls.OfType<Label>().Single().Text);
            ChartHost.Hover(lChart, lOnFile);
            // Coming back to b after leaving the rings raises a fresh hint, so b appears twice.
            Assert.Equal(new[] { "a", "b", "b" }, lSink.Hints.Select(e => ((Node)e.Item).Caption));
            Assert.Equal("b hovered", lChart.Controls.OfType<Label>().Single().Text);

            // A client's detail level above the ten rings draws the first ten levels.
            var lDeep = new Node("level 12", 1);
            // Builds a chain of twelve levels from "level 1" down to "level 12", one node per
            // level.
            for (int lLevel = 11; lLevel > 0; lLevel--)
                lDeep = new Node("level " + lLevel, 1, lDeep);
            lChart.DetailLevel = 12;
            lChart.UpdateChart(lDeep);
            // Each series keeps exactly one point, so levels past the last ring are dropped rather
            // than added.
            Assert.All(ChartHost.Inner(lChart).Series, e => Assert.Single(e.Points));
        }

        [Fact]
        public void SecondUpdateChartPlacesTheRingsAsTheFirst()
        {
            var lRoot = new Node("root", 100, new Node("alpha", 40, new Node("a1", 30), new Node("a2", 10)), new Node("beta", 60));
            var lChart = ChartHost.Show(new SunburstChart());
            // Copies each area's position into a RectangleF, so the first layout can be compared
            // after the second update.
            Func<RectangleF[]> lAreas = () => ChartHost.Inner(lChart).ChartAreas
                .Select(e => new RectangleF(e.Position.X, e.Position.Y, e.Position.Width, e.Position.Height)).ToArray();

            lChart.UpdateChart(lRoot);
            var lFirst = lAreas();
            lChart.UpdateChart(lRoot);

            // This three-level tree lays out eleven chart areas.
            Assert.Equal(11, lFirst.Length);
            Assert.Equal(lFirst, lAreas());
        }
    }
}
