/*
 * Holds the editable parameters of one light source and moves them between scene light nodes
 * (CopyValuesFrom and CopyValuesTo with ILightNode), other instances (CopyValuesTo with
 * CyDialogData and the copy constructor) and serialized data (GetObjectData and the matching
 * constructor). AddDialogPages picks a property page from the HasPosition and HasDirection flags
 * and gives the page this object through SetDataReference. PreviewIndex decides how the dialog
 * preview works. A negative index makes CreatePreviewObject build a standalone light. A
 * non-negative index selects one light out of the lights that ExtractLights returns for
 * PreviewNode, and that light gets a half-transparent indicator solid. Dragging a movable
 * indicator rewrites Position and fires UpdateDialog so the open page catches up.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Serialization;
using Cad.CyVisu;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.Preview;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D;

[Serializable]
public class LightSourceProperties : BaseProperties, ICyDialogPageProvider, ICyDialogPreviewProvider
{
    /// <summary>
    /// Shared instance built by the parameterless constructor; it is mutable, so any change made
    /// through Empty is seen by every user of Empty.
    /// </summary>
    public static readonly LightSourceProperties Empty = new LightSourceProperties();

    private string mLightName = string.Empty;

    private string mLightFactory = string.Empty;

    private bool mLightEnabled;

    private Color mLightColor = Color.Empty;

    private double mLIghtIntensity;

    private bool mHasAmbient;

    private double mAmbientIntensity;

    private bool mHasPosition;

    private Vector3 mPosition = new Vector3();

    private bool mHasDirection;

    private Vector3 mDirection = new Vector3(0.0, 0.0, -1.0);

    private bool mHasCone;

    private double mCutoffAngle;

    private double mCutoffExponent;

    private bool mHasDistanceAttenuation;

    private double mConstantAttenuation;

    private double mLinearAttenuation;

    private double mQuadraticAttenuation;

    private double mPower;

    private bool mCastsShadows;

    /// <summary>
    /// Index of the edited light among the lights that ExtractLights returns for PreviewNode; -1,
    /// the default, marks a standalone light for which CreatePreviewObject makes its own preview
    /// light.
    /// </summary>
    private int mPreviewIndex = -1;

    private CadPreview mPreview;

    private ISceneNode mPreviewNode;

    /// <summary>
    /// Node supplied from outside; if set before Preview3D is assigned, it becomes PreviewNode and
    /// is added to the preview scene. It is the only preview reference that CopyValuesTo passes on.
    /// </summary>
    private ISceneNode mExternalPreviewNode;

    /// <summary>
    /// Light found inside PreviewNode at PreviewIndex, looked up lazily by UpdatePreviewObject and
    /// then used as the target of CopyValuesTo and of drag updates.
    /// </summary>
    private ILightNode mPreviewLight;

    /// <summary>
    /// Helper solid drawn in the light colour to show where the light sits or points;
    /// CreatePositionIndicator disposes the previous one before building a new one.
    /// </summary>
    private ISceneNode mPreviewPositionIndicator;

    /// <summary>
    /// Difference between the light position and the pick point at drag start, so the light keeps
    /// its distance from the cursor instead of jumping onto it.
    /// </summary>
    private Vector3 positionOffset;

    /// <summary>
    /// A value below 0.01 makes the indicator sphere fall back to 2.5 % of the preview node's
    /// largest world extent.
    /// </summary>
    private double mLightRadius;

    private int mShadowSamples = 25;

    private bool mSmoothShadow = true;

    private bool mShowLightPreview = false;

    public string Name
    {
        get => mLightName;
        // Null is ignored, so the name keeps its previous value and never becomes null through
        // this setter.
        set
        {
            if (value != null)
            {
                mLightName = value;
            }
        }
    }

    public string Factory
    {
        get => mLightFactory;
        // Same null rule as Name; CopyValuesTo(ILightNode) requires this to equal the target
        // node's Factory.Name.
        set
        {
            if (value != null)
            {
                mLightFactory = value;
            }
        }
    }

    public bool Enabled
    {
        get => mLightEnabled;
        set => mLightEnabled = value;
    }

    public Color LightColor
    {
        // Alpha is forced to 255 on read and write, so the colour is always opaque; ARGB (128, 10,
        // 20, 30) becomes (255, 10, 20, 30), and the initial Color.Empty reads back as opaque
        // black.
        get
        {
            if (mLightColor.A < byte.MaxValue)
            {
                mLightColor = Color.FromArgb(255, mLightColor);
            }
            return mLightColor;
        }
        set
        {
            mLightColor = value;
            if (mLightColor.A < byte.MaxValue)
            {
                mLightColor = Color.FromArgb(255, mLightColor);
            }
        }
    }

    public double Intensity
    {
        get => mLIghtIntensity;
        set => mLIghtIntensity = value;
    }

    public bool HasAmbient
    {
        get => mHasAmbient;
        set => mHasAmbient = value;
    }

    public double AmbientIntensity
    {
        get => mAmbientIntensity;
        set => mAmbientIntensity = value;
    }

    public bool HasPosition
    {
        get => mHasPosition;
        set => mHasPosition = value;
    }

    public Vector3 Position
    {
        get => mPosition;
        // Values are copied into the existing vector instead of replacing it, so the getter hands
        // out the live internal instance; null is ignored.
        set
        {
            if (value != null)
            {
                mPosition.CopyValuesFrom(value);
            }
        }
    }

    public bool HasDirection
    {
        get => mHasDirection;
        set => mHasDirection = value;
    }

    public Vector3 Direction
    {
        get => mDirection;
        // Same copy-in rule as Position; the default is (0, 0, -1).
        set
        {
            if (value != null)
            {
                mDirection.CopyValuesFrom(value);
            }
        }
    }

    public bool HasCone
    {
        get => mHasCone;
        set => mHasCone = value;
    }

    public double CutoffAngle
    {
        get => mCutoffAngle;
        set => mCutoffAngle = value;
    }

    public double CutoffExponent
    {
        get => mCutoffExponent;
        set => mCutoffExponent = value;
    }

    public bool HasDistanceAttenuation
    {
        get => mHasDistanceAttenuation;
        set => mHasDistanceAttenuation = value;
    }

    public double ConstantAttenuation
    {
        get => mConstantAttenuation;
        set => mConstantAttenuation = value;
    }

    public double LinearAttenuation
    {
        get => mLinearAttenuation;
        set => mLinearAttenuation = value;
    }

    public double QuadraticAttenuation
    {
        get => mQuadraticAttenuation;
        set => mQuadraticAttenuation = value;
    }

    public double Power
    {
        get => mPower;
        set => mPower = value;
    }

    public bool CastsShadows
    {
        get => mCastsShadows;
        set => mCastsShadows = value;
    }

    public int PreviewIndex
    {
        get => mPreviewIndex;
        set => mPreviewIndex = value;
    }

    public bool ShowLightPreview
    {
        get => mShowLightPreview;
        set => mShowLightPreview = value;
    }

    public ISceneNode PreviewNode
    {
        get => mPreviewNode;
        set => mPreviewNode = value;
    }

    public ISceneNode ExternalPreviewNode
    {
        get => mExternalPreviewNode;
        set => mExternalPreviewNode = value;
    }

    public double Radius
    {
        get => mLightRadius;
        set => mLightRadius = value;
    }

    public int ShadowSamples
    {
        get => mShadowSamples;
        set => mShadowSamples = value;
    }

    public bool CastsSmoothShadows
    {
        get => mSmoothShadow;
        set => mSmoothShadow = value;
    }

    public LightSourceProperties()
        : base(null, 0)
    {
    }

    public LightSourceProperties(Type baseObjectType, int subType)
        : base(baseObjectType, subType)
    {
    }

    public LightSourceProperties(LightSourceProperties source)
        : base(source)
    {
        // The cast binds the call to the inherited CyDialogData overload instead of
        // CopyValuesFrom(ILightNode) declared below.
        CopyValuesFrom((CyDialogData)source);
    }

    public LightSourceProperties(ILightNode source)
        : base(null, 0)
    {
        // Factory is taken from the node's Factory.Name, so this object can later be written back
        // with CopyValuesTo(ILightNode) to nodes of that factory.
        CopyValuesFrom(source);
    }

    public LightSourceProperties(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // Each key here must match the one written by GetObjectData; these keys are read with
        // info.GetValue directly.
        mLightName = (string)info.GetValue("Name", typeof(string));
        mLightFactory = (string)info.GetValue("Factory", typeof(string));
        mLightEnabled = (bool)info.GetValue("Enabled", typeof(bool));
        mLightColor = (Color)info.GetValue("LightColor", typeof(Color));
        mLIghtIntensity = (double)info.GetValue("Intensity", typeof(double));
        mHasAmbient = (bool)info.GetValue("HasAmbient", typeof(bool));
        mAmbientIntensity = (double)info.GetValue("AmbientIntensity", typeof(double));
        mHasPosition = (bool)info.GetValue("HasPosition", typeof(bool));
        mPosition.x = (double)info.GetValue("PositionX", typeof(double));
        mPosition.y = (double)info.GetValue("PositionY", typeof(double));
        mPosition.z = (double)info.GetValue("PositionZ", typeof(double));
        mHasDirection = (bool)info.GetValue("HasDirection", typeof(bool));
        mDirection.x = (double)info.GetValue("DirectionX", typeof(double));
        mDirection.y = (double)info.GetValue("DirectionY", typeof(double));
        mDirection.z = (double)info.GetValue("DirectionZ", typeof(double));
        mHasCone = (bool)info.GetValue("HasCone", typeof(bool));
        mCutoffAngle = (double)info.GetValue("CutoffAngle", typeof(double));
        mCutoffExponent = (double)info.GetValue("CutoffExponent", typeof(double));
        mHasDistanceAttenuation = (bool)info.GetValue("HasDistanceAttenuation", typeof(bool));
        mConstantAttenuation = (double)info.GetValue("ConstantAttenuation", typeof(double));
        mLinearAttenuation = (double)info.GetValue("LinearAttenuation", typeof(double));
        mQuadraticAttenuation = (double)info.GetValue("QuadraticAttenuation", typeof(double));
        mPower = (double)info.GetValue("Power", typeof(double));
        mCastsShadows = (bool)info.GetValue("CastsShadows", typeof(bool));
        mPreviewIndex = (int)info.GetValue("PreviewIndex", typeof(int));
        // The last three values go through Util.Deserialize with 0.0, 25 and true, the same values
        // the field initializers use.
        mLightRadius = Cad.CyUtil.Serialization.Util.Deserialize(info, "Radius", 0.0);
        mShadowSamples = Cad.CyUtil.Serialization.Util.Deserialize(info, "ShadowSamples", 25);
        mSmoothShadow = Cad.CyUtil.Serialization.Util.Deserialize(info, "CastsSmoothShadows", true);
    }

    public override void CopyValuesTo(CyDialogData destination)
    {
        if (destination == null)
        {
            throw new BaseArgumentNullException("destination");
        }
        // Copying onto itself does nothing.
        if (destination == this)
        {
            return;
        }
        // A destination of another CyDialogData type is left unchanged, without error.
        var lightSourceProperties = destination as LightSourceProperties;
        if (lightSourceProperties == null)
        {
            return;
        }
        lightSourceProperties.mLightName = mLightName;
        lightSourceProperties.mLightFactory = mLightFactory;
        lightSourceProperties.mLightEnabled = mLightEnabled;
        lightSourceProperties.mLightColor = mLightColor;
        lightSourceProperties.mLIghtIntensity = mLIghtIntensity;
        lightSourceProperties.mHasAmbient = mHasAmbient;
        lightSourceProperties.mAmbientIntensity = mAmbientIntensity;
        lightSourceProperties.mHasPosition = mHasPosition;
        lightSourceProperties.mPosition.CopyValuesFrom(mPosition);
        lightSourceProperties.mHasDirection = mHasDirection;
        lightSourceProperties.mDirection.CopyValuesFrom(mDirection);
        lightSourceProperties.mHasCone = mHasCone;
        lightSourceProperties.mCutoffAngle = mCutoffAngle;
        lightSourceProperties.mCutoffExponent = mCutoffExponent;
        lightSourceProperties.mHasDistanceAttenuation = mHasDistanceAttenuation;
        lightSourceProperties.mConstantAttenuation = mConstantAttenuation;
        lightSourceProperties.mLinearAttenuation = mLinearAttenuation;
        lightSourceProperties.mQuadraticAttenuation = mQuadraticAttenuation;
        lightSourceProperties.mPower = mPower;
        lightSourceProperties.mCastsShadows = mCastsShadows;
        lightSourceProperties.mPreviewIndex = mPreviewIndex;
        // Of the preview state only the external node reference is shared; the CadPreview,
        // PreviewNode, the looked-up light, the indicator and ShowLightPreview stay with this
        // instance.
        lightSourceProperties.mExternalPreviewNode = mExternalPreviewNode;
        lightSourceProperties.mLightRadius = mLightRadius;
        lightSourceProperties.mShadowSamples = mShadowSamples;
        lightSourceProperties.mSmoothShadow = mSmoothShadow;
    }

    public void CopyValuesTo(ILightNode destination)
    {
        if (destination == null)
        {
            throw new BaseArgumentNullException("destination");
        }
        // Values go only to a node made by the same factory as Factory; a mismatch throws before
        // any property is written.
        if (Factory != destination.Factory.Name)
        {
            throw new BaseInvalidOperationException("Wrong light source type");
        }
        destination.Name = Name;
        destination.Enabled = Enabled;
        destination.LightColor = new Color4(LightColor);
        destination.Intensity = Intensity;
        // The optional groups are gated by the destination node's own Has* flags, not this
        // object's, so values for a group the node lacks are not written.
        if (destination.HasAmbient)
        {
            destination.AmbientIntensity = AmbientIntensity;
        }
        if (destination.HasPosition)
        {
            destination.Position = Position;
        }
        if (destination.HasDirection)
        {
            destination.Direction = Direction;
        }
        if (destination.HasCone)
        {
            destination.CutoffAngle = CutoffAngle;
            destination.CutoffExponent = CutoffExponent;
        }
        if (destination.HasDistanceAttenuation)
        {
            destination.ConstantAttenuation = ConstantAttenuation;
            destination.LinearAttenuation = LinearAttenuation;
            destination.QuadraticAttenuation = QuadraticAttenuation;
        }
        destination.Power = Power;
        destination.CastsShadows = CastsShadows;
        destination.Radius = Radius;
        destination.ShadowSamples = ShadowSamples;
        destination.CastsSmoothShadows = CastsSmoothShadows;
    }

    public void CopyValuesFrom(ILightNode source)
    {
        if (source == null)
        {
            throw new BaseArgumentNullException("source");
        }
        Name = source.Name;
        Factory = source.Factory.Name;
        Enabled = source.Enabled;
        // LightColor goes through the setter, so its alpha ends up at 255.
        source.LightColor.CopyValuesTo(out Color data);
        LightColor = data;
        Intensity = source.Intensity;
        // Each Has* flag comes from the source, and the group values only when the flag is set;
        // values of absent groups keep what this object held before.
        HasAmbient = source.HasAmbient;
        if (HasAmbient)
        {
            AmbientIntensity = source.AmbientIntensity;
        }
        HasPosition = source.HasPosition;
        if (HasPosition)
        {
            Position = source.Position;
        }
        HasDirection = source.HasDirection;
        if (HasDirection)
        {
            Direction = source.Direction;
        }
        HasCone = source.HasCone;
        if (HasCone)
        {
            CutoffAngle = source.CutoffAngle;
            CutoffExponent = source.CutoffExponent;
        }
        HasDistanceAttenuation = source.HasDistanceAttenuation;
        if (HasDistanceAttenuation)
        {
            ConstantAttenuation = source.ConstantAttenuation;
            LinearAttenuation = source.LinearAttenuation;
            QuadraticAttenuation = source.QuadraticAttenuation;
        }
        Power = source.Power;
        CastsShadows = source.CastsShadows;
        Radius = source.Radius;
        ShadowSamples = source.ShadowSamples;
        CastsSmoothShadows = source.CastsSmoothShadows;
    }

    public bool AddDialogPages(CyDialogPageArgs args)
    {
        // Null args adds no page and returns false.
        if (args == null)
        {
            return false;
        }
        CyUserDialogPage cyUserDialogPage;
        // Position and direction give the spot page, direction alone the directional page,
        // position alone the positional page, and neither the ambient page.
        if (mHasPosition && mHasDirection)
        {
            cyUserDialogPage = new SpotLightSourcePropertyPage();
            // Only the spot and positional indicators are marked Moveable, so only their pages
            // subscribe to UpdateDialog, which OnMoving fires during a drag.
            UpdateDialog += (cyUserDialogPage as SpotLightSourcePropertyPage).OnDialogPageChangedExternal;
        }
        else if (mHasDirection)
        {
            cyUserDialogPage = new DirectionalLightSourcePropertyPage();
        }
        else if (mHasPosition)
        {
            cyUserDialogPage = new PositionalLightSourcePropertyPage();
            UpdateDialog += (cyUserDialogPage as PositionalLightSourcePropertyPage).OnDialogPageChangedExternal;
        }
        else
        {
            cyUserDialogPage = new AmbientLightSourcePropertyPage();
        }
        cyUserDialogPage.SetDataReference(this);
        cyUserDialogPage.Text = Name;
        cyUserDialogPage.ListImage = ResourceHelper.LoadBitmap("imgLightPropertyPage");
        cyUserDialogPage.TreeImage = null;
        // The page goes under the parent node when one is given, otherwise at the top level of the
        // container.
        if (args.ParentPageNode != null)
        {
            args.ParentPageNode.PageNodes.Add(cyUserDialogPage);
        }
        else
        {
            args.PageContainer.PageNodes.Add(cyUserDialogPage);
        }
        return true;
    }

    public CadPreview Preview3D
    {
        get => mPreview;
        set
        {
            mPreview = value;
            if (mPreview != null)
            {
                // These handlers let the indicator be dragged; they are attached on each
                // assignment of a non-null preview.
                mPreview.ObjectBeginMove += OnBeginMove;
                mPreview.ObjectEndMove += OnEndMove;
                mPreview.ObjectMoved += OnMoving;
                // An external node takes the place of a built preview object: it becomes
                // PreviewNode, is added to the scene, and the preview's internal lights are
                // switched off.
                if (mExternalPreviewNode != null)
                {
                    PreviewNode = mExternalPreviewNode;
                    mPreview.Scene.AddObject(mExternalPreviewNode);
                    mPreview.ShowAll();
                    mPreview.InternalLightsOn = false;
                }
            }
        }
    }

    public object PreviewObject => mPreviewNode;

    public void CreatePreviewObject()
    {
        // Only a standalone light (PreviewIndex < 0) without a preview node gets one here; lights
        // inside a mesh are reached through PreviewNode instead.
        if (mPreviewNode == null && mPreview != null && mPreviewIndex < 0)
        {
            // A material preview solid is added first, then a light made from the Factory name,
            // which receives this object's values; the view is then lit by object lights rather
            // than the preview's internal ones.
            mPreview.AddSolid("MaterialPreviewNode");
            mPreviewNode = mPreview.AddSolid(mLightFactory) as ILightNode;
            CopyValuesTo((ILightNode)mPreviewNode);
            mPreview.ShowAll();
            mPreview.InternalLightsOn = false;
            mPreview.ObjectsLightsOn = true;
        }
    }

    private void CreatePositionIndicator()
    {
        // The old indicator is removed and disposed first, so a call that returns early below
        // leaves no indicator at all.
        if (mPreviewPositionIndicator != null)
        {
            mPreview.Scene.RemoveObject(mPreviewPositionIndicator);
            SceneManager.DisposeSceneNode(mPreviewPositionIndicator);
            mPreviewPositionIndicator = null;
        }
        // Nothing is drawn without a looked-up light, for a disabled light, or when
        // ShowLightPreview is false.
        if (mPreviewLight == null || !mPreviewLight.Enabled || !mShowLightPreview)
        {
            return;
        }
        // The indicator glows in the light's colour at half transparency, with no diffuse or
        // specular response.
        MaterialList materialList = new MaterialList();
        materialList.Add(SceneManager.CreateBaseMaterial());
        materialList[0].EmissiveColor = mPreviewLight.LightColor;
        materialList[0].DiffuseIntensity = 0.0;
        materialList[0].SpecularIntensity = 0.0;
        materialList[0].EmissiveIntensity = 1.0;
        materialList[0].Transparency = 0.5;
        if (mHasPosition && mHasDirection)
        {
            // Sizes scale with PreviewNode's largest world extent; for maxExtent 10 the cone is 11
            // long with base radius tan(CutoffAngle / 2) · 11.
            double maxExtent = mPreviewNode.GetWorldExtends().MaxVal();
            Cad.CySolid.Solid head = new Cad.CySolid.Solid();
            // With a radius under 0.01 the head radius is maxExtent · 0.025, which is 0.25 for
            // maxExtent 10.
            if (mLightRadius < 0.01)
            {
                head.Sphere(maxExtent * 0.025);
            }
            else
            {
                head.Sphere(mLightRadius);
            }
            Cad.CySolid.Solid cone = new Cad.CySolid.Solid();
            cone.Frustrum(Cad.CyMath.Util.Tan(CutoffAngle / 2.0) * maxExtent * 1.1, 0.0, maxExtent * 1.1);
            // Shifting by -1.1 · maxExtent puts the cone on the -z side of the origin where the
            // head sits, matching the (0, 0, -1) reference axis of the rotation below.
            cone.Translate(0.0, 0.0, maxExtent * -1.1);
            Cad.CySolid.Solid solid = Cad.CySolid.Solid.Union(head, cone);
            Vector3 vector = new Vector3(0.0, 0.0, -1.0);
            // The rotation turns the built -z axis onto mDirection about mDirection × (0, 0, -1),
            // by minus the arccosine of their dot product; for the default direction the dot is 1
            // and the angle 0.
            Vector3 axis = Vector3.CrossProduct(mDirection, vector);
            double angle = -Cad.CyMath.Util.ACos(Vector3.DotProduct(vector, mDirection));
            Matrix4 matrix = new Matrix4();
            matrix.InitAxisRotated(axis, angle);
            solid.Transform(matrix);
            mPreviewPositionIndicator = solid.VisualizationObject(materialList);
            // The shape is moved to the light position mapped through the light's world transform
            // and marked movable, so dragging it repositions the light.
            mPreviewPositionIndicator.HardTranslate(mPosition.Transformed(mPreviewLight.WorldTransform.Matrix));
            mPreviewPositionIndicator.Moveable = true;
        }
        else if (mHasDirection)
        {
            double maxExtent = mPreviewNode.GetWorldExtends().MaxVal();
            // The arrow is a shaft of radius 2.5 % and length 110 % of maxExtent along +z, with a
            // head of radius 5 % and length 10 % at its end; for maxExtent 10 that is 0.25 by 11
            // and 0.5 by 1.
            Cad.CySolid.Solid shaft = new Cad.CySolid.Solid();
            shaft.Cylinder(maxExtent * 0.025, maxExtent * 1.1);
            Cad.CySolid.Solid solid2 = new Cad.CySolid.Solid();
            solid2.Frustrum(maxExtent * 0.05, 0.0, maxExtent * 0.1);
            solid2.Translate(0.0, 0.0, maxExtent * 1.1);
            solid2 = Cad.CySolid.Solid.Union(shaft, solid2);
            Vector3 vector2 = new Vector3(0.0, 0.0, 1.0);
            Vector3 axis2 = Vector3.CrossProduct(mDirection, vector2);
            // When mDirection is parallel to +z the cross product is zero, so the x axis is used;
            // for (0, 0, -1) the angle is -acos(-1), a half turn about x, and for (0, 0, 1) it is
            // zero.
            if (Vector3.DotProduct(axis2, axis2) == 0.0)
            {
                axis2 = new Vector3(1.0, 0.0, 0.0);
            }
            double angle2 = -Cad.CyMath.Util.ACos(Vector3.DotProduct(vector2, mDirection));
            Matrix4 matrix2 = new Matrix4();
            matrix2.InitAxisRotated(axis2, angle2);
            solid2.Transform(matrix2);
            mPreviewPositionIndicator = solid2.VisualizationObject(materialList);
            // The arrow is centred and, unlike the spot and positional shapes, not marked
            // Moveable.
            mPreviewPositionIndicator.HardCenterObject();
        }
        else if (mHasPosition)
        {
            Cad.CySolid.Solid solid3 = new Cad.CySolid.Solid();
            if (mLightRadius < 0.01)
            {
                solid3.Sphere(mPreviewNode.GetWorldExtends().MaxVal() * 0.025);
            }
            else
            {
                solid3.Sphere(mLightRadius);
            }
            mPreviewPositionIndicator = solid3.VisualizationObject(materialList);
            // Centring first makes the sphere's centre land on the transformed light position.
            mPreviewPositionIndicator.HardCenterObject();
            mPreviewPositionIndicator.HardTranslate(mPosition.Transformed(mPreviewLight.WorldTransform.Matrix));
            mPreviewPositionIndicator.Moveable = true;
        }
        else
        {
            Cad.CySolid.Solid solid4 = new Cad.CySolid.Solid();
            // For a light with neither position nor direction, a box 10 % larger than the preview
            // node's world extents is placed at the node's world position.
            solid4.Box(mPreviewNode.GetWorldExtends() * 1.1);
            mPreviewPositionIndicator = solid4.VisualizationObject(materialList);
            mPreviewPositionIndicator.HardCenterObject();
            mPreviewPositionIndicator.HardTranslate(mPreviewNode.GetWorldPosition());
        }
        if (mPreviewPositionIndicator != null)
        {
            mPreview.Scene.AddObject(mPreviewPositionIndicator);
        }
        else
        {
            // If no visualization object was produced, the material made above is disposed here.
            SceneManager.DisposeMaterial(materialList[0]);
        }
    }

    public void UpdatePreviewObject(CyDialogChangeEventArgs eventArgs)
    {
        if (mPreview == null)
        {
            return;
        }
        if (mPreviewNode != null)
        {
            // A standalone light only needs its values pushed and the view refreshed.
            if (mPreviewIndex < 0)
            {
                CopyValuesTo((ILightNode)mPreviewNode);
                mPreview.Refresh();
                return;
            }
            // The light at PreviewIndex is looked up once, cached in mPreviewLight, and the
            // indicator is built on that first lookup.
            if (mPreviewLight == null)
            {
                ISceneNodeList sceneNodeList = new SceneNodeList();
                mPreviewNode.ExtractLights(sceneNodeList);
                mPreviewLight = (ILightNode)sceneNodeList[mPreviewIndex];
                CreatePositionIndicator();
            }
            // Applying defaults can change flags and sizes, so the indicator is rebuilt from
            // scratch.
            if (eventArgs != null && eventArgs.Reason == DialogChangeReason.ApplyDefaults)
            {
                CopyValuesTo(mPreviewLight);
                CreatePositionIndicator();
                mPreview.Refresh();
            }
            else if (mPreviewLight != null)
            {
                // For other changes only the indicator's colour and visibility follow the light,
                // while its shape stays as built; one is created if none exists and the light
                // should now show.
                CopyValuesTo(mPreviewLight);
                if (mPreviewPositionIndicator != null)
                {
                    mPreviewPositionIndicator.Material.EmissiveColor = mPreviewLight.LightColor;
                    mPreviewPositionIndicator.Visible = mPreviewLight.Enabled && mShowLightPreview;
                }
                else if (mPreviewLight.Enabled && mShowLightPreview)
                {
                    CreatePositionIndicator();
                }
                mPreview.Refresh();
            }
        }
    }

    /// <summary>
    /// Every key written here must match the one read by the deserialization constructor.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue("Name", mLightName);
        info.AddValue("Factory", mLightFactory);
        info.AddValue("Enabled", mLightEnabled);
        info.AddValue("LightColor", mLightColor);
        info.AddValue("Intensity", mLIghtIntensity);
        info.AddValue("HasAmbient", mHasAmbient);
        info.AddValue("AmbientIntensity", mAmbientIntensity);
        info.AddValue("HasPosition", mHasPosition);
        info.AddValue("PositionX", mPosition.x);
        info.AddValue("PositionY", mPosition.y);
        info.AddValue("PositionZ", mPosition.z);
        info.AddValue("HasDirection", mHasDirection);
        info.AddValue("DirectionX", mDirection.x);
        info.AddValue("DirectionY", mDirection.y);
        info.AddValue("DirectionZ", mDirection.z);
        info.AddValue("HasCone", mHasCone);
        info.AddValue("CutoffAngle", mCutoffAngle);
        info.AddValue("CutoffExponent", mCutoffExponent);
        info.AddValue("HasDistanceAttenuation", mHasDistanceAttenuation);
        info.AddValue("ConstantAttenuation", mConstantAttenuation);
        info.AddValue("LinearAttenuation", mLinearAttenuation);
        info.AddValue("QuadraticAttenuation", mQuadraticAttenuation);
        info.AddValue("Power", mPower);
        info.AddValue("CastsShadows", mCastsShadows);
        info.AddValue("PreviewIndex", mPreviewIndex);
        info.AddValue("Radius", mLightRadius);
        info.AddValue("ShadowSamples", mShadowSamples);
        info.AddValue("CastsSmoothShadows", mSmoothShadow);
    }

    public override void OnDeserialization(object sender)
    {
        base.OnDeserialization(sender);
        // Only properties whose Parent is a BMeshObject and that refer to one of its lights
        // (PreviewIndex ≥ 0) write their values back.
        if (!(Parent is BMeshObject bMeshObject) || mPreviewIndex < 0)
        {
            return;
        }
        ISceneNode visualizationObject = bMeshObject.GetVisualizationObject();
        if (visualizationObject != null)
        {
            ISceneNodeList sceneNodeList = new SceneNodeList();
            visualizationObject.ExtractLights(sceneNodeList);
            // An index beyond the extracted lights is skipped without error.
            if (mPreviewIndex < sceneNodeList.Count)
            {
                CopyValuesTo((ILightNode)sceneNodeList[mPreviewIndex]);
            }
        }
    }

    /// <summary>
    /// Cloning goes through the copy constructor, so it copies the fields CopyValuesTo copies and
    /// no other preview state.
    /// </summary>
    public override object Clone()
    {
        return new LightSourceProperties(this);
    }

    private void OnMoving(object sender, IObjectPickedEventArgs args)
    {
        // Only drags of the indicator of a light with a position count; the new position is the
        // pick point plus the offset saved at drag start, and UpdateDialog lets the subscribed
        // page show it.
        if (args.SubNode == mPreviewPositionIndicator && mHasPosition)
        {
            mPosition = args.Position + positionOffset;
            mPreviewLight.Position = mPosition;
            FireUpdateDialog(null);
        }
    }

    private void OnBeginMove(object sender, IObjectPickedEventArgs args)
    {
        // Light at (5, 0, 0) picked at (4.8, 0, 0) stores (0.2, 0, 0); dragging the pick point to
        // (6.8, 0, 0) then gives (7, 0, 0) in OnMoving.
        positionOffset = mPosition - args.Position;
    }

    /// <summary>
    /// Attached in Preview3D; nothing happens when a drag ends.
    /// </summary>
    private void OnEndMove(object sender, IObjectPickedEventArgs args)
    {
    }
}
