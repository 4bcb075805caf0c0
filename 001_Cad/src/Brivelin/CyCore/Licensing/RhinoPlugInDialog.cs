/*
 * Lists the plug-ins whose plug-in object implements ILicenseComponent and lets the user request
 * or import a key file for the selected one. Both buttons are enabled only while an unlicensed
 * component is selected, and each click handler checks the same condition again. Importing passes
 * the file to the component for reading and copies it into the global licenses folder unless it
 * already lies there. The handler then reports the outcome and repaints the list.
 */
using Brivelin.CyCore.PlugIn;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.IO;
using Brivelin.CyUtil.Licensing;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Brivelin.CyCore.Licensing
{
  /// <summary>
  /// Implementation of the license dialog for Rhino.
  /// </summary>
  public class RhinoPlugInDialog : CyDialog
  {
    private LicenseComponentListBox licenseComponentListBox;
    private System.ComponentModel.Container components = null;
    private Button btnRequestKeyFile;
    private Button btnReadKeyFile;

    public RhinoPlugInDialog ()
      : base ( DialogCreateFlags.WithHelp )
    {
      InitializeComponent ();

      // The list box gets the initial focus so that the user can pick a component right away.
      this.initiallyFocusedControl = this.licenseComponentListBox;
    }

    protected override void Dispose ( bool disposing )
    {
      if ( disposing && components != null )
      {
        components.Dispose ();
      }
      base.Dispose ( disposing );
    }

    protected override void OnInitDialog ( object sender, CyInitDialogEventArgs e )
    {
      base.OnInitDialog ( sender, e );

      // The list is cleared first, so initializing the dialog again does not duplicate entries.
      licenseComponentListBox.Items.Clear ();
      foreach ( PlugInData plugIn in DalraVelHost.PlugIns )
      {
        // Plug-ins without a license component are left out of the list entirely.
        if ( plugIn.PlugIn as ILicenseComponent != null )
          licenseComponentListBox.Items.Add ( new LicenseComponentListBoxItem ( plugIn ) );
      }
    }

    private void btnRequestKeyFile_Click ( Object sender, EventArgs e )
    {
      LicenseComponentListBoxItem item = licenseComponentListBox.SelectedItem as LicenseComponentListBoxItem;
      // Same condition that disables the buttons: no selection, no component, or a component that
      // is already licensed.
      if ( item == null || item.LicenseComponent == null || item.LicenseComponent.IsLicensed )
        return;

      // The component's ApplicationID is passed to the request dialog.
      new UserInfoDialog ( item.LicenseComponent.ApplicationID ).ShowDialog ( this );
    }

    private void btnReadKeyFile_Click ( Object sender, EventArgs e )
    {
      LicenseComponentListBoxItem item = licenseComponentListBox.SelectedItem as LicenseComponentListBoxItem;
      if ( item == null || item.LicenseComponent == null || item.LicenseComponent.IsLicensed )
        return;

      // The file dialog's title reuses the button text and later serves as the caption of every
      // message box.
      OpenFileDialog openFileDialog = new OpenFileDialog
        {
          Filter = ResourceHelper.GetString("strLicensingFileFilter"), 
          Title = this.btnReadKeyFile.Text
        };
      if ( openFileDialog.ShowDialog ( this ) == DialogResult.OK )
      {
        // Only the bare file name is kept here. It is empty when the chosen path ends in a
        // separator, which the check below rejects.
        var fileName = Path.GetFileName(openFileDialog.FileName);
        try
        {
          // Validate name
          if ( string.IsNullOrEmpty ( fileName) )
            throw new CyMath.InvalidPathException("Invalid file name.");

          // Read license file
          var result = item.LicenseComponent.ReadLicenseFile(openFileDialog.FileName);
          // Even after a successful read, IsLicensed is checked separately below, because reading
          // a file does not guarantee a valid license.
          if (result != 0) // Success
          {
            // Save license file to internal license folder
            var newLicenseFile = Path.Combine(GlobalConfig.LicensesPath, fileName);
            // The case-insensitive comparison skips the copy when the file was picked from the
            // licenses folder itself. File.Copy does not overwrite, so if a same-named file
            // already exists the exception goes to the generic catch.
            if (!newLicenseFile.Equals(openFileDialog.FileName, StringComparison.InvariantCultureIgnoreCase))
              File.Copy ( openFileDialog.FileName, newLicenseFile );

            // Notify about new license
            if (item.LicenseComponent.IsLicensed)
              ShowSuccessMessage ( openFileDialog.Title );
            else
              LicenseHelper.ShowLastError(openFileDialog.Title);
          }
          else
          {
            // On failure the component's last error is shown first, followed by a generic failure
            // message.
            LicenseHelper.ShowLastError ( openFileDialog.Title );
            MessageBox.Show(ResourceHelper.GetString("strLicenseFailure"), openFileDialog.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
        catch ( LicensingValidationException exc)
        {
          // Validation failures are shown to the user and logged. Any other exception below is
          // only logged.
          LicenseHelper.ShowLastError ( openFileDialog.Title );
          Logging.Log(this, exc);
        }
        catch ( Exception exc)
        {
          Logging.Log(this, exc);
        }
        // Runs after every confirmed file choice, whatever the outcome, so the list redraws each
        // component's current licensing state.
        licenseComponentListBox.Refresh ();
      }
    }

    /// <summary>
    /// Enables/disables the licensing and key file buttons
    /// </summary>
    private void licenseComponentListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // An item that is not a LicenseComponentListBoxItem counts as no selection.
      LicenseComponentListBoxItem item = licenseComponentListBox.SelectedItem as LicenseComponentListBoxItem;
      if ( item == null || item.LicenseComponent == null || item.LicenseComponent.IsLicensed )
      {
        btnRequestKeyFile.Enabled = false;
        btnReadKeyFile.Enabled = false;
        return;
      }
      btnRequestKeyFile.Enabled = true;
      btnReadKeyFile.Enabled = true;
    }

    /// <summary>
    /// Used only after the component reports that it is licensed.
    /// </summary>
    private static void ShowSuccessMessage ( string title )
    {
      MessageBox.Show ( ResourceHelper.GetString ( "strLicenseSuccess" ), title, MessageBoxButtons.OK, MessageBoxIcon.Information );
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent ()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RhinoPlugInDialog));
      this.licenseComponentListBox = new LicenseComponentListBox();
      this.btnRequestKeyFile = new System.Windows.Forms.Button();
      this.btnReadKeyFile = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // licenseComponentListBox
      // 
      this.licenseComponentListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.licenseComponentListBox.FormattingEnabled = true;
      resources.ApplyResources(this.licenseComponentListBox, "licenseComponentListBox");
      this.licenseComponentListBox.Name = "licenseComponentListBox";
      this.licenseComponentListBox.SelectedIndexChanged += new System.EventHandler(this.licenseComponentListBox_SelectedIndexChanged);
      // 
      // btnRequestKeyFile
      // 
      resources.ApplyResources(this.btnRequestKeyFile, "btnRequestKeyFile");
      this.btnRequestKeyFile.Name = "btnRequestKeyFile";
      this.btnRequestKeyFile.UseVisualStyleBackColor = true;
      this.btnRequestKeyFile.Click += new System.EventHandler(this.btnRequestKeyFile_Click);
      // 
      // btnReadKeyFile
      // 
      resources.ApplyResources(this.btnReadKeyFile, "btnReadKeyFile");
      this.btnReadKeyFile.Name = "btnReadKeyFile";
      this.btnReadKeyFile.UseVisualStyleBackColor = true;
      this.btnReadKeyFile.Click += new System.EventHandler(this.btnReadKeyFile_Click);
      // 
      // RhinoPlugInDialog
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.btnReadKeyFile);
      this.Controls.Add(this.btnRequestKeyFile);
      this.Controls.Add(this.licenseComponentListBox);
      this.Name = "RhinoPlugInDialog";
      // Each call moves a control to the front, so the final z-order from front to back is
      // btnReadKeyFile, btnRequestKeyFile, then the list box, ahead of any controls the base
      // dialog added.
      this.Controls.SetChildIndex(this.licenseComponentListBox, 0);
      this.Controls.SetChildIndex(this.btnRequestKeyFile, 0);
      this.Controls.SetChildIndex(this.btnReadKeyFile, 0);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
