/*
 * Base class for the console's detail tab controls, giving subclasses a shared scaling step and a
 * set of virtual hooks. SetScaleInfo stores a standard font size and a scale ratio in static
 * fields, so one call affects every tab, and a subclass calls ReScale to apply them: fonts are
 * reset down the whole control tree first, then the control is scaled. RefreshTabs, AutoRefresh,
 * OnSelected and SetStatusUnknown throw NotImplementedException here, so a subclass that receives
 * these calls must override them, while OnHostUnavailable and OnUnselected do nothing by default.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Sydavan.ConfigTool;
using Sydavan.ClientMgt;
using Sydavan.Client;
using Sydavan.FaultTolerance;

namespace Sydavan.Console.UserControls
{
    /// <summary>
    /// Base user control for the console's detail tabs.
    /// </summary>
    public class DetailTab : System.Windows.Forms.UserControl,
                                    Sydavan.ClientMgt.ICustomEventDispatch
    {
        /// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="DetailTab"]/field[@name="components"]/*'/>
        private System.ComponentModel.Container components = null;

        /// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="DetailTab"]/field[@name="m_activeThreads"]/*'/>
        protected int m_activeThreads = 0;

        /// <summary>
        /// Designer components are released only on explicit disposal; the finalizer path skips
        /// them and goes straight to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Scale Info
        /// <summary>
        /// ReScale uses these defaults until SetScaleInfo is called: 8.5 points and a 1:1 ratio,
        /// which leaves control bounds unchanged.
        /// </summary>
        private static float _standardFontSize = 8.5f;

        private static SizeF _scalingRatio = new SizeF(1, 1);

        /// <summary>
        /// Static, so the values apply to every DetailTab; call it before any tab runs ReScale, or
        /// that tab falls back to the defaults above.
        /// </summary>
        public static void SetScaleInfo(
                                Font   standardFont,
                                float   autoScaleDx,
                                float   autoScaleDy)
        {
            _standardFontSize = standardFont.Size;
            _scalingRatio     = new SizeF(autoScaleDx, autoScaleDy);
        }
        #endregion

        /// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="DetailTab"]/constructor[not(@name)]/*'/>
        public DetailTab()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DetailTab
            // 
            this.Name = "DetailTab";
            this.Size = new System.Drawing.Size(1228, 652);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Throws unless a subclass overrides it, as do AutoRefresh, OnSelected and
        /// SetStatusUnknown below.
        /// </summary>
        public virtual void RefreshTabs()
        {
            throw new NotImplementedException("RefreshTabs");
        }

        public virtual void AutoRefresh()
        {
            throw new NotImplementedException("RefreshTabs");
        }

        /// <summary>
        /// Left empty so subclasses with nothing to do when the host becomes unavailable need not
        /// override it.
        /// </summary>
        public virtual void OnHostUnavailable()
        {
        }
        public virtual void OnUnselected()
        {
            //
            // No default implementation needed.
            //
        }
        public virtual void OnSelected()
        {
            throw new NotImplementedException("OnSelected");
        }

        public virtual void SetStatusUnknown()
        {
            throw new NotImplementedException("SetStatusUnknown");
        }

        /// <summary>
        /// Fonts are reset first, then Scale multiplies the location and size of this control and
        /// its children by the ratio; with 1.25 by 1.25, a 200 x 40 child becomes 250 x 50.
        /// </summary>
        protected void ReScale()
        {
            this.ResetFonts(_standardFontSize);
            this.Scale(_scalingRatio);
        }

        /// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="DetailTab"]/method[@name="ResetFonts(System.Single)"]/*'/>
        internal void ResetFonts(float sizeInPoints)
        {
            ResetFonts(this, sizeInPoints);
        }

        /// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="DetailTab"]/method[@name="ResetFonts(System.Windows.Forms.Control,System.Single)"]/*'/>
        private static void ResetFonts(Control c, float sizeInPoints)
        {
            // A new Font is built only when the size differs, and it keeps the family and style; a
            // bold 9-point label becomes bold 8.5-point.
            if (c.Font.SizeInPoints != sizeInPoints)
            {
                c.Font = new Font(c.Font.FontFamily, sizeInPoints, c.Font.Style);
            }
            // Recursing into every child gives nested panels and group boxes the same size.
            foreach (Control sub in c.Controls)
            {
                ResetFonts(sub, sizeInPoints);
            }
        }
    }
}
