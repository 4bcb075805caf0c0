/*
 * Provides the options panel for an edge-translation reshape without a reshape plane. It has one
 * length field, kept current by the tool during mouse moves, and a button that applies the typed
 * distance to the picked edge with undo. A successful translation closes the tool through the
 * document's tool stack.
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

    public class ToolReshapeDistanceOptionsControl : ToolOptionsControl
    {
        private NumericEditor numDistance;
        private Label lblDistance;
        private Button btnDistance;

        public ToolReshapeDistanceOptionsControl() : this(null)
        {
        }

        public ToolReshapeDistanceOptionsControl(ToolReshapeEdgeTranslation parentTool) : base(parentTool)
        {
            this.InitializeComponent();
            // The field starts from the tool's current distance to the picked edge.
            this.numDistance.Value = this.ParentReshapeTool.Distance;
        }

        public double CurrentDistance
        {
            set
            {
                this.numDistance.Value = value;
            }
        }

        private ToolReshapeEdgeTranslation ParentReshapeTool =>
            (this.ParentTool as ToolReshapeEdgeTranslation);

        private void btnDistance_Click(object sender, EventArgs e)
        {
            this.SetDistance(this.numDistance.Value, false);
        }

        private void SetDistance(double distance, bool inPlane)
        {
            ToolReshapeEdgeTranslation parentReshapeTool = this.ParentReshapeTool;
            if (parentReshapeTool != null)
            {
                // inPlane is always false here, so EdgeTranslation keeps the typed value. The only
                // change it may make is a sign flip in a top view for a polygon whose normal
                // points along -Z.
                bool flag = parentReshapeTool.EdgeTranslation(distance, inPlane, true);
                // A failed translation leaves the result at Abort, which keeps the tool on the
                // stack for another try.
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
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).BeginInit();
            this.SuspendLayout();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolReshapeDistanceOptionsControl));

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
            // lblDistance
            // 
            resources.ApplyResources(this.lblDistance, "lblDistance");
            this.lblDistance.Name = "lblDistance";
         
            // 
            // ToolReshapeDistanceOptionsControl
            //            
            this.Controls.Add(this.lblDistance);
            this.Controls.Add(this.btnDistance);
            this.Controls.Add(this.numDistance);
            this.Name = "ToolReshapeDistanceOptionsControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
