/*
 * Lets the user pick a country and then one of its cities, and writes the chosen city's data into
 * the page's WorldPositionData. Choosing a country rebuilds the city combo from that country's
 * list, selects its first city and pushes it to the data through UpdateDialogData(true). The
 * updatingDialogData flag keeps these steps from running UpdateDialogData while it is already in
 * progress.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

using Infragistics.Win.Misc;
using Cad.CyGUI.Base;

namespace Cad.CyCore
{
    /// <summary>
    /// WorldPositionDialog.
    /// </summary>
    public class WorldPositionDialog : CyUserDialogPage
    {
        /// <summary>
        /// One city entry; ToString returns only the city, so that is the text the city combo
        /// shows.
        /// </summary>
        private class WPDCity
        {
            public string country;
            public string city;
            public double longitude;
            public double latitude;
            /// <summary>
            /// Copied unchanged into TimeZone, while latitude and longitude are converted to
            /// radians.
            /// </summary>
            public double gmOffset;

            public override string ToString()
            {
                return city;
            }
        }

        private class WPDCityList : List<WPDCity>
        {
            public WPDCityList()
            {
            }
        }


        /// <summary>
        /// A country with its cities; ToString gives the text shown in comboCountry.
        /// </summary>
        private class WPDCountry
        {
            public string country;
            public WPDCityList cities;

            public override string ToString()
            {
                return country;
            }
        }

        private List<WPDCountry> countries;
        private IContainer components;
        private System.Windows.Forms.Label lblCountry;
        private Infragistics.Win.Misc.UltraGroupBox grpPosition;
        private System.Windows.Forms.Label lblCity;
        private System.Windows.Forms.ComboBox comboCity;
        private System.Windows.Forms.ComboBox comboCountry;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region ICyDialogPageNode implementation

        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // A call made while an update is already running returns NoAction and leaves the data
            // untouched.
            if (false != updatingDialogData)
            {
                return UpdateDialogDataResult.NoAction;
            }

            WorldPositionData data = this.Data as WorldPositionData;
            if (null == data)
            {
                // Error means the page's Data is not a WorldPositionData.
                return UpdateDialogDataResult.Error;
            }
            updatingDialogData = true;

            UpdateDialogDataResult result;
            
            if (updateDialogData)
            {
                // With no city selected, the data is left as it was but the result is still
                // DataUpdated.
                WPDCity location = comboCity.SelectedItem as WPDCity;
                if (null != location)
                {
                    data.City = location.city;
                    data.Country = location.country;
                    // The data holds radians, so a latitude of 90 degrees is stored as about
                    // 1.5708.
                    data.Latitude = Cad.CyMath.Util.DegreesToRadians(location.latitude);
                    data.Longitude = Cad.CyMath.Util.DegreesToRadians(location.longitude);
                    data.TimeZone = location.gmOffset;
                }
                result = UpdateDialogDataResult.DataUpdated;
            }
            else
            {
                // This direction does not set the combos from the data; it only reports
                // DialogUpdated.
                result = UpdateDialogDataResult.DialogUpdated;
            }
            updatingDialogData = false;
            return result;
        }

        #endregion

        #region overrides of CyUserDialogPage


        protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
        {
            base.OnInitDialogPage(sender, e);
            // On init, the dialog is updated from the data.
            this.UpdateDialogData(false);
        }

        #endregion

        private void comboCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (null != comboCountry.SelectedItem)
            {
                WPDCountry wpdCountry = comboCountry.SelectedItem as WPDCountry;
                if (null != wpdCountry)
                {
                    // Held true while the city list is rebuilt, then cleared before the single
                    // UpdateDialogData(true) call so that call is not rejected as NoAction.
                    updatingDialogData = true;
                    comboCity.Items.Clear();
                    foreach(WPDCity wpdCity in wpdCountry.cities)
                    {
                        comboCity.Items.Add(wpdCity);
                    }
                    // A country with no cities leaves nothing selected, so the following update
                    // writes nothing.
                    if(comboCity.Items.Count > 0)
                        comboCity.SelectedIndex = 0;
                    updatingDialogData = false;

                    this.UpdateDialogData(true);
                }
            }
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Cad.CyCore.WorldPositionDialog));
            this.lblCountry = new System.Windows.Forms.Label();
            this.grpPosition = new Infragistics.Win.Misc.UltraGroupBox();
            this.comboCity = new System.Windows.Forms.ComboBox();
            this.comboCountry = new System.Windows.Forms.ComboBox();
            this.lblCity = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grpPosition)).BeginInit();
            this.grpPosition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCountry
            // 
            resources.ApplyResources(this.lblCountry, "lblCountry");
            this.lblCountry.Name = "lblCountry";
            // 
            // grpPosition
            // 
            this.grpPosition.Controls.Add(this.comboCity);
            this.grpPosition.Controls.Add(this.comboCountry);
            this.grpPosition.Controls.Add(this.lblCity);
            this.grpPosition.Controls.Add(this.lblCountry);
            resources.ApplyResources(this.grpPosition, "grpPosition");
            this.grpPosition.Name = "grpPosition";
            // 
            // comboCity
            // 
            this.comboCity.FormattingEnabled = true;
            resources.ApplyResources(this.comboCity, "comboCity");
            this.comboCity.Name = "comboCity";
            // 
            // comboCountry
            // 
            this.comboCountry.FormattingEnabled = true;
            resources.ApplyResources(this.comboCountry, "comboCountry");
            this.comboCountry.Name = "comboCountry";
            this.comboCountry.SelectedIndexChanged += new System.EventHandler(this.comboCountry_SelectedIndexChanged);
            // 
            // lblCity
            // 
            resources.ApplyResources(this.lblCity, "lblCity");
            this.lblCity.Name = "lblCity";
            // 
            // WorldPositionDialog
            // 
            this.Controls.Add(this.grpPosition);
            this.Name = "WorldPositionDialog";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.grpPosition)).EndInit();
            this.grpPosition.ResumeLayout(false);
            this.grpPosition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
