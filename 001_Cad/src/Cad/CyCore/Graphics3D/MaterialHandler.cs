/*
 * Wraps one IMaterial for the material dialog, taken either from a material file path or from a
 * given instance. Each constructor puts a BaseMaterialData copy of the material into dataObjects.
 * Applying dialog data copies it back into the material and, when the material came from a file,
 * writes it to that file.
 */
using System;
using System.Collections;
using System.IO;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D;

public class MaterialHandler : CyDialogObject
{
    private string matZipFilePath;

    private IMaterial material;

    public MaterialHandler(string path)
    {
        // A missing file or a load that returns null falls back to a new base material with an
        // empty path, so UpdateAndWriteMaterial never writes it.
        if (path != null && File.Exists(path))
        {
            matZipFilePath = path;
            material = SceneManager.LoadMaterial(path);
        }
        if (material == null)
        {
            matZipFilePath = string.Empty;
            material = SceneManager.CreateBaseMaterial();
        }
        BaseMaterialData baseMaterialData = new BaseMaterialData();
        baseMaterialData.Parent = this;
        baseMaterialData.CopyValuesFrom(material);
        dataObjects.Add(baseMaterialData);
    }

    public MaterialHandler(IMaterial material)
    {
        if (material == null)
        {
            throw new BaseArgumentNullException("material");
        }
        // With an empty path, changes reach the given material but are never written to a file.
        matZipFilePath = string.Empty;
        this.material = material;
        BaseMaterialData baseMaterialData = new BaseMaterialData();
        baseMaterialData.Parent = this;
        baseMaterialData.CopyValuesFrom(material);
        dataObjects.Add(baseMaterialData);
    }

    public override IList PreparePageDialog(CyDialogPageArgs args)
    {
        args.PageDialog.Text = ResourceHelper.GetString("strMaterialDialogTitle");
        args.PageDialog.DataEventHandling = PageEventHandlingType.None;
        args.PageDialog.DefaultsEventHandling = PageEventHandlingType.None;
        args.PageDialog.PreviewEventHandling = PageEventHandlingType.None;
        return base.PreparePageDialog(args);
    }

    public override bool ApplyDataToObject(IList dataObjects, CyDialogChangeEventArgs eventArgs)
    {
        // The material is updated only when the base apply succeeds, because && skips the call
        // otherwise.
        return base.ApplyDataToObject(dataObjects, eventArgs) && UpdateAndWriteMaterial();
    }

    public override bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
    {
        return base.ApplyDataToObject(data, eventArgs) && UpdateAndWriteMaterial();
    }

    private bool UpdateAndWriteMaterial()
    {
        BaseMaterialData baseMaterialData = dataObjects.GetTypedObject(typeof(BaseMaterialData)) as BaseMaterialData;
        if (baseMaterialData == null || material == null)
        {
            return false;
        }
        baseMaterialData.CopyValuesTo(material);
        // Without a file path, success is reported after the in-memory update alone.
        if (matZipFilePath == null || matZipFilePath.Length < 1)
        {
            return true;
        }
        bool result = false;
        // A write exception is logged and reported as false.
        try
        {
            result = SceneManager.WriteMaterial(material, matZipFilePath);
        }
        catch (Exception ex)
        {
            Logging.Log(this, "UpdateAndWriteMaterial", ex.ToString(), LoggingType.Error);
        }
        return result;
    }
}
