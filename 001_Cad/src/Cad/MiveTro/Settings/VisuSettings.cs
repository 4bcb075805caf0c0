/*
 * Groups five visualization settings objects into one dialog object and moves two of them to and
 * from a preview control. The constructor adds the view, 3D snap, sun and moon, raytrace and
 * walkthrough settings to dataObjects and keeps each returned index. The properties use those
 * indices to find the objects again. ApplyToPreview and RetrieveFromPreview touch only the view
 * and snap settings, while ReadDefaults loads defaults for all five with a fallback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyCore.Settings;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.Settings
{
    public class VisuSettings : CyDialogObject
    {
        /// <summary>
        /// Positions in dataObjects returned by Add. The typed properties cast each slot with as,
        /// so a slot holding another type yields null.
        /// </summary>
        private readonly int viewDataIndex;
        private readonly int snap3dDataIndex;
        private readonly int sunAndMoonDataIndex;
        private readonly int raytraceDataIndex;
        private readonly int walkthroughDataIndex;

        public VisuSettings()
            : base()
        {
            ViewSettings viewData = new ViewSettings();
            Snap3dSettings snap3dData = new Snap3dSettings();
            CyCore.Graphics3D.SunAndMoonData sunAndMoonData = new CyCore.Graphics3D.SunAndMoonData();
            RaytraceSettings raytraceData = new RaytraceSettings();
            WalkthroughSettings walkthroughData = new WalkthroughSettings();

            viewDataIndex = dataObjects.Add(viewData);
            snap3dDataIndex = dataObjects.Add(snap3dData);
            sunAndMoonDataIndex = dataObjects.Add(sunAndMoonData);
            raytraceDataIndex = dataObjects.Add(raytraceData);
            walkthroughDataIndex = dataObjects.Add(walkthroughData);
        }

        /// <summary>
        /// Runs the parameterless constructor first so all five settings exist. Then it fills the
        /// view and snap settings from the preview; the other three keep their freshly constructed
        /// values.
        /// </summary>
        public VisuSettings(Preview.CadPreview previewControl)
            : this()
        {
            this.View.RetrieveFromPreview(previewControl);
            this.Snap3d.RetrieveFromPreview(previewControl);
        }

        public ViewSettings View { get { return dataObjects[viewDataIndex] as ViewSettings; } }
        public Snap3dSettings Snap3d { get { return dataObjects[snap3dDataIndex] as Snap3dSettings; } }
        public CyCore.Graphics3D.SunAndMoonData SunAndMoon { get { return dataObjects[sunAndMoonDataIndex] as CyCore.Graphics3D.SunAndMoonData; } }
        public RaytraceSettings Raytrace { get { return dataObjects[raytraceDataIndex] as RaytraceSettings; } }
        public WalkthroughSettings Walkthrough { get { return dataObjects[walkthroughDataIndex] as WalkthroughSettings; } }

        public void ApplyToPreview(Preview.CadPreview previewControl)
        {
            this.View.ApplyToPreview(previewControl);
            this.Snap3d.ApplyToPreview(previewControl);
        }

        public void RetrieveFromPreview(Preview.CadPreview previewControl)
        {
            this.View.RetrieveFromPreview(previewControl);
            this.Snap3d.RetrieveFromPreview(previewControl);
        }

        /// <summary>
        /// For each object, ReadDefaults is first tried with arguments built with false. If that
        /// returns false, it is called again with arguments from the other constructor. The five
        /// calls follow the order in which the objects were added.
        /// </summary>
        public void ReadDefaults()
        {
            if (this.View.ReadDefaults(new CyDialogDefaultsEventArgs(this.View, false)) == false)
            {
                this.View.ReadDefaults(new CyDialogDefaultsEventArgs(this.View));
            }

            if (this.Snap3d.ReadDefaults(new CyDialogDefaultsEventArgs(this.Snap3d, false)) == false)
            {
                this.Snap3d.ReadDefaults(new CyDialogDefaultsEventArgs(this.Snap3d));
            }

            if (this.SunAndMoon.ReadDefaults(new CyDialogDefaultsEventArgs(this.SunAndMoon, false)) == false)
            {
                this.SunAndMoon.ReadDefaults(new CyDialogDefaultsEventArgs(this.SunAndMoon));
            }

            if (this.Raytrace.ReadDefaults(new CyDialogDefaultsEventArgs(this.Raytrace, false)) == false)
            {
                this.Raytrace.ReadDefaults(new CyDialogDefaultsEventArgs(this.Raytrace));
            }

            if (this.Walkthrough.ReadDefaults(new CyDialogDefaultsEventArgs(this.Walkthrough, false)) == false)
            {
                this.Walkthrough.ReadDefaults(new CyDialogDefaultsEventArgs(this.Walkthrough));
            }
        }

        /// <summary>
        /// Sets the dialog title and has data and defaults events handled after the child pages, as
        /// the view visibility dialog does.
        /// </summary>
        public override IList PreparePageDialog(CyDialogPageArgs args)
        {
            ((Control)args.PageDialog).Text = ResourceHelper.GetString("strVisuSettingsDialogTitle");
            args.PageDialog.DataEventHandling = PageEventHandlingType.AfterChildPages;
            args.PageDialog.DefaultsEventHandling = PageEventHandlingType.AfterChildPages;

            return base.PreparePageDialog(args);
        }
    }
}
