/*
 * Options panel with one numeric distance field and a button that applies it to a
 * ToolReshapeEdgeTranslation parent tool. The value goes to EdgeTranslation without the in-plane
 * flag, and the outcome is handed to the tool stack's Pop.
 */
using Brivelin.CyGUI.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Brivelin.CyCore.Tools
{
    public class ToolReshapeDistanceOptionsControl : ToolOptionsControl
    {
        private NumericEditor numDistance;

        private Label lblDistance;

        private Button btnDistance;

        public double CurrentDistance
        {
            set
            {
                numDistance.Value = value;
            }
        }

        private ToolReshapeEdgeTranslation EdgeTranslationTool => ParentTool as ToolReshapeEdgeTranslation;

        /// <summary>
        /// A null parent leaves the field at its resource value.
        /// </summary>
        public ToolReshapeDistanceOptionsControl() : this((ToolReshapeEdgeTranslation)null)
        {
        }

        public ToolReshapeDistanceOptionsControl(ToolReshapeEdgeTranslation parentTool) : base((Tool)parentTool)
        {
            InitializeComponent();
            if (EdgeTranslationTool != null)
            {
                numDistance.Value = EdgeTranslationTool.Distance;
            }
        }

        private void btnDistance_Click(object sender, EventArgs e)
        {
            ApplyDistance(numDistance.Value, false);
        }

        private void ApplyDistance(double distance, bool inPlane)
        {
            ToolReshapeEdgeTranslation toolReshapeEdgeTranslation = EdgeTranslationTool;
            if (toolReshapeEdgeTranslation != null)
            {
                // Done replaces Abort only when EdgeTranslation succeeds; Pop receives that
                // result.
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
        /// Layout and text come from resources. The editor accepts values down to -100 in
        /// MillimeterP units, and the button's Click is wired to btnDistance_Click.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolReshapeDistanceOptionsControl));
            numDistance = new NumericEditor();
            btnDistance = new Button();
            lblDistance = new Label();
            ((ISupportInitialize)numDistance).BeginInit();
            SuspendLayout();
            ((Control)numDistance).BackColor = Color.Transparent;
            resources.ApplyResources(numDistance, "numDistance");
            numDistance.MinValue = -100.0;
            ((Control)numDistance).Name = "numDistance";
            numDistance.ValueType = NumericValueType.MillimeterP;
            resources.ApplyResources(btnDistance, "btnDistance");
            btnDistance.Name = "btnDistance";
            btnDistance.Click += btnDistance_Click;
            resources.ApplyResources(lblDistance, "lblDistance");
            lblDistance.Name = "lblDistance";
            Controls.Add(lblDistance);
            Controls.Add(btnDistance);
            Controls.Add(numDistance);
            Name = "ToolReshapeDistanceOptionsControl";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)numDistance).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
