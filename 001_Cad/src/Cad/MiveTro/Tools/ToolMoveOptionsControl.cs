using System.ComponentModel;
using Cad.CyGUI.Controls;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Tools;
using Cad.CyCore;

namespace Cad.MiveTro.Tools;
/// <summary>
/// This is an overlay-control in which the user enters the move distances.
/// </summary>
public class ToolMoveOptionsControl : ToolOptionsControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ToolMoveOptionsControl"/> class.
    /// </summary>
    public ToolMoveOptionsControl()
        : this(null, false, false, false)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ToolMoveOptionsControl"/> class.
    /// </summary>
    /// <param name="parentTool">The parent ToolMove.</param>
    /// <param name="disableX">If true,the ToolMove instance will not move towards x</param>
    /// <param name="disableY">If true,the ToolMove instance will not move towards y</param>
    /// <param name="disableZ">If true,the ToolMove instance will not move towards z</param>
    public ToolMoveOptionsControl(ToolMove parentTool,
        bool disableX, bool disableY, bool disableZ)
      : base(parentTool)
    {
        // INIT
        InitializeComponent();
        // Values are set before the checkboxes, so each ValueChanged handler writes the current
        // translation back to the tool unchanged.
        if (ParentToolMove is not null)
        {
            numDX.Value = ParentToolMove.Translation.x;
            numDY.Value = ParentToolMove.Translation.y;
            numDZ.Value = ParentToolMove.Translation.z;
        }

        numDX.Enabled = !disableX;
        numDY.Enabled = !disableY;
        numDZ.Enabled = !disableZ;

        // A checkbox starts checked only for an axis that is allowed to move. An axis disabled by
        // the caller also gets a disabled checkbox, so the user cannot re-enable it.
        chkDX.Checked = !disableX;
        chkDY.Checked = !disableY;
        chkDZ.Checked = !disableZ;

        chkDX.Enabled = !disableX;
        chkDY.Enabled = !disableY;
        chkDZ.Enabled = !disableZ;

        // Both the view map and its view manager may be missing, for example when the
        // parameterless constructor passes a null tool.
        if (parentTool?.StartViewMap?.ViewMan is not null)
        {
            // In a top view, Z starts unchecked even when it is allowed. Through the
            // CheckedChanged handler this also disables the Z editor and resets Z to 0.
            if (!disableZ && parentTool.StartViewMap.ViewMan is ViewManTopView)
            {
                chkDZ.Checked = false;
            }
        }
        // Set after all initial assignments, so the values pushed above do not change focus
        // handling.
        focusMe = false;
    }

    /// <summary>
    /// Sets the move distance in X-direction.
    /// </summary>
    /// <value>The distance counted by this ToolMove instance.</value>
    public double CurrentDX
    {
        set { numDX.Value = value; }
    }

    /// <summary>
    /// Sets the move distance in Y-direction.
    /// </summary>
    /// <value>The distance counted by this ToolMove instance.</value>
    public double CurrentDY
    {
        set { numDY.Value = value; }
    }

    /// <summary>
    /// Sets the move distance in Z-direction.
    /// </summary>
    /// <value>The distance counted by this ToolMove instance.</value>
    public double CurrentDZ
    {
        set { numDZ.Value = value; }
    }

    /// <summary>
    /// Gets this tool's parent ToolMove instance.
    /// </summary>
    private ToolMove ParentToolMove => ParentTool as ToolMove;

    /// <summary>
    /// Turning an axis off also clears its distance, so the move never keeps an offset along an
    /// axis the user has excluded.
    /// </summary>
    private void chkDX_CheckedChanged(object sender, System.EventArgs e)
    {
        //Require the check to be on,or move in X direction is possible.
        numDX.Enabled = chkDX.Checked;

        //If numDX ist set to disabled, we need to revert its value into 0,
        //and pop the content to ToolMove.
        if (!numDX.Enabled)
        {
            // The value is pushed explicitly after setting it to 0, so the tool receives both the
            // zero and the disabled flag for this axis.
            numDX.Value = 0;
            PushAxisValue(0, numDX.Value);
        }
    }

    /// <summary>
    /// Called while the user is still editing, so the tool can preview the move before the edit is
    /// committed.
    /// </summary>
    private void numDX_ValueChanging(object sender, System.EventArgs e)
    {
        //We need to "almost live" notification.
        PushAxisValue(0, numDX.Value);
    }

    /// <summary>
    /// The committed value is pushed again, because a Changing notification is not guaranteed for
    /// every commit path.
    /// </summary>
    private void numDX_ValueChanged(object sender, System.EventArgs e)
    {
        PushAxisValue(0, numDX.Value);
    }

    private void chkDY_CheckedChanged(object sender, System.EventArgs e)
    {
        numDY.Enabled = chkDY.Checked;
        if (!numDY.Enabled)
        {
            numDY.Value = 0;
            PushAxisValue(1, numDY.Value);
        }
    }

    private void numDY_ValueChanging(object sender, System.EventArgs e)
    {
        PushAxisValue(1, numDY.Value);
    }

    private void numDY_ValueChanged(object sender, System.EventArgs e)
    {
        PushAxisValue(1, numDY.Value);
    }

    private void chkDZ_CheckedChanged(object sender, System.EventArgs e)
    {
        numDZ.Enabled = chkDZ.Checked;
        if (!numDZ.Enabled)
        {
            numDZ.Value = 0;
            PushAxisValue(2, numDZ.Value);
        }
    }

    private void numDZ_ValueChanging(object sender, System.EventArgs e)
    {
        PushAxisValue(2, numDZ.Value);
    }

    private void numDZ_ValueChanged(object sender, System.EventArgs e)
    {
        PushAxisValue(2, numDZ.Value);
    }

    private void OnOkButtonClick(object sender, System.EventArgs e)
    {
        //Terminate the tool...
        if (ParentTool is null)
        {
            return;
        }

        // Finish(false) decides the outcome. The tool is popped only when a stack exists and the
        // result is neither Abort nor GoOn.
        Tool.Result toolResult = ParentTool.Finish(false);
        ToolStack toolStack = ParentTool.Document.ToolStack;
        if (toolStack == null
          || toolResult == Tool.Result.Abort
          || toolResult == Tool.Result.GoOn)
        {
            return;
        }
        //...and return the result.
        toolStack.Pop(toolResult);
    }
    /// <summary>
    /// Pushes the results to the parent instance of ToolMove.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value to be used.</param>
    private void PushAxisValue(int index, double value)
    {
        // Every push is skipped when no ToolMove is attached, for example when the parameterless
        // constructor is used.
        if (ParentToolMove is null)
        {
            return;
        }

        // The index selects the axis: 0 is X, 1 is Y and 2 is Z. Any other index changes nothing.
        switch (index)
        {
            case 0:
                ParentToolMove.Translation.x = value;
                // Each push sends the axis value and the axis enable state to the tool together,
                // so the two always stay consistent.
                ParentToolMove.DisableX = !numDX.Enabled;
                break;
            case 1:
                ParentToolMove.Translation.y = value;
                ParentToolMove.DisableY = !numDY.Enabled;
                break;
            case 2:
                ParentToolMove.Translation.z = value;
                ParentToolMove.DisableZ = !numDZ.Enabled;
                break;
        }
    }

    #region Code generated by the WinForms Designer

    private NumericEditor numDX;
    private Button btnOk;
    private NumericEditor numDY;
    private NumericEditor numDZ;
    private CheckBox chkDX;
    private CheckBox chkDY;
    private CheckBox chkDZ;

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new(typeof(ToolMoveOptionsControl));
        numDX = new NumericEditor();
        btnOk = new Button();
        numDY = new NumericEditor();
        numDZ = new NumericEditor();
        chkDX = new CheckBox();
        chkDY = new CheckBox();
        chkDZ = new CheckBox();
        ((ISupportInitialize)numDX).BeginInit();
        ((ISupportInitialize)numDY).BeginInit();
        ((ISupportInitialize)numDZ).BeginInit();
        SuspendLayout();
        // 
        // numDX
        // 
        numDX.BackColor = Color.Transparent;
        resources.ApplyResources(numDX, "numDX");
        numDX.MinValue = -100;
        numDX.Name = "numDX";
        numDX.Value = 1;
        numDX.ValueType = NumericValueType.Double;
        numDX.ValueChanging += numDX_ValueChanging;
        numDX.ValueChanged += numDX_ValueChanged;
        // 
        // btnOk
        // 
        resources.ApplyResources(btnOk, "btnOk");
        btnOk.Name = "btnOk";
        btnOk.Click += OnOkButtonClick;
        // 
        // numDY
        // 
        numDY.BackColor = Color.Transparent;
        resources.ApplyResources(numDY, "numDY");
        numDY.MinValue = -100;
        numDY.Name = "numDY";
        numDY.Value = 1;
        numDY.ValueType = NumericValueType.Double;
        numDY.ValueChanging += numDY_ValueChanging;
        numDY.ValueChanged += numDY_ValueChanged;
        // 
        // numDZ
        // 
        numDZ.BackColor = Color.Transparent;
        resources.ApplyResources(numDZ, "numDZ");
        numDZ.MinValue = -100;
        numDZ.Name = "numDZ";
        numDZ.Value = 1;
        numDZ.ValueType = NumericValueType.Double;
        numDZ.ValueChanging += numDZ_ValueChanging;
        numDZ.ValueChanged += numDZ_ValueChanged;
        // 
        // chkDX
        // 
        resources.ApplyResources(chkDX, "chkDX");
        chkDX.Name = "chkDX";
        chkDX.CheckedChanged += chkDX_CheckedChanged;
        // 
        // chkDY
        // 
        resources.ApplyResources(chkDY, "chkDY");
        chkDY.Name = "chkDY";
        chkDY.CheckedChanged += chkDY_CheckedChanged;
        // 
        // chkDZ
        // 
        resources.ApplyResources(chkDZ, "chkDZ");
        chkDZ.Name = "chkDZ";
        chkDZ.CheckedChanged += chkDZ_CheckedChanged;
        // 
        // ToolMoveOptionsControl
        // 
        Controls.Add(chkDZ);
        Controls.Add(chkDY);
        Controls.Add(chkDX);
        Controls.Add(numDZ);
        Controls.Add(numDY);
        Controls.Add(btnOk);
        Controls.Add(numDX);
        Name = "ToolMoveOptionsControl";
        resources.ApplyResources(this, "$this");
        ((ISupportInitialize)numDX).EndInit();
        ((ISupportInitialize)numDY).EndInit();
        ((ISupportInitialize)numDZ).EndInit();
        ResumeLayout(false);
    }
    #endregion
}
