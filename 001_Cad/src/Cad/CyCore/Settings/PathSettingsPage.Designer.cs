namespace Cad.CyCore.Settings {
	using System.ComponentModel;
	using Cad.CyUtil;
	using Cad.CyUtil.Configuration;
	using Cad.CyUtil.IO;
	using Cad.CyVisu;
	using Cad.CyVisu.Public;
	using Cad.CyGUI.Controls;
	using Cad.CyGUI.Base;
	using Infragistics.Win.Misc;
	using Infragistics.Win.UltraWinEditors;
	using Infragistics.Win.UltraWinToolbars;
	using Infragistics.Win.UltraWinTree;
	using System.Windows.Forms;

	public class PathSettingsPage : CyUserDialogPage {
		public PathSettingsPage()
		{
			InitializeComponent();
		}

		private Infragistics.Win.Misc.UltraGroupBox grpObjectPaths;
		private Cad.CyGUI.Controls.FolderListBox flbObjectPaths;
		private Infragistics.Win.Misc.UltraGroupBox grpTexturePaths;
		private Cad.CyGUI.Controls.FolderListBox flbTexturePaths;
		private Infragistics.Win.Misc.UltraGroupBox grpMaterialPaths;
		private Cad.CyGUI.Controls.FolderListBox flbMaterialPaths;
		private Infragistics.Win.Misc.UltraGroupBox grpGraphics2DPaths;
		private Cad.CyGUI.Controls.FolderListBox flbGraphics2DPaths;
		private Infragistics.Win.Misc.UltraGroupBox grpObjectGroupPaths;
		private Cad.CyGUI.Controls.FolderListBox flbObjectGroupPaths;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
		private Cad.CyGUI.Controls.FolderListBox flbPowerSymbolPaths;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose (disposing);
		}

		#region Create / Update Dialog

		/// <summary>
		/// distribute Data To Dialog / Dialog To Data (change Data)
		/// </summary>
		/// <param name="updateDialogData">TRUE, wenn Data Änderungen an DialogData gemacht werden sollen, Letzteres setzt voraus, dass ein Data-Objekt assoziiert ist</param>
		/// <returns>ERROR, NODATA, READ, WRITE</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData) {
			if (this.updatingDialogData) return UpdateDialogDataResult.ERROR;
			PathSettings paths = base.Data as PathSettings;
			if (paths == null) return UpdateDialogDataResult.NODATA;
			this.updatingDialogData = true;
			UpdateDialogDataResult result;

			if (updateDialogData) {
				// materialpaths - user-defined
				PathList customList = new PathList();
				foreach (PathListItem pathItem in paths.MaterialPaths) {
					if (pathItem.LocationType == PathLocation.UserDefined) {
						customList.Add(pathItem);
					}
				}

				paths.MaterialPaths.Clear();
				//add paths to material paths
				foreach (PathListItem item in this.flbMaterialPaths.PathListItems) {
                    if (System.IO.Directory.Exists(item.Path)) {
						paths.MaterialPaths.Add(item);
					}
				}
				paths.MaterialPaths.AddRange(customList);
				customList.Clear();

				// objectpaths - user-defined
				foreach (PathListItem pathItem in paths.ObjectPaths) {
					if (pathItem.LocationType == PathLocation.UserDefined) {
						customList.Add(pathItem);
					}
				}

				paths.ObjectPaths.Clear();
				//add paths to object paths
				foreach (PathListItem item in this.flbObjectPaths.PathListItems) {
					PathListItem pathItem = item as PathListItem;
					if (pathItem != null) {
                        if (System.IO.Directory.Exists(pathItem.Path)) {
							paths.ObjectPaths.Add(pathItem);
						}
					}
				}
				paths.ObjectPaths.AddRange(customList);
				customList.Clear();

				// texturepaths - user-defined
				foreach (PathListItem pathItem in paths.TexturePaths) {
					if (pathItem.LocationType == PathLocation.UserDefined) {
						customList.Add(pathItem);
					}
				}

				paths.TexturePaths.Clear();
				//add paths to texture paths
				foreach (PathListItem item in this.flbTexturePaths.PathListItems) {
					PathListItem pathItem = item as PathListItem;
					if (pathItem != null) {
                        if (System.IO.Directory.Exists(pathItem.Path)) {
							paths.TexturePaths.Add(pathItem);
						}
					}
				}
				paths.TexturePaths.AddRange(customList);
				customList.Clear();

				// graphics2dpaths - user-defined
				foreach (PathListItem pathItem in paths.Graphics2DPaths) {
					if (pathItem.LocationType == PathLocation.UserDefined) {
						customList.Add(pathItem);
					}
				}

				paths.Graphics2DPaths.Clear();
				//add paths to graphics 2d paths
				foreach (PathListItem item in this.flbGraphics2DPaths.PathListItems) {
					PathListItem pathItem = item as PathListItem;
					if (pathItem != null) {
                        if (System.IO.Directory.Exists(pathItem.Path)) {
                            paths.Graphics2DPaths.Add(pathItem);
                        }
					}
				}
				paths.Graphics2DPaths.AddRange(customList);
				customList.Clear();

				// group objectpaths - user-defined
				foreach (PathListItem pathItem in paths.ObjectGroupPaths) {
					if (pathItem.LocationType == PathLocation.UserDefined) {
						customList.Add(pathItem);
					}
				}

				paths.ObjectGroupPaths.Clear();
				//add paths to object group paths
				foreach (PathListItem item in this.flbObjectGroupPaths.PathListItems) {
					PathListItem pathItem = item as PathListItem;
					if (pathItem != null) {
                        if (System.IO.Directory.Exists(pathItem.Path)) {
                            paths.ObjectGroupPaths.Add(pathItem);
						}
					}
				}
				paths.ObjectGroupPaths.AddRange(customList);
				customList.Clear();

                 // Add Powersymbolpaths: - user-defined
                foreach (PathListItem pathItem in paths.PowerSymbolGroupPaths) {
                    if (pathItem.LocationType == PathLocation.UserDefined) {
                        customList.Add(pathItem);
                    }
                }

                paths.PowerSymbolGroupPaths.Clear();
                //add paths to power symbol paths
                foreach (PathListItem item in this.flbPowerSymbolPaths.PathListItems) {
                    PathListItem pathItem = item as PathListItem;
                    if (pathItem != null) {
                        if (System.IO.Directory.Exists(pathItem.Path)) {
                            paths.PowerSymbolGroupPaths.Add(pathItem);
                        }
                    }
                }
                paths.PowerSymbolGroupPaths.AddRange(customList);
                customList.Clear();
				result = UpdateDialogDataResult.WRITE;
			}
			else {
				flbMaterialPaths.ClearListView();
				foreach (PathListItem item in paths.MaterialPaths) {
					flbMaterialPaths.AddPathItem(item);
				}
				flbObjectPaths.ClearListView();
				foreach (PathListItem item in paths.ObjectPaths) {
					flbObjectPaths.AddPathItem(item);
				}
				flbTexturePaths.ClearListView();
				foreach (PathListItem item in paths.TexturePaths) {
					flbTexturePaths.AddPathItem(item);
				}
				flbGraphics2DPaths.ClearListView();
				foreach (PathListItem item in paths.Graphics2DPaths) {
					flbGraphics2DPaths.AddPathItem(item);
				}
				flbObjectGroupPaths.ClearListView();
				foreach (PathListItem item in paths.ObjectGroupPaths) {
					flbObjectGroupPaths.AddPathItem(item);
				}
                flbPowerSymbolPaths.ClearListView();
                foreach (PathListItem item in paths.PowerSymbolGroupPaths) {
                    flbPowerSymbolPaths.AddPathItem(item);
                }
                result = UpdateDialogDataResult.READ;
			}
			this.updatingDialogData = false;
			return result;
		}

		#endregion


		#region Vom Windows Form Designer generierter Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Cad.CyCore.Settings.PathSettingsPage));
            this.grpObjectPaths = new Infragistics.Win.Misc.UltraGroupBox();
            this.flbObjectPaths = new Cad.CyGUI.Controls.FolderListBox();
            this.grpTexturePaths = new Infragistics.Win.Misc.UltraGroupBox();
            this.flbTexturePaths = new Cad.CyGUI.Controls.FolderListBox();
            this.grpMaterialPaths = new Infragistics.Win.Misc.UltraGroupBox();
            this.flbMaterialPaths = new Cad.CyGUI.Controls.FolderListBox();
            this.grpGraphics2DPaths = new Infragistics.Win.Misc.UltraGroupBox();
            this.flbGraphics2DPaths = new Cad.CyGUI.Controls.FolderListBox();
            this.grpObjectGroupPaths = new Infragistics.Win.Misc.UltraGroupBox();
            this.flbObjectGroupPaths = new Cad.CyGUI.Controls.FolderListBox();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.flbPowerSymbolPaths = new Cad.CyGUI.Controls.FolderListBox();
            ((System.ComponentModel.ISupportInitialize)(this.grpObjectPaths)).BeginInit();
            this.grpObjectPaths.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpTexturePaths)).BeginInit();
            this.grpTexturePaths.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpMaterialPaths)).BeginInit();
            this.grpMaterialPaths.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpGraphics2DPaths)).BeginInit();
            this.grpGraphics2DPaths.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpObjectGroupPaths)).BeginInit();
            this.grpObjectGroupPaths.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // grpObjectPaths
            // 
            this.grpObjectPaths.Controls.Add(this.flbObjectPaths);
            resources.ApplyResources(this.grpObjectPaths, "grpObjectPaths");
            this.grpObjectPaths.Name = "grpObjectPaths";
            // 
            // flbObjectPaths
            // 
            this.flbObjectPaths.ClmNameHeader = "Bezeichnung";
            this.flbObjectPaths.ClmPathHeader = "Pfad";
            resources.ApplyResources(this.flbObjectPaths, "flbObjectPaths");
            this.flbObjectPaths.Name = "flbObjectPaths";
            // 
            // grpTexturePaths
            // 
            this.grpTexturePaths.Controls.Add(this.flbTexturePaths);
            resources.ApplyResources(this.grpTexturePaths, "grpTexturePaths");
            this.grpTexturePaths.Name = "grpTexturePaths";
            // 
            // flbTexturePaths
            // 
            this.flbTexturePaths.ClmNameHeader = "Bezeichnung";
            this.flbTexturePaths.ClmPathHeader = "Pfad";
            resources.ApplyResources(this.flbTexturePaths, "flbTexturePaths");
            this.flbTexturePaths.Name = "flbTexturePaths";
            // 
            // grpMaterialPaths
            // 
            this.grpMaterialPaths.Controls.Add(this.flbMaterialPaths);
            resources.ApplyResources(this.grpMaterialPaths, "grpMaterialPaths");
            this.grpMaterialPaths.Name = "grpMaterialPaths";
            // 
            // flbMaterialPaths
            // 
            this.flbMaterialPaths.ClmNameHeader = "Bezeichnung";
            this.flbMaterialPaths.ClmPathHeader = "Pfad";
            resources.ApplyResources(this.flbMaterialPaths, "flbMaterialPaths");
            this.flbMaterialPaths.Name = "flbMaterialPaths";
            // 
            // grpGraphics2DPaths
            // 
            this.grpGraphics2DPaths.Controls.Add(this.flbGraphics2DPaths);
            resources.ApplyResources(this.grpGraphics2DPaths, "grpGraphics2DPaths");
            this.grpGraphics2DPaths.Name = "grpGraphics2DPaths";
            // 
            // flbGraphics2DPaths
            // 
            this.flbGraphics2DPaths.ClmNameHeader = "Bezeichnung";
            this.flbGraphics2DPaths.ClmPathHeader = "Pfad";
            resources.ApplyResources(this.flbGraphics2DPaths, "flbGraphics2DPaths");
            this.flbGraphics2DPaths.Name = "flbGraphics2DPaths";
            // 
            // grpObjectGroupPaths
            // 
            this.grpObjectGroupPaths.Controls.Add(this.flbObjectGroupPaths);
            resources.ApplyResources(this.grpObjectGroupPaths, "grpObjectGroupPaths");
            this.grpObjectGroupPaths.Name = "grpObjectGroupPaths";
            // 
            // flbObjectGroupPaths
            // 
            this.flbObjectGroupPaths.ClmNameHeader = "Bezeichnung";
            this.flbObjectGroupPaths.ClmPathHeader = "Pfad";
            resources.ApplyResources(this.flbObjectGroupPaths, "flbObjectGroupPaths");
            this.flbObjectGroupPaths.Name = "flbObjectGroupPaths";
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Controls.Add(this.flbPowerSymbolPaths);
            resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            // 
            // flbPowerSymbolPaths
            // 
            this.flbPowerSymbolPaths.ClmNameHeader = "Bezeichnung";
            this.flbPowerSymbolPaths.ClmPathHeader = "Pfad";
            resources.ApplyResources(this.flbPowerSymbolPaths, "flbPowerSymbolPaths");
            this.flbPowerSymbolPaths.Name = "flbPowerSymbolPaths";
            // 
            // PathSettingsPage
            // 
            this.Controls.Add(this.ultraGroupBox1);
            this.Controls.Add(this.grpObjectGroupPaths);
            this.Controls.Add(this.grpGraphics2DPaths);
            this.Controls.Add(this.grpMaterialPaths);
            this.Controls.Add(this.grpTexturePaths);
            this.Controls.Add(this.grpObjectPaths);
            this.Name = "PathSettingsPage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.grpObjectPaths)).EndInit();
            this.grpObjectPaths.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpTexturePaths)).EndInit();
            this.grpTexturePaths.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpMaterialPaths)).EndInit();
            this.grpMaterialPaths.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpGraphics2DPaths)).EndInit();
            this.grpGraphics2DPaths.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpObjectGroupPaths)).EndInit();
            this.grpObjectGroupPaths.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
		}

		#endregion

	}
}
