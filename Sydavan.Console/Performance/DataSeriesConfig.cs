/*
 * Holds the settings for one plotted series: a name, line colour and initial checked state fixed
 * at construction, plus a mutable scale factor, value range and the WinForms controls tied to the
 * series. Each property only reads or writes its backing field, with no validation or change
 * notification.
 */
using System;
using System.Drawing;

namespace Sydavan.Console.Performance
{
	/// <summary>
	/// Information about a data series to be used in a TimeSeriesControl object.
	/// Also includes associated GUI components for use in this application;
	/// these are not required by TimeSeriesControl.
	/// </summary>
	public class DataSeriesConfig
	{
        /// <summary>
        /// Static with no setter, so every series shares the same pen width of 2.
        /// </summary>
        private static int s_penThickness = 2;
		/// <summary>
		/// Defaults to 1.0, so a series is unscaled until ScaleFactor is assigned.
		/// </summary>
		private double m_scaleFactor = 1.0;
		private Color m_lineColor;

		/// <summary>
		/// The constructor does not set these, so both start at 0.0 until assigned.
		/// </summary>
		private double m_minValue;
		private double m_maxValue;

		private bool m_initiallyChecked;

		private string m_seriesName;

		private System.Windows.Forms.Control m_sourceControl;
		private System.Windows.Forms.Control m_displayControl;
		private System.Windows.Forms.CheckBox m_displayCheckBox;

		/// <summary>
		/// Stores each argument as given, with no null checks on the controls.
		/// </summary>
		public DataSeriesConfig(String seriesName,
		                        Color color,
		                        bool initiallyChecked,
		                        System.Windows.Forms.Control sourceControl,
		                        System.Windows.Forms.Control displayControl,
		                        System.Windows.Forms.CheckBox displayCheckBox)
		{
			m_seriesName = seriesName;
			m_lineColor = color;
			m_initiallyChecked = initiallyChecked;

			m_sourceControl = sourceControl;
			m_displayControl = displayControl;
			m_displayCheckBox = displayCheckBox;
		}

		public double ScaleFactor
		{
			get {return m_scaleFactor;}
			set {m_scaleFactor = value; }
		}

		public double MinValue
		{
			get {return m_minValue;}
			set {m_minValue = value;}
		}

		public double MaxValue
		{
			get {return m_maxValue;}
			set {m_maxValue = value;}
		}

		/// <summary>
		/// Has no setter, like SeriesName, so these two values stay fixed for the life of the
		/// instance.
		/// </summary>
		public Color LineColor
		{
			get {return m_lineColor; }
		}

		public bool InitiallyChecked
		{
			get {return m_initiallyChecked; }
			set {m_initiallyChecked = value; }
		}

		public String SeriesName
		{
			get {return m_seriesName; }
		}

		public System.Windows.Forms.Control SourceControl
		{
			get { return m_sourceControl; }
			set { m_sourceControl = value; }
		}

		public System.Windows.Forms.Control DisplayControl
		{
			get { return m_displayControl; }
			set	{ m_displayControl = value; }
		}

		public System.Windows.Forms.CheckBox DisplayCheckBox
		{
			get { return m_displayCheckBox; }
			set	{ m_displayCheckBox = value; }
		}

		public static int PenThickness
		{
			get { return s_penThickness; }
		}
	}
}
