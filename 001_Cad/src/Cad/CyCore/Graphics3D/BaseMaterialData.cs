/*
 * Holds the editable values of a surface material for a dialog page and moves them between several
 * places: a scene-graph IMaterial (CopyValuesTo/CopyValuesFrom), a configuration category for
 * defaults (ReadDefaults/WriteDefaults), material files picked by the user
 * (LoadPresetData/SavePresetData), binary serialization and a 3D preview node. Texture and
 * normal-map paths are kept absolute, resolved through the texture or normal-texture search paths
 * when set, and made relative again when written to the configuration. Next to each path a texture
 * reference can be held for a texture that has no loadable file; when the path names an existing
 * file, the file is used instead. AddDialogPages builds the page bound to this instance, and the
 * customizer members can replace its caption and icons beforehand. For the preview, Preview3D must
 * be set first; UpdatePreviewObject creates the node on its first call and re-applies the values
 * after that.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

using Cad.CyGUI.Base;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyVisu.Public;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.Preview;
using Cad.CyUtil.Configuration;

namespace Cad.CyCore.Graphics3D
{
  /// <summary>
  /// Represents a dialog that adapts the setting of a surface material.
  /// </summary>
  [Serializable]
  public class BaseMaterialData : CyDialogData,
    ICyDialogPageProvider,
    ICyDialogPageCustomizer,
    ICyDialogDefaultsProvider,
    ICyDialogPresetProvider,
    ICyDialogPreviewProvider
  {
    /// <summary>
    /// Empty Dataset.
    /// </summary>
    public static readonly BaseMaterialData Empty = new BaseMaterialData();

    /// <summary>
    /// Texture object used when the base texture has no loadable file (see
    /// CopyValuesFrom(IMaterial)); the BaseTextureFile setter drops it whenever it clears or
    /// accepts a path, but not when it rejects one.
    /// </summary>
    private ITexture m_BaseTextureRef;
    /// <summary>
    /// Same role as m_BaseTextureRef for the normal map; the NormalMapFile setter clears it under
    /// the same conditions.
    /// </summary>
    private ITexture m_NormalMapRef;

    /// <summary>
    /// These initial values equal the fallbacks ReadDefaults uses for a missing option, so a new
    /// instance and one read from an empty defaults category hold the same values.
    /// </summary>
    private string m_Name = string.Empty;
    private bool m_TwoSided = false;
    private Color m_BaseColor = Color.Empty;
    /// <summary>
    /// No public property exposes the ambient intensity; it travels only through
    /// CopyAttributeValues, the defaults category and serialization, and CopyValuesFrom(IMaterial)
    /// leaves it as it is.
    /// </summary>
    private double m_AmbientIntensity = 0.2;
    private double m_DiffuseIntensity = 0.6;
    private Color m_SpecularColor = Color.Empty;
    private double m_SpecularIntensity = 0.4;
    private double m_Shininess = 0.5;
    private bool m_IsReflective = false;
    private Color m_EmissiveColor = Color.Empty;
    private double m_EmissiveIntensity = 0.0;
    private double m_Transparency = 0.0;
    private double m_Refraction = 1.0;
    private string m_BaseTextureFile = string.Empty;
    private string m_NormalMapFile = string.Empty;
    private double m_NormalMapGain = 0.5;
    private bool m_ReflectionMap = false;
    /// <summary>
    /// CopyValuesTo(IMaterial) also enables texture modulation when this exceeds 0.001, so a value
    /// of 0.0005 counts as no mixing.
    /// </summary>
    private double m_TextureMix = 0.0;
    private bool m_ScaleTexcoords = false;
    private PreviewObjectType m_ObjectType = PreviewObjectType.None;

    /// <summary>
    /// Page caption and icons supplied through ICyDialogPageCustomizer; while null, AddDialogPages
    /// leaves the page's own text and loads the built-in icon resources.
    /// </summary>
    private string m_DialogPageText = null;
    private Image m_DialogPageListImage = null;
    private Image m_DialogPageTreeImage = null;

    /// <summary>
    /// Preview host handed in by the dialog, and the solid created in it; m_PreviewNode stays null
    /// until CreatePreviewObject runs with a host set.
    /// </summary>
    private CadPreview m_Preview3D = null;
    private ISceneNode m_PreviewNode = null;

    /// <summary>
    /// The default empty BaseMaterialData.
    /// </summary>
    public BaseMaterialData()
      : base()
    {
    }

    /// <summary>
    /// Create a BaseMaterialData as a copy of the given one.
    /// </summary>
    /// <param name="source"></param>
    public BaseMaterialData(BaseMaterialData source)
      : base(source)
    {
      if (source == null)
        throw new BaseArgumentNullException("source");
      
      // Copies every value field and shares the texture references, but not the page
      // customizations or the preview host and node, so a copy starts with no preview.
      source.CopyAttributeValues(this);
    }

    /// <summary>
    /// Create a BaseMaterialData from serialization data.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Serialization context.</param>
    public BaseMaterialData(SerializationInfo info, StreamingContext context)
    {
      // Each GetValue throws if its key is missing, so the data must contain all eighteen names
      // written by GetObjectData. ScaleTexcoords, ObjectType, the texture references and the page
      // customizations are not read and keep their initial values.
      m_Name = (string)info.GetValue("Name", typeof(string));
      m_TwoSided = (bool)info.GetValue("TwoSided", typeof(bool));
      m_BaseColor = (Color)info.GetValue("BaseColor", typeof(Color));
      m_AmbientIntensity = (double)info.GetValue("AmbientIntensity", typeof(double));
      m_DiffuseIntensity = (double)info.GetValue("DiffuseIntensity", typeof(double));
      m_SpecularColor = (Color)info.GetValue("SpecularColor", typeof(Color));
      m_SpecularIntensity = (double)info.GetValue("SpecularIntensity", typeof(double));
      m_Shininess = (double)info.GetValue("Shininess", typeof(double));
      m_IsReflective = (bool)info.GetValue("IsReflective", typeof(bool));
      m_EmissiveColor = (Color)info.GetValue("EmissiveColor", typeof(Color));
      m_EmissiveIntensity = (double)info.GetValue("EmissiveIntensity", typeof(double));
      m_Transparency = (double)info.GetValue("Transparency", typeof(double));
      m_Refraction = (double)info.GetValue("Refraction", typeof(double));
      // Paths go straight into the fields instead of through the setters, so no existence check
      // happens here; a file that has since vanished is kept and later ignored by
      // IsBaseTextureFile and IsNormalFile.
      m_BaseTextureFile = (string)info.GetValue("BaseTextureFile", typeof(string));
      m_NormalMapFile = (string)info.GetValue("NormalMapFile", typeof(string));
      m_NormalMapGain = (double)info.GetValue("NormalMapGain", typeof(double));
      m_ReflectionMap = (bool)info.GetValue("ReflectionMap", typeof(bool));
      m_TextureMix = (double)info.GetValue("TextureMix", typeof(double));
    }

    /// <summary>
    /// Name of the material.
    /// </summary>
    public string Name
    {
      get
      {
        return m_Name;
      }
      set
      {
        // A null name is ignored and the previous name is kept.
        if (value != null)
        {
          m_Name = value;
        }
      }
    }

    /// <summary>
    /// TwoSided rendering.
    /// </summary>
    public bool TwoSided
    {
      get
      {
        return m_TwoSided;
      }
      set
      {
        m_TwoSided = value;
      }
    }

    /// <summary>
    /// The base color of the material. This is the diffuse color of the material.
    /// </summary>
    public Color BaseColor
    {
      get
      {
        return m_BaseColor;
      }
      set
      {
        m_BaseColor = value;
      }
    }
    
    /// <summary>
    /// The diffuse intensity of the material.
    /// </summary>
    public double DiffuseIntensity
    {
      get
      {
        return m_DiffuseIntensity;
      }
      set
      {
        m_DiffuseIntensity = value;
      }
    }
    
    /// <summary>
    /// The specular color of the material.
    /// </summary>
    public Color SpecularColor
    {
      get
      {
        return m_SpecularColor;
      }
      set
      {
        m_SpecularColor = value;
      }
    }
    
    /// <summary>
    /// The specular intensity of the material.
    /// </summary>
    public double SpecularIntensity
    {
      get
      {
        return m_SpecularIntensity;
      }
      set
      {
        m_SpecularIntensity = value;
      }
    }
    
    /// <summary>
    /// The shininess of the surface.
    /// </summary>
    public double Shininess
    {
      get
      {
        return m_Shininess;
      }
      set
      {
        m_Shininess = value;
      }
    }

    /// <summary>
    /// This flag indicates if the surface shows reflection effects.
    /// </summary>
    public bool IsReflective
    {
      get
      {
        return m_IsReflective;
      }
      set
      {
        m_IsReflective = value;
      }
    }

    /// <summary>
    /// The emissive color of the material.
    /// </summary>
    public Color EmissiveColor
    {
      get
      {
        return m_EmissiveColor;
      }
      set
      {
        m_EmissiveColor = value;
      }
    }

    /// <summary>
    /// The emissive intensity of the material.
    /// </summary>
    public double EmissiveIntensity
    {
      get
      {
        return m_EmissiveIntensity;
      }
      set
      {
        m_EmissiveIntensity = value;
      }
    }

    /// <summary>
    /// The transparency of the surface.
    /// </summary>
    public double Transparency
    {
      get
      {
        return m_Transparency;
      }
      set
      {
        m_Transparency = value;
      }
    }

    /// <summary>
    /// Refraction attribute for light passing the surface.
    /// </summary>
    public double Refraction
    {
      get
      {
        return m_Refraction;
      }
      set
      {
        m_Refraction = value;
      }
    }

    /// <summary>
    /// An optional base texture for the material.
    /// </summary>
    public string BaseTextureFile
    {
      get
      {
        return m_BaseTextureFile;
      }
      set
      {
        // Null or empty clears both the path and the held texture reference, leaving no base
        // texture.
        if ((value == null) || (value.Length < 1))
        {
          m_BaseTextureFile = string.Empty;
          m_BaseTextureRef = null;
          return;
        }

        // The name is made absolute through the texture file type's default paths. If that yields
        // null or the file doesn't exist, the call returns with the previous path and reference
        // unchanged and no error. CopyValuesFrom depends on this silent rejection by clearing
        // first and then checking whether the field is still empty.
        string absPath = IOManager.IORegistry[CyFileType.Texture].DefaultPaths.GetAbsolutePath(value);
        if ((absPath == null) || (!File.Exists(absPath)))
          return;

        // An accepted file replaces any held reference, so CopyValuesTo loads the texture from
        // this file.
        m_BaseTextureFile = absPath;
        m_BaseTextureRef = null;
      }
    }

    /// <summary>
    /// An optional normal map texture for the material.
    /// </summary>
    public string NormalMapFile
    {
      get
      {
        return m_NormalMapFile;
      }
      set
      {
        if ((value == null) || (value.Length < 1))
        {
          m_NormalMapFile = string.Empty;
          m_NormalMapRef = null;
          return;
        }

        // Works like BaseTextureFile, except the name is resolved through ResolveNormalFilePath,
        // which prefers the normal-texture category's search paths.
        string absPath = ResolveNormalFilePath(value);
        if ((absPath == null) || (!File.Exists(absPath)))
          return;

        m_NormalMapFile = absPath;
        m_NormalMapRef = null;
      }
    }

    /// <summary>
    /// The gain of the normal map.
    /// </summary>
    public double NormalMapGain
    {
      get
      {
        return m_NormalMapGain;
      }
      set
      {
        m_NormalMapGain = value;
      }
    }

    /// <summary>
    /// This flag indicates that a reflection map should be generated when a base texture got specified.
    /// </summary>
    public bool ReflectionMap
    {
      get
      {
        return m_ReflectionMap;
      }
      set
      {
        m_ReflectionMap = value;
      }
    }

    /// <summary>
    /// The mixing factor between the material values and the texture value.
    /// </summary>
    public double TextureMix
    {
      get
      {
        return m_TextureMix;
      }
      set
      {
        m_TextureMix = value;
      }
    }

    /// <summary>
    /// Should the texture coordinates be scaled?
    /// </summary>
    public bool ScaleTexcoords
    {
      get
      {
        return m_ScaleTexcoords;
      }
      set
      {
        m_ScaleTexcoords = value;
      }
    }

    /// <summary>
    /// Type of the preview-object.
    /// </summary>
    public PreviewObjectType ObjectType
    {
      get
      {
        return m_ObjectType;
      }
      set
      {
        m_ObjectType = value;
      }
    }

    /// <summary>
    /// True only for a non-empty path whose file exists at the moment of the call; the file system
    /// is checked every time, so a file deleted after being set makes CopyValuesTo fall back to the
    /// held reference.
    /// </summary>
    private bool IsBaseTextureFile
    {
      get
      {
        return ((m_BaseTextureFile != null) && (m_BaseTextureFile.Length > 0) && (File.Exists(m_BaseTextureFile)));
      }
    }

    /// <summary>
    /// Same test as IsBaseTextureFile, applied to the normal-map path.
    /// </summary>
    private bool IsNormalFile
    {
      get
      {
        return ((m_NormalMapFile != null) && (m_NormalMapFile.Length > 0) && (File.Exists(m_NormalMapFile)));
      }
    }

    /// <summary>
    /// Copy all attributes from this instance to the given instance.
    /// </summary>
    /// <param name="destination">Destination of the copy operation.</param>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
        throw new BaseArgumentNullException("destination");

      // Copying onto itself does nothing, and a destination of another dialog-data type is left
      // untouched without an error.
      if (destination == this)
        return;

      BaseMaterialData dest = destination as BaseMaterialData;
      if (dest == null)
        return;

      CopyAttributeValues(dest);
    }

    /// <summary>
    /// Copy all attributes from this instance to the given IMaterial instance.
    /// </summary>
    /// <param name="destination">Destination of the copy operation.</param>
    public void CopyValuesTo(IMaterial destination)
    {
      if (destination == null)
        throw new BaseArgumentNullException("destination");

      destination.Name = Name;
      destination.TwoSided = TwoSided;
      // Colors are copied into the color objects the destination already holds rather than
      // assigned.
      destination.BaseColor.CopyValuesFrom(BaseColor);
      destination.DiffuseIntensity = DiffuseIntensity;
      destination.SpecularColor.CopyValuesFrom(SpecularColor);
      destination.SpecularIntensity = SpecularIntensity;
      destination.Shininess = Shininess;
      destination.IsReflective = IsReflective;
      destination.EmissiveColor.CopyValuesFrom(EmissiveColor);
      destination.EmissiveIntensity = EmissiveIntensity;
      destination.Transparency = Transparency;
      destination.Refraction = Refraction;

      // Source order for the texture: an existing file is loaded through SceneManager, otherwise
      // the held reference is reused, otherwise the texture is removed. For example, a path whose
      // file was deleted and no held reference leaves the destination with no base texture.
      if (IsBaseTextureFile)
      {
        destination.BaseTexture = SceneManager.LoadTexture(m_BaseTextureFile);
      }
      else if (m_BaseTextureRef != null)
      {
        destination.BaseTexture = m_BaseTextureRef;
      }
      else
      {
        destination.BaseTexture = null;
      }

      if (IsNormalFile)
      {
        // Normal maps are loaded with the NormalTexture category, unlike the base texture, which
        // uses the plain overload.
        destination.NormalMap = SceneManager.LoadTexture(m_NormalMapFile, FileTypeCategoryType.NormalTexture);
      }
      else if (m_NormalMapRef != null)
      {
        destination.NormalMap = m_NormalMapRef;
      }
      else
      {
        destination.NormalMap = null;
      }

      destination.NormalMapGain = NormalMapGain;
      destination.ReflectionMap = ReflectionMap;
      destination.TextureMix = TextureMix;
      // Modulation follows the mix factor: 0.3 enables it, while 0.0 or 0.0005 leaves it off.
      destination.TextureModulation = ((TextureMix > 0.001));
    }

    /// <summary>
    /// Update the current attribute from the values given by a IMaterial instance.
    /// </summary>
    /// <param name="source">The IMaterial instance from whom the attribute are updated.</param>
    public void CopyValuesFrom(IMaterial source)
    {
      if (source == null)
        throw new BaseArgumentNullException("source");

      // AmbientIntensity, ScaleTexcoords and ObjectType have no counterpart read here and keep
      // their current values.
      m_Name = source.Name;
      m_TwoSided = source.TwoSided;
      // The color objects write their values into the fields through out parameters.
      source.BaseColor.CopyValuesTo(out m_BaseColor);
      m_DiffuseIntensity = source.DiffuseIntensity;
      source.SpecularColor.CopyValuesTo(out m_SpecularColor);
      m_SpecularIntensity = source.SpecularIntensity;
      m_Shininess = source.Shininess;
      m_IsReflective = source.IsReflective;
      source.EmissiveColor.CopyValuesTo(out m_EmissiveColor);
      m_EmissiveIntensity = source.EmissiveIntensity;
      m_Transparency = source.Transparency;
      m_Refraction = source.Refraction;

      if (source.HasTexture)
      {
        // Clearing first removes the old path and reference, so if the texture's name then fails
        // to resolve to an existing file the field stays empty, which is the signal checked just
        // below.
        this.BaseTextureFile = string.Empty;
        this.BaseTextureFile = source.BaseTexture.Name;
        // When the name gave no usable file, the texture object itself is held and its name is
        // stored as the path without going through the setter; CopyValuesTo then uses the
        // reference because IsBaseTextureFile finds no file under that name.
        if ((m_BaseTextureFile == null) || (m_BaseTextureFile.Length == 0))
        {
          m_BaseTextureRef = source.BaseTexture;
          m_BaseTextureFile = source.BaseTexture.Name;
        }
      }
      else
      {
        this.BaseTextureFile = string.Empty;
      }

      if (source.HasNormalMap)
      {
        // Same clear-then-set sequence as for the base texture, with the held normal-map reference
        // as the fallback.
        this.NormalMapFile = string.Empty;
        this.NormalMapFile = source.NormalMap.Name;
        if ((m_NormalMapFile == null) || (m_NormalMapFile.Length == 0))
        {
          m_NormalMapRef = source.NormalMap;
          m_NormalMapFile = source.NormalMap.Name;
        }
      }
      else
      {
        this.NormalMapFile = string.Empty;
      }
      
      m_NormalMapGain = source.NormalMapGain;
      m_ReflectionMap = source.ReflectionMap;
      m_TextureMix = source.TextureMix;
    }

    /// <summary>
    /// Relative names are resolved against the normal-texture category's default paths if that
    /// category exists, otherwise against the texture registry's paths. Absolute names, and any
    /// name when neither lookup is available, come back unchanged. Callers treat a null result as
    /// unresolved. For example, "bump.png" with no normal-texture category resolves through the
    /// texture paths.
    /// </summary>
    internal static string ResolveNormalFilePath(string basePath)
    {
      IFileTypeCategory cat = IOManager.IOCategories[FileTypeCategoryType.NormalTexture];
      if (cat != null)
      {
        if (PathListItem.IsRelativePath(basePath))
        {
          return cat.DefaultPaths.GetAbsolutePath(basePath);
        }
        else
        {
          return basePath;
        }
      }
      else
      {
        IORegister reg = IOManager.IORegistry[CyFileType.Texture];
        if (reg != null)
        {
          if (PathListItem.IsRelativePath(basePath))
          {
            return reg.DefaultPaths.GetAbsolutePath(basePath);
          }
          else
          {
            return basePath;
          }
        }
        else
        {
          return basePath;
        }
      }
    }

    /// <summary>
    /// Copies field by field from this to target. Colors are value types and get copied; texture
    /// objects are shared, not duplicated. The page customization and preview fields are not
    /// touched.
    /// </summary>
    private void CopyAttributeValues(BaseMaterialData target)
    {
      target.m_BaseTextureRef = this.m_BaseTextureRef;
      target.m_NormalMapRef = this.m_NormalMapRef;
      target.m_Name = this.m_Name;
      target.m_TwoSided = this.m_TwoSided;
      target.m_BaseColor = this.m_BaseColor;
      target.m_AmbientIntensity = this.m_AmbientIntensity;
      target.m_DiffuseIntensity = this.m_DiffuseIntensity;
      target.m_SpecularColor = this.m_SpecularColor;
      target.m_SpecularIntensity = this.m_SpecularIntensity;
      target.m_Shininess = this.m_Shininess;
      target.m_IsReflective = this.m_IsReflective;
      target.m_EmissiveColor = this.m_EmissiveColor;
      target.m_EmissiveIntensity = this.m_EmissiveIntensity;
      target.m_Transparency = this.m_Transparency;
      target.m_Refraction = this.m_Refraction;
      target.m_BaseTextureFile = this.m_BaseTextureFile;
      target.m_NormalMapFile = this.m_NormalMapFile;
      target.m_NormalMapGain = this.m_NormalMapGain;
      target.m_ReflectionMap = this.m_ReflectionMap;
      target.m_TextureMix = this.m_TextureMix;
      target.m_ScaleTexcoords = this.m_ScaleTexcoords;
      target.m_ObjectType = this.m_ObjectType;
    }
    
#region ICyDialogPageProvider Members

    /// <summary>
    /// Add Dialog Page(s) (BaseMaterialDataPage) to the given Page Container.
    /// </summary>
    /// <param name="args">The AddDialogPages argument structure. Note: args.PageContainer must not be null. See also <see cref="CyDialogPageArgs" />.</param>
    /// <returns>True, if the dialog pages got successfully added, false otherwise.</returns>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      // A null args returns false and adds nothing; when ParentPageNode is null,
      // args.PageContainer must be non-null.
      if (args == null)
        return false;

      BaseMaterialDataPage page = new BaseMaterialDataPage();
      // The page is handed this instance itself, not a copy.
      page.SetDataReference(this);

      if ((m_DialogPageText != null) && (m_DialogPageText.Length > 0)) page.Text = m_DialogPageText;

      // Customized images are passed to the page as they are; otherwise the default resources are
      // loaded again on every call.
      if (m_DialogPageListImage != null) 
        page.ListImage = m_DialogPageListImage;
      else
        page.ListImage = ResourceHelper.LoadBitmap("imgMaterialPageDefault32");

      if (m_DialogPageTreeImage != null)
        page.TreeImage = m_DialogPageTreeImage;
      else
        page.TreeImage = ResourceHelper.LoadBitmap("imgMaterialPageDefault16");

      // The page nests under ParentPageNode when one is given, else it goes at the top level of
      // the container.
      if (args.ParentPageNode != null)
        args.ParentPageNode.PageNodes.Add(page);
      else
        args.PageContainer.PageNodes.Add(page);

      return true;
    }

#endregion


#region ICyDialogPageCustomizer Members

    /// <summary>
    /// The number of pages this customizer isresponsible for (always 1).
    /// </summary>
    public int PageCount
    {
      // CustomizeText and CustomizeImage act only on index 0, matching this count; any other index
      // is ignored.
      get { return 1; }
    }

    /// <summary>
    /// Customize the text of the BaseMaterialDataPage.
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="text"></param>
    public void CustomizeText(int pageIndex, string text)
    {
      if (pageIndex == 0)
        m_DialogPageText = text;
    }

    /// <summary>
    /// Customize the images of the BaseMaterialDataPage.
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="listImage"></param>
    /// <param name="treeImage"></param>
    public void CustomizeImage(int pageIndex, Image listImage, Image treeImage)
    {
      if (pageIndex == 0)
      {
        // Each previously stored image is disposed before it is replaced, so images passed in here
        // become owned by this instance and the caller must not dispose them.
        if (m_DialogPageListImage != null) m_DialogPageListImage.Dispose();
        m_DialogPageListImage = listImage;
        if (m_DialogPageTreeImage != null) m_DialogPageTreeImage.Dispose();
        m_DialogPageTreeImage = treeImage;
      }
    }

#endregion


#region ICyDialogDefaultsProvider Members

    /// <summary>
    /// Reads the default values for the BaseMaterialData.
    /// </summary>
    /// <param name="eventArgs"></param>
    /// <returns></returns>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      // Get the CyConfigCateogory of the current preset:
      CyConfigCategory cat = eventArgs.ConfigCategory;
      // Returns false only for a missing category, and eventArgs itself must not be null. Every
      // field is overwritten: an option that exists and has a non-null value is cast to the
      // field's type, and anything else falls back to the initial default. A stored value of
      // another type throws on the cast. The held texture references are not touched.
      if (cat == null) return false;
      
      // Get the configuration options of the preset:
      CyConfigOption opt;
      opt = cat.Options["Name"];
      if ((opt != null) && (opt.Value != null)) m_Name = (string)opt.Value; else m_Name = string.Empty;
      opt = cat.Options["TwoSided"];
      if ((opt != null) && (opt.Value != null)) m_TwoSided = (bool)opt.Value; else m_TwoSided = false;
      opt = cat.Options["BaseColor"];
      if ((opt != null) && (opt.Value != null)) m_BaseColor = (Color)opt.Value; else m_BaseColor = Color.Empty;
      opt = cat.Options["AmbientIntensity"];
      if ((opt != null) && (opt.Value != null)) m_AmbientIntensity = (double)opt.Value; else m_AmbientIntensity = 0.2;
      opt = cat.Options["DiffuseIntensity"];
      if ((opt != null) && (opt.Value != null)) m_DiffuseIntensity = (double)opt.Value; else m_DiffuseIntensity = 0.6;
      opt = cat.Options["SpecularColor"];
      if ((opt != null) && (opt.Value != null)) m_SpecularColor = (Color)opt.Value; else m_SpecularColor = Color.Empty;
      opt = cat.Options["SpecularIntensity"];
      if ((opt != null) && (opt.Value != null)) m_SpecularIntensity = (double)opt.Value; else m_SpecularIntensity = 0.4;
      opt = cat.Options["Shininess"];
      if ((opt != null) && (opt.Value != null)) m_Shininess = (double)opt.Value; else m_Shininess = 0.5;
      opt = cat.Options["IsReflective"];
      if ((opt != null) && (opt.Value != null)) m_IsReflective = (bool)opt.Value; else m_IsReflective = false;
      opt = cat.Options["EmissiveColor"];
      if ((opt != null) && (opt.Value != null)) m_EmissiveColor = (Color)opt.Value; else m_EmissiveColor = Color.Empty;
      opt = cat.Options["EmissiveIntensity"];
      if ((opt != null) && (opt.Value != null)) m_EmissiveIntensity = (double)opt.Value; else m_EmissiveIntensity = 0.0;
      opt = cat.Options["Transparency"];
      if ((opt != null) && (opt.Value != null)) m_Transparency = (double)opt.Value; else m_Transparency = 0.0;
      opt = cat.Options["Refraction"];
      if ((opt != null) && (opt.Value != null)) m_Refraction = (double)opt.Value; else m_Refraction = 1.0;
      opt = cat.Options["BaseTextureFile"];
      if ((opt != null) && (opt.Value != null)) m_BaseTextureFile = (string)opt.Value; else m_BaseTextureFile = string.Empty;
      // Unlike the property setters, the texture paths are not checked for existence here; a
      // stored relative path is made absolute, and it is kept as stored when resolution returns
      // null.
      if (m_BaseTextureFile.Length > 0)
      {
        string absTexPath = IOManager.IORegistry[CyFileType.Texture].DefaultPaths.GetAbsolutePath(m_BaseTextureFile);
        if (absTexPath != null) m_BaseTextureFile = absTexPath;
      }
      opt = cat.Options["NormalMapFile"];
      if ((opt != null) && (opt.Value != null)) m_NormalMapFile = (string)opt.Value; else m_NormalMapFile = string.Empty;
      if (m_NormalMapFile.Length > 0)
      {
        string absNormalPath = ResolveNormalFilePath(m_NormalMapFile);
        if (absNormalPath != null) m_NormalMapFile = absNormalPath;
      }
      opt = cat.Options["NormalMapGain"];
      if ((opt != null) && (opt.Value != null)) m_NormalMapGain = (double)opt.Value; else m_NormalMapGain = 0.5;
      opt = cat.Options["ReflectionMap"];
      if ((opt != null) && (opt.Value != null)) m_ReflectionMap = (bool)opt.Value; else m_ReflectionMap = false;
      opt = cat.Options["TextureMix"];
      if ((opt != null) && (opt.Value != null)) m_TextureMix = (double)opt.Value; else m_TextureMix = 0.0;
      opt = cat.Options["ScaleTexcoords"];
      if ((opt != null) && (opt.Value != null)) m_ScaleTexcoords = (bool)opt.Value; else m_ScaleTexcoords = false;
      opt = cat.Options["ObjectType"];
      // ObjectType is stored as an int and cast back to the enum, matching WriteDefaults.
      if ((opt != null) && (opt.Value != null)) m_ObjectType = (PreviewObjectType)(int)opt.Value;
      else m_ObjectType = PreviewObjectType.None;

      return true;
    }

    /// <summary>
    /// Writes the modified BaseMaterialData to the default location.
    /// </summary>
    /// <param name="eventArgs"></param>
    /// <returns></returns>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      // Get the CyConfigCateogory of the current preset:
      CyConfigCategory cat = eventArgs.ConfigCategory;
      if (cat == null) return false;

      // Save all settings:
      CyConfigOption opt;
      // Each option is requested with a second argument of true, and its write is skipped if the
      // lookup still returns null.
      opt = cat.Options["Name", true];
      if (opt != null) opt.Value = m_Name;
      opt = cat.Options["TwoSided", true];
      if (opt != null) opt.Value = m_TwoSided;
      opt = cat.Options["BaseColor", true];
      if (opt != null) opt.Value = m_BaseColor;
      opt = cat.Options["AmbientIntensity", true];
      if (opt != null) opt.Value = m_AmbientIntensity;
      opt = cat.Options["DiffuseIntensity", true];
      if (opt != null) opt.Value = m_DiffuseIntensity;
      opt = cat.Options["SpecularColor", true];
      if (opt != null) opt.Value = m_SpecularColor;
      opt = cat.Options["SpecularIntensity", true];
      if (opt != null) opt.Value = m_SpecularIntensity;
      opt = cat.Options["Shininess", true];
      if (opt != null) opt.Value = m_Shininess;
      opt = cat.Options["IsReflective", true];
      if (opt != null) opt.Value = m_IsReflective;
      opt = cat.Options["EmissiveColor", true];
      if (opt != null) opt.Value = m_EmissiveColor;
      opt = cat.Options["EmissiveIntensity", true];
      if (opt != null) opt.Value = m_EmissiveIntensity;
      opt = cat.Options["Transparency", true];
      if (opt != null) opt.Value = m_Transparency;
      opt = cat.Options["Refraction", true];
      if (opt != null) opt.Value = m_Refraction;
      opt = cat.Options["BaseTextureFile", true];
      if (opt != null)
      {
        // Paths are stored relative to the texture search paths when possible and absolute
        // otherwise; ReadDefaults resolves them back.
        string relPath = IOManager.IORegistry[CyFileType.Texture].DefaultPaths.GetRelativePath(m_BaseTextureFile);
        opt.Value = relPath != null ? relPath : m_BaseTextureFile;
      }
      opt = cat.Options["NormalMapFile", true];
      if (opt != null)
      {
        string relPath = null;
        // Unlike ResolveNormalFilePath, this has no fallback to the texture registry: without a
        // normal-texture category the absolute path is written.
        IFileTypeCategory normalTextureCategory = IOManager.IOCategories[FileTypeCategoryType.NormalTexture];
        if (normalTextureCategory != null)
        {
          relPath = normalTextureCategory.DefaultPaths.GetRelativePath(m_NormalMapFile);
        }
        opt.Value = relPath != null ? relPath : m_NormalMapFile;
      }
      opt = cat.Options["NormalMapGain", true];
      if (opt != null) opt.Value = m_NormalMapGain;
      opt = cat.Options["ReflectionMap", true];
      if (opt != null) opt.Value = m_ReflectionMap;
      opt = cat.Options["TextureMix", true];
      if (opt != null) opt.Value = m_TextureMix;
      opt = cat.Options["ScaleTexcoords", true];
      if (opt != null) opt.Value = m_ScaleTexcoords;
      opt = cat.Options["ObjectType", true];
      // The enum is written as its int value.
      if (opt != null) opt.Value = (int)m_ObjectType;

      // Save the changes:
      return cat.Configuration.PersistChanges();
    }

#endregion


#region ICyDialogPresetProvider Members

    /// <summary>
    /// Initializes the class members.
    /// </summary>
    public void InitPresetData()
    {
      // Starts from the values of the shared Empty instance, lets the Defaults configuration
      // category override them, and then fires a dialog update. If that category is missing,
      // ReadDefaults returns false and the values copied from Empty remain.
      this.CopyValuesFrom(BaseMaterialData.Empty);
      CyDialogDefaultsEventArgs eventArgs = new CyDialogDefaultsEventArgs();
      eventArgs.ConfigCategory = GlobalConfig.Categories[GetCategoryName(CyConfigCategoryType.Defaults)];
      this.ReadDefaults(eventArgs);
      this.FireUpdateDialog(null);
    }

    /// <summary>
    /// Loads a BaseMaterialData from a file.
    /// </summary>
    /// <returns></returns>
    public bool LoadPresetData()
    {
      CyOpenFileDialog dlg = new CyOpenFileDialog(CyFileType.Material);
      // Cancelling the dialog returns false with no change, and so does choosing a loader that
      // isn't an IMaterialLoader.
      if (System.Windows.Forms.DialogResult.OK == dlg.ShowDialog(Application.MDIWindow))
      {
        IMaterialLoader loader = dlg.ChosenLoader as IMaterialLoader;
        if (loader == null)
          return false;

        // There is no catch around loading, so a loader exception reaches the caller before
        // anything is copied.
        IMaterial material = loader.Load(dlg.ChosenFile);

        // The loaded material only carries the values: they are copied out, the dialog is updated,
        // and the material is then disposed.
        this.CopyValuesFrom(material);
        this.FireUpdateDialog(null);

        SceneManager.DisposeMaterial(material);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Saves the current BaseMaterialData to a file.
    /// </summary>
    /// <returns></returns>
    public bool SavePresetData()
    {
      CySaveFileDialog dlg = new CySaveFileDialog(CyFileType.Material);
      if (System.Windows.Forms.DialogResult.OK == dlg.ShowDialog(Application.MDIWindow))
      {
        IMaterialWriter writer = dlg.ChosenWriter as IMaterialWriter;
        if (writer == null)
          return false;

        // A temporary material is filled from these values and written. An exception while copying
        // or writing is only logged, the method still returns true, and the material is disposed
        // in either case.
        IMaterial material = SceneManager.CreateBaseMaterial();
        try
        {
          this.CopyValuesTo(material);
          writer.Write(material, dlg.ChosenFile);
        }
        catch (Exception ex)
        {
          Logging.Log(this, "SavePresetData()", ex, LoggingType.Exception);
        }
        SceneManager.DisposeMaterial(material);
        return true;
      }
      return false;
    }

#endregion


#region ICyDialogPreviewProvider Members

    /// <summary>
    /// The CadPreview instance used as the output container.
    /// </summary>
    public CadPreview Preview3D
    {
      get { return m_Preview3D; }
      set { m_Preview3D = value; }
    }

    /// <summary>
    /// The associated preview object containing an IMaterial.
    /// </summary>
    public object PreviewObject
    {
      get { return m_PreviewNode; }
    }

    /// <summary>
    /// Create a preview object containing an IMaterial.
    /// </summary>
    public void CreatePreviewObject()
    {
      // With no host set, nothing happens and PreviewObject stays null.
      if (m_Preview3D != null)
      {
        // Adds a solid named for the material preview, applies these values to its material and
        // shows the whole scene.
        m_PreviewNode = m_Preview3D.AddSolid("MaterialPreviewNode");
        CopyValuesTo(m_PreviewNode.Material);
        m_Preview3D.ShowAll();
      }
    }

    /// <summary>
    /// Update an existing preview object containing an IMaterial.
    /// </summary>
    public void UpdatePreviewObject(CyDialogChangeEventArgs eventArgs)
    {
      // With no host set, this is a no-op, even if a node exists.
      if (m_Preview3D == null) return;

      if (m_PreviewNode != null)
      {
        CopyValuesTo(m_PreviewNode.Material);
        
        // Scale the texture as desired:
        if (m_PreviewNode.Material.BaseTexture != null)
        {
          // The texture transform is reset on every update so scaling doesn't accumulate. With
          // ScaleTexcoords on, the axis across the shorter side is stretched by the aspect ratio:
          // a 512×256 texture gives Scale(1, 2.0), a 256×512 one gives Scale(2.0, 1), and a square
          // texture is not scaled.
          m_PreviewNode.TextureTransform.Reset();
          if (m_ScaleTexcoords)
          {
            if (m_PreviewNode.Material.BaseTexture.Width > m_PreviewNode.Material.BaseTexture.Height)
            {
              m_PreviewNode.TextureTransform.Scale(1, ((double)m_PreviewNode.Material.BaseTexture.Width) / ((double)m_PreviewNode.Material.BaseTexture.Height));
            }
            else if (m_PreviewNode.Material.BaseTexture.Height > m_PreviewNode.Material.BaseTexture.Width)
            {
              m_PreviewNode.TextureTransform.Scale(((double)m_PreviewNode.Material.BaseTexture.Height) / ((double)m_PreviewNode.Material.BaseTexture.Width), 1);
            }
          }
        }

        // A node that supports a preview shape is taken out of the scene while its ObjectType is
        // set and then added back; other node types keep their shape.
        IMaterialPreviewNode node = m_PreviewNode as IMaterialPreviewNode;
        if (node != null)
        {
          m_Preview3D.Scene.RemoveObject(node);
          node.ObjectType = this.m_ObjectType;
          m_Preview3D.Scene.AddObject(node);
        }
        m_Preview3D.Refresh();
      }
      else
      {
        // The first update with a host but no node creates the preview node.
        CreatePreviewObject();
      }
    }

#endregion


#region ISerializable Members

    /// <summary>
    /// Serializes this BaseMaterialData instance.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Pass to base implementation:
      base.GetObjectData(info, context);

      // The key names must match the serialization constructor exactly. A key added here needs a
      // matching read there, and data written before the key existed would then fail to load.
      // ScaleTexcoords and ObjectType are not written.
      info.AddValue("Name", m_Name);
      info.AddValue("TwoSided", m_TwoSided);
      info.AddValue("BaseColor", m_BaseColor);
      info.AddValue("AmbientIntensity", m_AmbientIntensity);
      info.AddValue("DiffuseIntensity", m_DiffuseIntensity);
      info.AddValue("SpecularColor", m_SpecularColor);
      info.AddValue("SpecularIntensity", m_SpecularIntensity);
      info.AddValue("Shininess", m_Shininess);
      info.AddValue("IsReflective", m_IsReflective);
      info.AddValue("EmissiveColor", m_EmissiveColor);
      info.AddValue("EmissiveIntensity", m_EmissiveIntensity);
      info.AddValue("Transparency", m_Transparency);
      info.AddValue("Refraction", m_Refraction);
      info.AddValue("BaseTextureFile", m_BaseTextureFile);
      info.AddValue("NormalMapFile", m_NormalMapFile);
      info.AddValue("NormalMapGain", m_NormalMapGain);
      info.AddValue("ReflectionMap", m_ReflectionMap);
      info.AddValue("TextureMix", m_TextureMix);
    }

    /// <summary>
    /// Clone this BaseMaterialData.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // Goes through the copy constructor, so the clone shares the texture references and has no
      // preview or page customizations.
      return new BaseMaterialData(this);
    }

#endregion
  }
}
