// Stand-in for Dundas.Charting.WinControl (a commercial chart control that can't be had): the members
// the console's performance charts call. Mono's System.Windows.Forms.DataVisualization neither binds
// data nor paints (DataBind, ResetAutoValues, FindMaxByValue and BeginInit throw), so this control
// binds the DataSource table to its series and draws the enabled series as lines itself.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Dundas.Charting.WinControl
{
	public enum AntiAliasing { None, Text, Graphics, All }
	public enum TickMarkStyle { None, Inside, Outside, Cross }
	public enum ChartDashStyle { NotSet, Dash, Dot, Solid }
	public enum LegendDocking { Top, Right, Bottom, Left }
	public enum ChartColorPalette { None, Excel }
	public enum AxisEnabled { Auto, True, False }
	public enum SeriesChartType { Line, FastLine }

	public class BorderSkin
	{
		public Color FrameBackGradientEndColor;
	}

	public class TickMark
	{
		public TickMarkStyle Style = TickMarkStyle.Outside;
	}

	public class Axis
	{
		public TickMark MajorTickMark = new TickMark();
		public bool Margin = true;
		public AxisEnabled Enabled = AxisEnabled.Auto;
		/// <summary>NaN means the chart works the bound out from the data.</summary>
		public double Minimum = double.NaN;
		public double Maximum = double.NaN;
	}

	public class ChartArea
	{
		public Axis AxisX = new Axis();
		public Axis AxisY = new Axis();
		public Color BackColor = Color.White;
		public ChartDashStyle BorderStyle = ChartDashStyle.NotSet;
		public string Name;
	}

	public class Legend
	{
		public Color BackColor;
		public Color BorderColor;
		public LegendDocking Docking;
		public bool Enabled = true;
		public string Name;
	}

	public class Title
	{
		public string Name;
	}

	public class DataPoint
	{
		public double[] YValues;

		public DataPoint(double y)
		{
			YValues = new double[] { y };
		}
	}

	public class DataPointCollection : List<DataPoint>
	{
		/// <summary>The point with the smallest first Y value, or null when there are none.</summary>
		public DataPoint FindMinValue()
		{
			return Find(-1);
		}

		public DataPoint FindMaxValue()
		{
			return Find(1);
		}

		private DataPoint Find(int sign)
		{
			DataPoint found = null;
			foreach (DataPoint p in this)
				if (found == null || sign * p.YValues[0] > sign * found.YValues[0])
					found = p;
			return found;
		}
	}

	public class Series
	{
		public string Name;
		public SeriesChartType Type = SeriesChartType.Line;
		public int BorderWidth = 1;
		public Color Color = Color.Black;
		/// <summary>The DataSource column bound to the Y values.</summary>
		public string ValueMembersY;
		public bool Enabled = true;
		public DataPointCollection Points = new DataPointCollection();
	}

	public class SeriesCollection : Collection<Series>
	{
		public Series Add(string name)
		{
			Series s = new Series();
			s.Name = name;
			Add(s);
			return s;
		}

		public Series this[string name]
		{
			get
			{
				foreach (Series s in this)
					if (s.Name == name)
						return s;
				throw new ArgumentException("No series named " + name);
			}
		}
	}

	public class Chart : Control, ISupportInitialize
	{
		public bool AlwaysRecreateHotregions;
		public AntiAliasing AntiAliasing = AntiAliasing.All;
		public Color BorderLineColor;
		public BorderSkin BorderSkin = new BorderSkin();
		public ChartColorPalette Palette;
		public List<ChartArea> ChartAreas = new List<ChartArea>();
		public List<Legend> Legends = new List<Legend>();
		public List<Title> Titles = new List<Title>();
		public SeriesCollection Series = new SeriesCollection();
		public object DataSource;
		private double _autoMaxY = 100;

		public Chart()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public void BeginInit() { }

		public void EndInit() { }

		/// <summary>Reloads each series' points from its ValueMembersY column of the DataSource table.</summary>
		public void DataBind()
		{
			DataTable table = DataSource as DataTable;
			if (table == null)
				return;
			foreach (Series s in Series)
			{
				s.Points.Clear();
				if (s.ValueMembersY == null)
					continue;
				foreach (DataRow row in table.Rows)
					s.Points.Add(new DataPoint(row.IsNull(s.ValueMembersY) ? 0 : Convert.ToDouble(row[s.ValueMembersY])));
			}
			ResetAutoValues();
		}

		/// <summary>Works out the automatic Y bound again from the enabled series (rounded up to 1, 2 or 5 x 10^n).</summary>
		public void ResetAutoValues()
		{
			double max = 0;
			foreach (Series s in Series)
			{
				DataPoint p = s.Enabled ? s.Points.FindMaxValue() : null;
				if (p != null && p.YValues[0] > max)
					max = p.YValues[0];
			}
			double step = max <= 0 ? 1 : Math.Pow(10, Math.Floor(Math.Log10(max)));
			foreach (double f in new double[] { 1, 2, 5, 10 })
				if (f * step >= max)
				{
					_autoMaxY = f * step;
					break;
				}
			Invalidate();
		}

		/// <summary>
		/// This stub paints only the first chart area, draws every series as a plain polyline
		/// whatever its Type, and labels only the Y bounds. It never draws Legends, Titles or
		/// BorderSkin, which the real chart control renders.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			if (ChartAreas.Count == 0)
				return;
			ChartArea area = ChartAreas[0];
			Rectangle plot = new Rectangle(40, 8, Math.Max(1, Width - 52), Math.Max(1, Height - 24));
			using (Brush b = new SolidBrush(area.BackColor))
				g.FillRectangle(b, plot);
			if (area.BorderStyle != ChartDashStyle.NotSet)
				g.DrawRectangle(Pens.Black, plot);

			double minY = double.IsNaN(area.AxisY.Minimum) ? 0 : area.AxisY.Minimum;
			double maxY = double.IsNaN(area.AxisY.Maximum) ? _autoMaxY : area.AxisY.Maximum;
			g.DrawString(maxY.ToString(), Font, Brushes.Black, 2, plot.Top);
			g.DrawString(minY.ToString(), Font, Brushes.Black, 2, plot.Bottom - Font.Height);
			if (AntiAliasing == AntiAliasing.All || AntiAliasing == AntiAliasing.Graphics)
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			foreach (Series s in Series)
			{
				if (!s.Enabled || s.Points.Count < 2)
					continue;
				double minX = double.IsNaN(area.AxisX.Minimum) ? 0 : area.AxisX.Minimum;
				double maxX = double.IsNaN(area.AxisX.Maximum) ? s.Points.Count - 1 : area.AxisX.Maximum;
				PointF[] line = new PointF[s.Points.Count];
				for (int i = 0; i < line.Length; i++)
				{
					double y = Math.Max(minY, Math.Min(maxY, s.Points[i].YValues[0]));
					line[i] = new PointF(
						plot.Left + (float)((i - minX) / Math.Max(1, maxX - minX) * plot.Width),
						plot.Bottom - (float)((y - minY) / Math.Max(double.Epsilon, maxY - minY) * plot.Height));
				}
				using (Pen pen = new Pen(s.Color, s.BorderWidth))
					g.DrawLines(pen, line);
			}
		}
	}
}
