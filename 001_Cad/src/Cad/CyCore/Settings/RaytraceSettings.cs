/*
 * Holds the raytracer options (antialiasing, ambient occlusion, environment lighting, priority,
 * panorama and shadow sampling) and pushes them onto a renderer through ApplyToRenderer. The same
 * fifteen fields travel several ways. CopyAppTypeMembers copies them between instances for the
 * copy constructor, Clone and CopyValuesTo. They are saved and restored through .NET
 * serialization, read from and written to a config category, and edited on their own dialog page.
 * The parameterless constructor, the deserializing constructor and ReadDefaults name the same
 * default for each field, and each field uses one key string for both serialization and config. A
 * new field must therefore be added in every one of these places.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;
using Cad.Preview;
using Cad.CyGUI.Base;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Serialization;
using Cad.CyVisu.Public;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings {
    /// <summary>
    /// Serialization uses the custom constructor below together with GetObjectData, and both must
    /// list the same keys.
    /// </summary>
    [Serializable]
    public class RaytraceSettings : BaseProperties,
            ICyDialogPageProvider, ICyDialogDefaultsProvider {
        private AntialiasMode aaMode;
        private bool ambientOcclusion;
        private double ambientOcclusionIntensity;
        private bool ambientOcclusionShadowing;
        private double ambientOcclusionDistance;
        private int ambientOcclusionSamples;
        private bool environmentLighting;
        private double environmentLightingIntensity;
        private int environmentLightingSamples;
        private bool environmentLightingShadows;
        /// <summary>
        /// A System.Threading.ThreadPriority value that is only stored and passed to the renderer;
        /// nothing here applies it to a thread.
        /// </summary>
        private ThreadPriority priority;
        private bool panorama;
        /// <summary>
        /// Decides whether shadowSamples reaches the renderer at all; see ApplyToRenderer.
        /// </summary>
        private bool overrideShadowSettings;
        private int shadowSamples;
        private bool smoothShadows;

        /// <summary>
        /// Passes typeof(BView3D) and 0 to BaseProperties, then sets the defaults that the
        /// deserializing constructor and ReadDefaults repeat.
        /// </summary>
        public RaytraceSettings() : base(typeof(BView3D), 0) {
            aaMode = AntialiasMode.Simple;
            ambientOcclusion = false;
            ambientOcclusionIntensity = 0.75;
            ambientOcclusionShadowing = false;
            ambientOcclusionDistance = 1e+30;
            ambientOcclusionSamples = 10;
            environmentLighting = false;
            environmentLightingIntensity = 1.0;
            environmentLightingSamples = 20;
            environmentLightingShadows = true;
            priority = ThreadPriority.Normal;
            panorama = false;
            overrideShadowSettings = false;
            shadowSamples = 25;
            smoothShadows = false;
        }

        /// <summary>
        /// The base constructor copies the base properties, then all fifteen raytrace fields are
        /// copied from the source.
        /// </summary>
        public RaytraceSettings(RaytraceSettings source)
                : base(source) {
            @source.CopyAppTypeMembers(this);
        }

        /// <summary>
        /// Runs during deserialization. The base constructor reads its own part first, then each
        /// field is read under the key GetObjectData writes, with the parameterless constructor's
        /// default as the second argument.
        /// </summary>
        protected RaytraceSettings(SerializationInfo info, StreamingContext context)
                : base(info, context) {
            // Keys in this constructor match the field names and are the same strings used in
            // ReadDefaults and WriteDefaults.
            aaMode = info.Deserialize<AntialiasMode>("aaMode", AntialiasMode.Simple);
            ambientOcclusion = info.Deserialize<bool>("ambientOcclusion", false);
            ambientOcclusionIntensity = info.Deserialize<double>("ambientOcclusionIntensity", 0.75);
            ambientOcclusionShadowing = info.Deserialize<bool>("ambientOcclusionShadowing", false);
            ambientOcclusionDistance = info.Deserialize<double>("ambientOcclusionDistance",
                1e+30);
            ambientOcclusionSamples = info.Deserialize<int>("ambientOcclusionSamples", 10);
            environmentLighting = info.Deserialize<bool>("environmentLighting", false);
            environmentLightingIntensity = info.Deserialize<double>("environmentLightingIntensity",
                1.0);
            environmentLightingSamples = info.Deserialize<int>("environmentLightingSamples", 20);
            environmentLightingShadows = info.Deserialize<bool>("environmentLightingShadows",
                true);
            priority = info.Deserialize<ThreadPriority>("priority", ThreadPriority.Normal);
            panorama = info.Deserialize<bool>("panorama", false);
            overrideShadowSettings = info.Deserialize<bool>("overrideShadowSettings", false);
            shadowSamples = info.Deserialize<int>("shadowSamples", 25);
            smoothShadows = info.Deserialize<bool>("smoothShadows", false);
        }

        public AntialiasMode AAMode {
            get {
                return aaMode;
            }
            set {
                aaMode = value;
            }
        }

        public bool AmbientOcclusion {
            get {
                return ambientOcclusion;
            }
            set {
                ambientOcclusion = value;
            }
        }

        public double AmbientOcclusionIntensity {
            get {
                return ambientOcclusionIntensity;
            }
            set {
                ambientOcclusionIntensity = value;
            }
        }

        public bool AmbientOcclusionShadowing {
            get {
                return ambientOcclusionShadowing;
            }
            set {
                ambientOcclusionShadowing = value;
            }
        }

        public double AmbientOcclusionDistance {
            get {
                return ambientOcclusionDistance;
            }
            set {
                ambientOcclusionDistance = value;
            }
        }

        public int AmbientOcclusionSamples {
            get {
                return ambientOcclusionSamples;
            }
            set {
                ambientOcclusionSamples = value;
            }
        }

        public bool EnvironmentLighting {
            get {
                return environmentLighting;
            }
            set {
                environmentLighting = value;
            }
        }

        public double EnvironmentLightingIntensity {
            get {
                return environmentLightingIntensity;
            }
            set {
                environmentLightingIntensity = value;
            }
        }

        public int EnvironmentLightingSamples {
            get {
                return environmentLightingSamples;
            }
            set {
                environmentLightingSamples = value;
            }
        }

        public bool EnvironmentLightingShadows {
            get {
                return environmentLightingShadows;
            }
            set {
                environmentLightingShadows = value;
            }
        }

        public ThreadPriority Priority {
            get {
                return priority;
            }
            set {
                priority = value;
            }
        }

        public bool Panorama {
            get {
                return panorama;
            }
            set {
                panorama = value;
            }
        }

        public bool OverrideShadowSettings {
            get {
                return overrideShadowSettings;
            }
            set {
                overrideShadowSettings = value;
            }
        }

        public int ShadowSamples {
            get {
                return shadowSamples;
            }
            set {
                shadowSamples = value;
            }
        }

        public bool SmoothShadows {
            get {
                return smoothShadows;
            }
            set {
                smoothShadows = value;
            }
        }

        /// <summary>
        /// Copies every option onto the renderer in one pass. A null renderer throws at the first
        /// assignment.
        /// </summary>
        public void ApplyToRenderer(IRendererImage renderer) {
            renderer.AAMode = aaMode;
            renderer.AmbientOcclusion = ambientOcclusion;
            renderer.AmbientOcclusionIntensity = ambientOcclusionIntensity;
            renderer.AmbientOcclusionSamples = ambientOcclusionSamples;
            renderer.AmbientOcclusionShadowing = ambientOcclusionShadowing;
            renderer.AmbientOcclusionDistance = ambientOcclusionDistance;
            renderer.EnvironmentLighting = environmentLighting;
            renderer.EnvironmentLightingIntensity = environmentLightingIntensity;
            renderer.EnvironmentLightingSamples = environmentLightingSamples;
            renderer.EnvironmentLightingShadows = environmentLightingShadows;
            renderer.Priority = priority;
            renderer.Panorama = panorama;
            renderer.SmoothShadows = smoothShadows;
            // Shadow samples are sent only when the override is on, otherwise -1 is sent. For
            // example, shadowSamples 25 gives ShadowSampleCount -1 with the override off and 25
            // with it on.
            renderer.ShadowSampleCount = overrideShadowSettings ? shadowSamples : -1;
        }

        /// <summary>
        /// Throws on null. It does nothing when the destination is this object or not a
        /// RaytraceSettings, and it copies only the raytrace fields, not the base properties.
        /// </summary>
        public override void CopyValuesTo(CyDialogData destination) {
            if (destination == null) {
                throw new Cad.CyUtil.BaseArgumentNullException("destination");
            }
            if (destination == this) {
                return;
            }

            RaytraceSettings raytraceSettings = destination as RaytraceSettings;
            if (raytraceSettings == null) {
                return;
            }

            this.CopyAppTypeMembers(raytraceSettings);
        }

        /// <summary>
        /// Binds a new page to this object and adds it under the parent node when one is given,
        /// otherwise at the container's top level. Returns false only for null args.
        /// </summary>
        public bool AddDialogPages(CyDialogPageArgs args) {
            if (args == null) {
                return false;
            }

            RaytraceSettingsPage raytraceSettingsPage = new RaytraceSettingsPage();
            raytraceSettingsPage.SetDataReference(this);
            raytraceSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgRaytraceSettingsPage");
            raytraceSettingsPage.TreeImage = null;

            if (args.ParentPageNode != null) {
                args.ParentPageNode.PageNodes.Add(raytraceSettingsPage);
            } else {
                args.PageContainer.PageNodes.Add(raytraceSettingsPage);
            }

            return true;
        }

        /// <summary>
        /// Returns false without touching any field when the args have no config category; each
        /// read passes the constructor's default.
        /// </summary>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category == null) {
                return false;
            }

            aaMode = category.GetValue<AntialiasMode>("aaMode", AntialiasMode.Simple);
            ambientOcclusion = category.GetValue<bool>("ambientOcclusion", false);
            ambientOcclusionIntensity = category.GetValue<double>("ambientOcclusionIntensity",
                0.75);
            ambientOcclusionSamples = category.GetValue<int>("ambientOcclusionSamples", 10);
            ambientOcclusionShadowing = category.GetValue<bool>("ambientOcclusionShadowing",
                false);
            ambientOcclusionDistance = category.GetValue<double>("ambientOcclusionDistance",
                1e+30);
            environmentLighting = category.GetValue<bool>("environmentLighting", false);
            environmentLightingIntensity = category.GetValue<double>(
                "environmentLightingIntensity", 1.0);
            environmentLightingSamples = category.GetValue<int>("environmentLightingSamples",
                20);
            environmentLightingShadows = category.GetValue<bool>("environmentLightingShadows",
                true);
            priority = category.GetValue<ThreadPriority>("priority", ThreadPriority.Normal);
            panorama = category.GetValue<bool>("panorama", false);
            overrideShadowSettings = category.GetValue<bool>("overrideShadowSettings", false);
            shadowSamples = category.GetValue<int>("shadowSamples", 25);
            smoothShadows = category.GetValue<bool>("smoothShadows", false);
            return true;
        }

        /// <summary>
        /// Writes every field under the keys ReadDefaults reads and returns what PersistChanges
        /// reports, or false when there is no category.
        /// </summary>
        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category == null) {
                return false;
            }

            category.SetValue("aaMode", aaMode);
            category.SetValue("ambientOcclusion", ambientOcclusion);
            category.SetValue("ambientOcclusionIntensity", ambientOcclusionIntensity);
            category.SetValue("ambientOcclusionShadowing", ambientOcclusionShadowing);
            category.SetValue("ambientOcclusionDistance", ambientOcclusionDistance);
            category.SetValue("ambientOcclusionSamples", ambientOcclusionSamples);
            category.SetValue("environmentLighting", environmentLighting);
            category.SetValue("environmentLightingIntensity", environmentLightingIntensity);
            category.SetValue("environmentLightingSamples", environmentLightingSamples);
            category.SetValue("environmentLightingShadows", environmentLightingShadows);
            category.SetValue("priority", priority);
            category.SetValue("panorama", panorama);
            category.SetValue("overrideShadowSettings", overrideShadowSettings);
            category.SetValue("shadowSamples", shadowSamples);
            category.SetValue("smoothShadows", smoothShadows);
            return category.Configuration.PersistChanges();
        }

        /// <summary>
        /// Goes through the copy constructor, so the clone carries the base properties as well as
        /// the raytrace fields.
        /// </summary>
        public override object Clone() {
            return new RaytraceSettings(this);
        }

        /// <summary>
        /// Base data is written first, then the fields; the key strings must stay identical to
        /// those in the deserializing constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            info.AddValue("aaMode", aaMode);
            info.AddValue("ambientOcclusion", ambientOcclusion);
            info.AddValue("ambientOcclusionIntensity", ambientOcclusionIntensity);
            info.AddValue("ambientOcclusionShadowing", ambientOcclusionShadowing);
            info.AddValue("ambientOcclusionDistance", ambientOcclusionDistance);
            info.AddValue("ambientOcclusionSamples", ambientOcclusionSamples);
            info.AddValue("environmentLighting", environmentLighting);
            info.AddValue("environmentLightingIntensity", environmentLightingIntensity);
            info.AddValue("environmentLightingSamples", environmentLightingSamples);
            info.AddValue("environmentLightingShadows", environmentLightingShadows);
            info.AddValue("priority", priority);
            info.AddValue("panorama", panorama);
            info.AddValue("overrideShadowSettings", overrideShadowSettings);
            info.AddValue("shadowSamples", shadowSamples);
            info.AddValue("smoothShadows", smoothShadows);
        }

        /// <summary>
        /// Copies all fifteen fields without checks. A field left out here would be dropped by
        /// clones, the copy constructor and CopyValuesTo.
        /// </summary>
        private void CopyAppTypeMembers(RaytraceSettings destination) {
            destination.aaMode = this.aaMode;
            destination.ambientOcclusion = this.ambientOcclusion;
            destination.ambientOcclusionShadowing = this.ambientOcclusionShadowing;
            destination.ambientOcclusionIntensity = this.ambientOcclusionIntensity;
            destination.ambientOcclusionDistance = this.ambientOcclusionDistance;
            destination.ambientOcclusionSamples = this.ambientOcclusionSamples;
            destination.environmentLighting = this.environmentLighting;
            destination.environmentLightingIntensity = this.environmentLightingIntensity;
            destination.environmentLightingSamples = this.environmentLightingSamples;
            destination.environmentLightingShadows = this.environmentLightingShadows;
            destination.priority = this.priority;
            destination.panorama = this.panorama;
            destination.overrideShadowSettings = this.overrideShadowSettings;
            destination.shadowSamples = this.shadowSamples;
            destination.smoothShadows = this.smoothShadows;
        }
    }
}
