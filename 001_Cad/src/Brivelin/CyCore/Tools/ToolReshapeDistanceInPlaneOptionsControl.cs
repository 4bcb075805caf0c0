/*
 * Options panel with two numeric distance fields, each with its own button, for a
 * ToolReshapeEdgeTranslation parent tool. Each button passes its field's value to the tool's
 * EdgeTranslation, with the in-plane flag set only for the second field, and then hands the
 * outcome to the tool stack's Pop.
 */
using Brivelin.CyGUI.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Brivelin.CyCore.Tools
{
    public class ToolReshapeDistanceInPlaneOptionsControl : ToolOptionsControl
    {
        private NumericEditor numDistance;

        private NumericEditor numDistanceInPlane;

        private Label lblDistance;

        private Label lblDistanceInPlane;

        private Button btnDistanceInPlane;

        private Button btnDistance;

        public double CurrentDistance
        {
            set
            {
                numDistance.Value = value;
            }
        }

        public double CurrentDistanceInPlane
        {
            set
            {
                numDistanceInPlane.Value = value;
            }
        }

        private ToolReshapeEdgeTranslation EdgeTranslationTool => ParentTool as ToolReshapeEdgeTranslation;

        /// <summary>
        /// Without a parent tool, both fields keep the values set from resources.
        /// </summary>
        public ToolReshapeDistanceInPlaneOptionsControl() : this((ToolReshapeEdgeTranslation)null)
        {
        }

        public ToolReshapeDistanceInPlaneOptionsControl(ToolReshapeEdgeTranslation parentTool) : base((Tool)parentTool)
        {
            InitializeComponent();
            if (EdgeTranslationTool != null)
            {
                numDistance.Value = EdgeTranslationTool.Distance;
                numDistanceInPlane.Value = EdgeTranslationTool.DistanceInPlane;
            }
        }

        private void btnDistance_Click(object sender, EventArgs e)
        {
            ApplyDistance(numDistance.Value, false);
        }

        private void btnDistanceInPlane_Click(object sender, EventArgs e)
        {
            ApplyDistance(numDistanceInPlane.Value, true);
        }

        private void ApplyDistance(double distance, bool inPlane)
        {
            ToolReshapeEdgeTranslation toolReshapeEdgeTranslation = EdgeTranslationTool;
            if (toolReshapeEdgeTranslation != null)
            {
                // Done replaces Abort only when EdgeTranslation reports success; that result is
                // what Pop receives.
                Tool.Result action = Tool.Result.Abort;
                if (toolReshapeEdgeTranslation.EdgeTranslation(distance, inPlane))
                {
                    action = Tool.Result.Done;
                }
                ToolStack toolStack = ParentTool.Document.ToolStack;
                if (toolStack != null && action != 0 && action != 0)
                {
                    toolStack.Pop(action);
                }
            }
        }

        /// <summary>
        /// Layout and text come from the class's resources. Both editors accept values down to -100
        /// in MillimeterP units, and each button's Click is wired to its handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolReshapeDistanceInPlaneOptionsControl));
            numDistance = new NumericEditor();
            btnDistance = new Button();
            numDistanceInPlane = new NumericEditor();
            lblDistance = new Label();
            lblDistanceInPlane = new Label();
            btnDistanceInPlane = new Button();
            ((ISupportInitialize)numDistance).BeginInit();
            ((ISupportInitialize)numDistanceInPlane).BeginInit();
            SuspendLayout();
            ((Control)numDistance).BackColor = Color.Transparent;
            resources.ApplyResources(numDistance, "numDistance");
            numDistance.MinValue = -100.0;
            ((Control)numDistance).Name = "numDistance";
            numDistance.ValueType = NumericValueType.MillimeterP;
            resources.ApplyResources(btnDistance, "btnDistance");
            btnDistance.Name = "btnDistance";
            btnDistance.Click += btnDistance_Click;
            ((Control)numDistanceInPlane).BackColor = Color.Transparent;
            resources.ApplyResources(numDistanceInPlane, "numDistanceInPlane");
            numDistanceInPlane.MinValue = -100.0;
            ((Control)numDistanceInPlane).Name = "numDistanceInPlane";
            numDistanceInPlane.ValueType = NumericValueType.MillimeterP;
            resources.ApplyResources(lblDistance, "lblDistance");
            lblDistance.Name = "lblDistance";
            resources.ApplyResources(lblDistanceInPlane, "lblDistanceInPlane");
            lblDistanceInPlane.Name = "lblDistanceInPlane";
            resources.ApplyResources(btnDistanceInPlane, "btnDistanceInPlane");
            btnDistanceInPlane.Name = "btnDistanceInPlane";
            btnDistanceInPlane.Click += btnDistanceInPlane_Click;
            Controls.Add(btnDistanceInPlane);
            Controls.Add(lblDistanceInPlane);
            Controls.Add(lblDistance);
            Controls.Add(numDistanceInPlane);
            Controls.Add(btnDistance);
            Controls.Add(numDistance);
            Name = "ToolReshapeDistanceInPlaneOptionsControl";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)numDistance).EndInit();
            ((ISupportInitialize)numDistanceInPlane).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
