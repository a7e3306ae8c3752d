// Stand-in for Microcharts and Microcharts.Forms: a chart holds its entries and a ChartView holds the
// chart; nothing is drawn.
using System;
using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; }
        public SKColor TextColor { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; }
        public TimeSpan AnimationDuration { get; set; }
        public float LabelTextSize { get; set; }
        public SKColor LabelColor { get; set; }
        public SKTypeface Typeface { get; set; }
    }

    public class BarChart : Chart
    {
    }
}

namespace Microcharts.Forms
{
    public class ChartView : View
    {
        public Chart Chart { get; set; }
    }
}
