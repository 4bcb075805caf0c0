/*
 * Provides the options panel for an edge-translation reshape whose object has a reshape plane. It
 * has two length fields, one for the plain edge distance and one for the distance measured in that
 * plane, and each field has a button that applies it. While the mouse moves, the tool pushes live
 * values in through the write-only properties. The buttons call back into the tool, and a
 * successful translation closes the tool through the document's tool stack.
 */
namespace Cad.CyCore.Tools
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Cad.CyCore;
    using Cad.CyCore.Graphics2D;
    using Cad.CyCore.Tools;
    using Cad.CyGUI.Controls;
    using Cad.CyMath;
    using Cad.CyUtil;

    public class ToolReshapeDistanceInPlaneOptionsControl : ToolOptionsControl
    {
        private NumericEditor numDistance;
        private NumericEditor numDistanceInPlane;
        private Label lblDistance;
        private Label lblDistanceInPlane;
        private Button btnDistance;
        private Button btnDistanceInPlane;

        public ToolReshapeDistanceInPlaneOptionsControl() : this(null)
        {
        }

        public ToolReshapeDistanceInPlaneOptionsControl(ToolReshapeEdgeTranslation parentTool) : base(parentTool)
        {
            this.InitializeComponent();
            // Both fields start from the tool's current measurements of the picked edge.
            this.numDistance.Value = this.ParentReshapeTool.Distance;
            this.numDistanceInPlane.Value = this.ParentReshapeTool.DistanceInPlane;
        }

        public double CurrentDistance
        {
            set
            {
                this.numDistance.Value = value;
            }
        }

        public double CurrentDistanceInPlane
        {
            set
            {
                this.numDistanceInPlane.Value = value;
            }
        }

        private ToolReshapeEdgeTranslation ParentReshapeTool =>
            (this.ParentTool as ToolReshapeEdgeTranslation);

        private void btnDistance_Click(object sender, EventArgs e)
        {
            this.SetDistance(this.numDistance.Value, false);
        }

        private void btnDistanceInPlane_Click(object sender, EventArgs e)
        {
            this.SetDistance(this.numDistanceInPlane.Value, true);
        }

        /// <summary>
        /// With inPlane true and a reshape plane present, EdgeTranslation replaces the passed value
        /// with the tool's live Distance. The change is always applied with undo.
        /// </summary>
        private void SetDistance(double distance, bool inPlane)
        {
            ToolReshapeEdgeTranslation parentReshapeTool = this.ParentReshapeTool;
            if (parentReshapeTool != null)
            {
                bool flag = parentReshapeTool.EdgeTranslation(distance, inPlane, true);
                // Only a successful translation gives Done, which pops the tool. Abort leaves the
                // tool on the stack so another value can be tried.
                Tool.Result done = Tool.Result.Abort;
                if (flag)
                {
                    done = Tool.Result.Done;
                }
                ToolStack toolStack = base.ParentTool.Document.ToolStack;
                if (((toolStack != null) && (done != Tool.Result.Abort)) && (done != Tool.Result.GoOn))
                {
                    toolStack.Pop(done);
                }
            }
        }

        private void InitializeComponent()
        {
            this.btnDistance = new System.Windows.Forms.Button();
            this.numDistance = new Cad.CyGUI.Controls.NumericEditor();
            this.lblDistance = new System.Windows.Forms.Label();
            this.numDistanceInPlane = new Cad.CyGUI.Controls.NumericEditor();
            this.lblDistanceInPlane = new System.Windows.Forms.Label();
            this.btnDistanceInPlane = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDistanceInPlane)).BeginInit();
            this.SuspendLayout();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolReshapeDistanceInPlaneOptionsControl));

            // numDistance
            // 
            this.numDistance.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numDistance, "numDistance");
            this.numDistance.MinValue = -100;
            this.numDistance.Name = "numDistance";
            this.numDistance.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
            // 
            // btnDistance
            // 
            resources.ApplyResources(this.btnDistance, "btnDistance");
            this.btnDistance.Name = "btnDistance";
            this.btnDistance.Click += new System.EventHandler(this.btnDistance_Click);
            // 
            // numDistanceInPlane
            // 
            this.numDistanceInPlane.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numDistanceInPlane, "numDistanceInPlane");
            this.numDistanceInPlane.MinValue = -100;
            this.numDistanceInPlane.Name = "numDistanceInPlane";
            this.numDistanceInPlane.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
            // 
            // lblDistance
            // 
            resources.ApplyResources(this.lblDistance, "lblDistance");
            this.lblDistance.Name = "lblDistance";
            // 
            // lblDistanceInPlane
            // 
            resources.ApplyResources(this.lblDistanceInPlane, "lblDistanceInPlane");
            this.lblDistanceInPlane.Name = "lblDistanceInPlane";
            // 
            // btnDistanceInPlane
            // 
            resources.ApplyResources(this.btnDistanceInPlane, "btnDistanceInPlane");
            this.btnDistanceInPlane.Name = "btnDistanceInPlane";
            this.btnDistanceInPlane.Click += new System.EventHandler(this.btnDistanceInPlane_Click);
            // 
            // ToolReshapeDistanceInPlaneOptionsControl
            // 
            this.Controls.Add(this.btnDistanceInPlane);
            this.Controls.Add(this.lblDistanceInPlane);
            this.Controls.Add(this.lblDistance);
            this.Controls.Add(this.numDistanceInPlane);
            this.Controls.Add(this.btnDistance);
            this.Controls.Add(this.numDistance);
            this.Name = "ToolReshapeDistanceInPlaneOptionsControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDistanceInPlane)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
