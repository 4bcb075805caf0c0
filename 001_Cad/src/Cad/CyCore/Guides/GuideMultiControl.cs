/*
 * Runs the option panel for a tool that places several guide lines. The user can step between
 * guides, edit the current guide's distance and angle, change line properties, delete guides, and
 * finish or cancel. Each handler pushes its edit into GuideLineMultiTool and then calls
 * OnUpdateToolUIinformation, which reads the tool state back into the controls and redraws all
 * lines. A Tab press in the distance editor sets switchFocusToFinishTool, and the next refresh
 * uses that flag to move focus.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyGUI.Controls;
using Cad.CyVisu;
using Cad.CyCore.Tools;

namespace Cad.CyCore.Guides
{
    public class GuideMultiControl : ToolOptionsControl
    {
        #region Fields

        private NumericEditorLocal numDistance;
        private Label lblDistance;
        private LinePropertiesPreview prvLineProps;
        private Label lblColor;
        private Button btnLastGuide;
        private Button btnNextGuide;
        private Container components;
		private System.Windows.Forms.Label lblCurrentGuideIndex;
		private System.Windows.Forms.Button btnDeleteGuideLine;
		private System.Windows.Forms.CheckBox chkMoveNextGuides;
        private Button btnFinishTool;
        private Label label1;
        private NumericEditor numAngle;
        private GroupBox grpInput;
        private GroupBox grpProperties;
        private Label lblTabInfo;
        private Button btnCancelAll;
        /// <summary>
        /// Distance shown when the current guide is the last one or the list has at most one guide.
        /// numDistance_ValueChanged keeps it in step with the editor.
        /// </summary>
        private double lastDistance;
        /// <summary>
        /// Set by the Tab hook in NumericEditorLocal. OnUpdateToolUIinformation clears it after
        /// moving focus to btnNextGuide.
        /// </summary>
        private bool switchFocusToFinishTool;

        #endregion

        public GuideMultiControl(GuideLineMultiTool guideLineMultiTool)
            : base(guideLineMultiTool)
        {
            InitializeComponent();
            numDistance.TabKeyPressedEvent += NumDistance_TabKeyPressed;
            // The preview gets the tool's own LineProps object, and prvLineProps_PropertiesChanged
            // copies edits back into it.
            prvLineProps.LineProperties = guideLineMultiTool.Data.LineProps;
        }

        #region Internal Properties

        /// <summary>
        /// The getter reads the editor. The setter only stores the absolute value in lastDistance,
        /// so -25 becomes 25 and shows at the next refresh on the last guide.
        /// </summary>
        internal double Distance
        {
            get
            {
                return numDistance.Value;
            }
            set
            {
                lastDistance = CyMath.Util.Abs(value);
            }
        }

        internal GuideLineMultiTool MultiTool
        {
            get { return ParentTool as GuideLineMultiTool; }
        }

        #endregion

        #region Disposable

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Internal Methods

        internal void OnUpdateToolUIinformation()
        {
            GuideLineMultiTool tool = MultiTool;
            numAngle.Value = tool.Angle;

            Boolean isFirstGuide = tool.CurrentGuideIndex < 1;
            // Distance editing is off on the first guide (index below 1), unless that guide is the
            // only one in the list.
            numDistance.Enabled = !isFirstGuide || (tool.GuideLines.Count == 1);

            // A stored distance is shown only for a guide before the last. With 3 guides, index 1
            // shows |GuideLines[1].Distance|, while index 2 shows lastDistance.
            if (tool.GuideLines.Count > 1 && tool.CurrentGuideIndex < tool.GuideLines.Count - 1)
            {
                numDistance.Value = CyMath.Util.Abs(tool.GuideLines[tool.CurrentGuideIndex].Distance);
            }
            else
            {
                numDistance.Value = lastDistance;
            }
            if(switchFocusToFinishTool)
            {
                switchFocusToFinishTool = false;
                btnNextGuide.Focus();
            }
            else if(ActiveControl == numDistance)
            {
                // ActiveControl changed and numDistance still focused
                // --> Select text in numDistance otherwise there is no
                // visible effect when the user presses tab directly.
                numDistance.SelectText();
            }

			lblCurrentGuideIndex.Text = tool.GetGuideLinesCountText();
            // The button reads as "new" on the last guide and "next" on the others, with " >>"
            // appended either way.
            btnNextGuide.Text = ((tool.CurrentGuideIndex != tool.GuideLines.Count - 1) 
				? btnNextGuide.Text = ResourceHelper.GetString("strNextGuideLine") 
				: ResourceHelper.GetString("strNewGuideLine")) + " >>";

            // Back and delete are allowed only past the first guide, which keeps index 0 from
            // being decremented or removed.
            btnNextGuide.Enabled = tool.CurrentGuideIndex < tool.GuideLines.Count;
            btnLastGuide.Enabled = tool.CurrentGuideIndex > 0;
            btnDeleteGuideLine.Enabled = tool.CurrentGuideIndex > 0;
			this.MultiTool.RedrawAllLines(false);
		}


        #endregion

        #region Private Methods

        /// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GuideMultiControl));
            this.numDistance = new Cad.CyCore.Guides.GuideMultiControl.NumericEditorLocal();
            this.lblDistance = new System.Windows.Forms.Label();
            this.prvLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
            this.lblColor = new System.Windows.Forms.Label();
            this.btnLastGuide = new System.Windows.Forms.Button();
            this.btnNextGuide = new System.Windows.Forms.Button();
            this.lblCurrentGuideIndex = new System.Windows.Forms.Label();
            this.btnDeleteGuideLine = new System.Windows.Forms.Button();
            this.chkMoveNextGuides = new System.Windows.Forms.CheckBox();
            this.btnFinishTool = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.numAngle = new Cad.CyGUI.Controls.NumericEditor();
            this.grpInput = new System.Windows.Forms.GroupBox();
            this.lblTabInfo = new System.Windows.Forms.Label();
            this.grpProperties = new System.Windows.Forms.GroupBox();
            this.btnCancelAll = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAngle)).BeginInit();
            this.grpInput.SuspendLayout();
            this.grpProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // numDistance
            // 
            this.numDistance.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numDistance, "numDistance");
            this.numDistance.MinValue = -100D;
            this.numDistance.Name = "numDistance";
            this.numDistance.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
            this.numDistance.ValueChanged += new System.EventHandler(this.numDistance_ValueChanged);
            // 
            // lblDistance
            // 
            resources.ApplyResources(this.lblDistance, "lblDistance");
            this.lblDistance.Name = "lblDistance";
            // 
            // prvLineProps
            // 
            this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.prvLineProps, "prvLineProps");
            this.prvLineProps.Name = "prvLineProps";
            this.prvLineProps.TabStop = false;
            this.prvLineProps.PropertiesChanged += new Cad.CyGUI.Drawing.PropertiesChangedEventHandler(this.prvLineProps_PropertiesChanged);
            // 
            // lblColor
            // 
            resources.ApplyResources(this.lblColor, "lblColor");
            this.lblColor.Name = "lblColor";
            // 
            // btnLastGuide
            // 
            resources.ApplyResources(this.btnLastGuide, "btnLastGuide");
            this.btnLastGuide.Name = "btnLastGuide";
            this.btnLastGuide.UseVisualStyleBackColor = true;
            this.btnLastGuide.Click += new System.EventHandler(this.btnLastGuide_Click);
            // 
            // btnNextGuide
            // 
            resources.ApplyResources(this.btnNextGuide, "btnNextGuide");
            this.btnNextGuide.Name = "btnNextGuide";
            this.btnNextGuide.UseVisualStyleBackColor = true;
            this.btnNextGuide.Click += new System.EventHandler(this.btnNextGuide_Click);
            // 
            // lblCurrentGuideIndex
            // 
            resources.ApplyResources(this.lblCurrentGuideIndex, "lblCurrentGuideIndex");
            this.lblCurrentGuideIndex.ForeColor = System.Drawing.Color.DarkGreen;
            this.lblCurrentGuideIndex.Name = "lblCurrentGuideIndex";
            // 
            // btnDeleteGuideLine
            // 
            resources.ApplyResources(this.btnDeleteGuideLine, "btnDeleteGuideLine");
            this.btnDeleteGuideLine.Name = "btnDeleteGuideLine";
            this.btnDeleteGuideLine.UseVisualStyleBackColor = true;
            this.btnDeleteGuideLine.Click += new System.EventHandler(this.btnDeleteGuide_Click);
            // 
            // chkMoveNextGuides
            // 
            resources.ApplyResources(this.chkMoveNextGuides, "chkMoveNextGuides");
            this.chkMoveNextGuides.Name = "chkMoveNextGuides";
            this.chkMoveNextGuides.UseVisualStyleBackColor = true;
            // 
            // btnFinishTool
            // 
            resources.ApplyResources(this.btnFinishTool, "btnFinishTool");
            this.btnFinishTool.Name = "btnFinishTool";
            this.btnFinishTool.UseVisualStyleBackColor = true;
            this.btnFinishTool.Click += new System.EventHandler(this.btnFinishTool_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // numAngle
            // 
            this.numAngle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numAngle, "numAngle");
            this.numAngle.MaxValue = 6.2831853071795862D;
            this.numAngle.MinValue = -6.2831853071795862D;
            this.numAngle.Name = "numAngle";
            this.numAngle.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
            this.numAngle.ValueChanged += new System.EventHandler(this.numAngle_ValueChanged);
            // 
            // grpInput
            // 
            this.grpInput.Controls.Add(this.lblTabInfo);
            this.grpInput.Controls.Add(this.chkMoveNextGuides);
            this.grpInput.Controls.Add(this.numDistance);
            this.grpInput.Controls.Add(this.lblDistance);
            resources.ApplyResources(this.grpInput, "grpInput");
            this.grpInput.Name = "grpInput";
            this.grpInput.TabStop = false;
            this.grpInput.UseCompatibleTextRendering = true;
            // 
            // lblTabInfo
            // 
            resources.ApplyResources(this.lblTabInfo, "lblTabInfo");
            this.lblTabInfo.Name = "lblTabInfo";
            // 
            // grpProperties
            // 
            this.grpProperties.Controls.Add(this.label1);
            this.grpProperties.Controls.Add(this.lblColor);
            this.grpProperties.Controls.Add(this.prvLineProps);
            this.grpProperties.Controls.Add(this.numAngle);
            resources.ApplyResources(this.grpProperties, "grpProperties");
            this.grpProperties.Name = "grpProperties";
            this.grpProperties.TabStop = false;
            // 
            // btnCancelAll
            // 
            resources.ApplyResources(this.btnCancelAll, "btnCancelAll");
            this.btnCancelAll.Name = "btnCancelAll";
            this.btnCancelAll.UseVisualStyleBackColor = true;
            this.btnCancelAll.Click += new System.EventHandler(this.btnCacelAll_Click);
            // 
            // GuideMultiControl
            // 
            this.Controls.Add(this.btnCancelAll);
            this.Controls.Add(this.grpProperties);
            this.Controls.Add(this.grpInput);
            this.Controls.Add(this.btnFinishTool);
            this.Controls.Add(this.btnDeleteGuideLine);
            this.Controls.Add(this.lblCurrentGuideIndex);
            this.Controls.Add(this.btnNextGuide);
            this.Controls.Add(this.btnLastGuide);
            this.Name = "GuideMultiControl";
            resources.ApplyResources(this, "$this");
            this.Enter += new System.EventHandler(this.GuideMultiControl_Enter);
            this.MouseEnter += new System.EventHandler(this.GuideMultiControl_MouseEnter);
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAngle)).EndInit();
            this.grpInput.ResumeLayout(false);
            this.grpInput.PerformLayout();
            this.grpProperties.ResumeLayout(false);
            this.grpProperties.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        /// <summary>
        /// On the last guide the index doesn't advance. Focus goes to the distance input, and
        /// changing its value builds the next guide through InitMultiGuideLinesWithZDistance.
        /// </summary>
        private void btnNextGuide_Click(Object sender, EventArgs e)
        {
            GuideLineMultiTool tool = MultiTool;

            if (tool.CurrentGuideIndex == tool.GuideLines.Count - 1)
            {
                SelectDistanceInput();
            }
            else
            {
                tool.CurrentGuideIndex++;
            }

            OnUpdateToolUIinformation();
        }

        private void prvLineProps_PropertiesChanged(Object sender, PropertiesPreviewEventArgs e)
        {
            MultiTool.Data.LineProps.CopyValuesFrom(this.prvLineProps.LineProperties);
        }

        private void btnLastGuide_Click(Object sender, EventArgs e)
        {
            GuideLineMultiTool tool = MultiTool;
            // There is no bound check here; the handler relies on the button being disabled at
            // index 0.
            tool.CurrentGuideIndex--;

            OnUpdateToolUIinformation();
        }

        private void numDistance_ValueChanged(object sender, EventArgs e)
        {
            GuideLineMultiTool tool = MultiTool;
            lastDistance = numDistance.Value;

            // On the last guide a new distance reinitialises the guide set from that value.
            // Otherwise UpdateInfo edits the current guide, with the checkbox deciding whether
            // later guides move too.
            if (tool.CurrentGuideIndex == tool.GuideLines.Count - 1)
            {
                tool.InitMultiGuideLinesWithZDistance(numDistance.Value);
            }
            else
            {
                tool.UpdateInfo(numDistance.Value, chkMoveNextGuides.Checked);
            }

            OnUpdateToolUIinformation();
        }

        private void btnDeleteGuide_Click(object sender, EventArgs e)
        {
            GuideLineMultiTool tool = MultiTool;

            // The post-decrement removes the current entry and then steps back one. For example,
            // index 2 removes GuideLines[2] and leaves index 1. Count is lowered separately to
            // match the list.
            tool.GuideLines.RemoveAt(tool.CurrentGuideIndex--);
			tool.Count--;
            OnUpdateToolUIinformation();
        }

        private void GuideMultiControl_Enter(object sender, EventArgs e)
        {
			this.MultiTool.RedrawAllLines(false);
            // Entering the panel puts the caret in the distance editor with its text selected, so
            // typing replaces the value.
            numDistance.Focus();
            numDistance.SelectText();
        }

        private void GuideMultiControl_MouseEnter(object sender, EventArgs e)
        {
			this.MultiTool.RedrawAllLines(false);
		}

        private void btnFinishTool_Click(object sender, EventArgs e)
        {
            GuideLineMultiTool tool = MultiTool;
            // Commits the guides, then unwinds the tool through AbortByStack.
            tool.Finish(false);
            tool.AbortByStack();
        }

        private void numAngle_ValueChanged(Object sender, EventArgs e)
        {
            MultiTool.SetAngle(numAngle.Value);
        }

        internal void SelectDistanceInput()
        {
            numDistance.Focus();
            numDistance.SelectText();
        }

        private void btnCacelAll_Click(object sender, EventArgs e)
        {
            MultiTool.AbortTool();
        }

        private void NumDistance_TabKeyPressed(object sender, System.EventArgs e)
        {
            switchFocusToFinishTool = true;
        }
        #endregion
        /// <summary>
        /// Distance editor that reports Tab presses to the panel through TabKeyPressedEvent.
        /// </summary>
        private class NumericEditorLocal : NumericEditor
        {
            internal EventHandler TabKeyPressedEvent;

            protected override void edtNum_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
            {
                if (e.KeyCode == Keys.Tab)
                {
                    // Sets the inherited valueChanged flag before notifying subscribers. The event
                    // is raised only when a handler is attached.
                    valueChanged = true;
                    if (this.TabKeyPressedEvent != null)
                    {
                        this.TabKeyPressedEvent(this, new EventArgs());
                    }
                }
            }
        }
    }
}
