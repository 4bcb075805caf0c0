namespace Cad.CyCore.V2D
{
    partial class FrontViewForm
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrontViewForm));
            this.SuspendLayout();
            // 
            // FrontViewForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "FrontViewForm";
            resources.ApplyResources(this, "$this");
            this.DoubleClick += new System.EventHandler(this.ViewDoubleClick);
            this.Enter += new System.EventHandler(this.ViewMouseEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewKeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ViewMouseDown);
            this.MouseLeave += new System.EventHandler(this.ViewMouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ViewMouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ViewMouseUp);
            this.ResumeLayout(false);
        }
    }
}
