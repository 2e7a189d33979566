/*
 * Drives a rolling line chart from a DataTable that has one column per series key.
 * InitializeDataBind must run first: it binds the table and creates one chart series per
 * dictionary entry, each reading the column with the same name. On each refresh, UpdateMetrics
 * drops the oldest row and appends one sampled from each entry's source control text.
 * SetChartRange then picks the Y scale, UpdateDisplayLabels refreshes the value labels, and
 * PaintLegendLines draws a colour swatch beside each label.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;

namespace Sydavan.Console.Performance
{
    public class ChartUtilities
    {
        /// <summary>
        /// SetChartRange uses this value as the fixed X axis maximum.
        /// </summary>
        private static readonly int s_lengthOfRecordHistory = 100;
        private static readonly int s_timerInterval = 2000;

        public static int LengthOfRecordHistory { get { return s_lengthOfRecordHistory; } }

        public static int TimerInterval { get { return s_timerInterval; } }

        public static void UpdateMetrics(Dictionary<string, DataSeriesConfig> seriesConfig, DataTable dataSource)
        {
            // Removing the oldest row keeps the row count constant. This throws on an empty table,
            // so the table must already hold rows.
            dataSource.Rows.RemoveAt(0);

            DataRow newRow = dataSource.NewRow();
            double value;
            foreach (KeyValuePair<string, DataSeriesConfig> kvPair in seriesConfig)
            {
                value = 0;
                // Unparsable text such as "n/a" stores 0, because TryParse leaves the value at 0
                // on failure. Each key must also name a column of dataSource.
                double.TryParse(kvPair.Value.SourceControl.Text, out value);
                newRow[kvPair.Key] = value;
            }
            dataSource.Rows.Add(newRow);
        }

        
        public static void InitializeDataBind(Dundas.Charting.WinControl.Chart chart, DataTable dataSource, Dictionary<string, DataSeriesConfig> seriesConfig)
        {
            chart.DataSource = dataSource;
            chart.BackColor = chart.Parent.BackColor;
            chart.ChartAreas[0].AxisX.Enabled = AxisEnabled.False;

            //add a data series for each column in our datatable
            foreach (KeyValuePair<string, DataSeriesConfig> kvPair in seriesConfig)
            {
                // The series name and its Y value member are both the key, which ties each series
                // to the table column of that name.
                chart.Series.Add(kvPair.Key);
                chart.Series[kvPair.Key].Type = SeriesChartType.FastLine;
                chart.Series[kvPair.Key].BorderWidth = DataSeriesConfig.PenThickness;
                chart.Series[kvPair.Key].Color = kvPair.Value.LineColor;
                chart.Series[kvPair.Key].ValueMembersY = kvPair.Key;
                chart.Series[kvPair.Key].Enabled = kvPair.Value.InitiallyChecked;
                // Setting the checkbox here keeps it matching the series' initial visibility.
                kvPair.Value.DisplayCheckBox.Checked = kvPair.Value.InitiallyChecked;
            }
        }

        public static void PaintLegendLines(Graphics g, Dictionary<string, DataSeriesConfig> seriesConfig)
        {
            Pen aPen;
            Point aPoint;

            //display a legend
            foreach (KeyValuePair<string, DataSeriesConfig> kvPair in seriesConfig)
            {
                // A new pen is made for each series on every paint, and released once drawn.
                aPen = new Pen(kvPair.Value.LineColor, DataSeriesConfig.PenThickness);

                aPoint = kvPair.Value.DisplayControl.Location;
                // The swatch sits 25 pixels left of the label and 7 pixels below its top. A label
                // at (100, 40) gets a line from (75, 47) to (100, 47).
                g.DrawLine(aPen, aPoint.X - 25, aPoint.Y + 7, aPoint.X, aPoint.Y + 7);
                aPen.Dispose();
            }
        }

        public static DataSeriesConfig GetDataSeriesConfigByCheckBox(CheckBox checkBox, Dictionary<string, DataSeriesConfig> seriesConfig)
        {
            DataSeriesConfig configCheckBox = null;
            foreach (KeyValuePair<string, DataSeriesConfig> kvPair in seriesConfig)
            {
                // The first match wins. Null is returned when no entry owns the checkbox.
                if (kvPair.Value.DisplayCheckBox.Equals(checkBox))
                {
                    configCheckBox = kvPair.Value;
                    break;
                }
            }
            return configCheckBox;
        }

        public static List<string> UpdateDisplayLabels(Dictionary<string, DataSeriesConfig> seriesConfig)
        {
            List<string> updatedLabels = new List<string>();

            double value;
            string label;
            foreach (KeyValuePair<string, DataSeriesConfig> kvPair in seriesConfig)
            {
                value = 0;
                double.TryParse(kvPair.Value.SourceControl.Text, out value);
                // Formatting the parsed number normalises the text. For example, "42.50" becomes
                // "42.5", and text that fails to parse becomes "0".
                label = string.Format("{0}", value);
                // Only changed labels are written and reported, so the returned list holds just
                // the keys whose values moved.
                if (!label.Equals(kvPair.Value.DisplayControl.Text))
                {
                    kvPair.Value.DisplayControl.Text = label;
                    updatedLabels.Add(kvPair.Key);
                }
            }
            return updatedLabels;
        }

        public static void SetChartRange(Dundas.Charting.WinControl.Chart chart)
        {
            bool visibleSeriesData = false;
            foreach (Series series in chart.Series)
            {
                if (series.Enabled)
                {
                    DataPoint minPoint = series.Points.FindMinValue();
                    DataPoint maxPoint = series.Points.FindMaxValue();
                    // A series counts as showing data when its smallest or largest point is
                    // non-zero. Series that are empty or all zero do not count.
                    if ((minPoint != null && minPoint.YValues[0] != 0) ||
                        (maxPoint != null && maxPoint.YValues[0] != 0))
                    {
                        visibleSeriesData = true;
                        break;
                    }
                }
            }

            //calculate the maxY
            chart.ChartAreas[0].AxisX.Minimum = 0;
            chart.ChartAreas[0].AxisX.Maximum = LengthOfRecordHistory;
            //NOTE: we generally expect good metrics to be a percentage (0 to 100).  So by default (or if no data visible on the chart) we set the max to 100
            if (visibleSeriesData)
            {
                // NaN hands the Y maximum back to the chart, and ResetAutoValues recomputes it
                // from the current points.
                chart.ChartAreas[0].AxisY.Maximum = double.NaN;
                chart.ResetAutoValues();
            }
            else
            {
                chart.ChartAreas[0].AxisY.Maximum = 100;
            }
        }

        private static bool HasVisibleSeries(Dictionary<string, DataSeriesConfig> seriesConfig)
        {
            bool showChart = false;
            foreach (KeyValuePair<string, DataSeriesConfig> kvPair in seriesConfig)
            {
                // Returns true as soon as any checkbox is ticked. An empty dictionary gives false.
                if (kvPair.Value.DisplayCheckBox.Checked)
                {
                    showChart = true;
                    break;
                }
            }
            return showChart;
        }

    }
}
