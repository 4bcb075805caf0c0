/*
 * Child text for sections. It passes the parent object, view, text properties and child text index
 * to BChildText with its own type, draws at priority 20 like BSection, and supplies
 * section-specific type names, falling back to the base for other cases.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyCore.Resources;
using Cad.CyCore.Text;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Sections
{
  [Serializable]
  public class BSectionText : BChildText
  {
    #region Constructors
    /// <summary>
    /// The child text index selects which label the parent provides; BSection's provider methods
    /// handle indices 0 and 1.
    /// </summary>
    public BSectionText(Document doc, BaseObject parentObject, IView view, TextProperties properties, int childTextIndex)
      : base(doc, parentObject, view, properties, true, typeof(BSectionText), 0, childTextIndex)
    {
      drawingPriority = 20;
    }
    #endregion

    #region Copy constructor
    public BSectionText(BSectionText source)
      : base(source)
    {
    }

    #endregion
    #region Deserializatination constructor
    protected BSectionText(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
    }
    #endregion

    #region Clone()
    public override object Clone ()
    {
      // A clone gets a fresh GUID, while CloneUndo does not assign one.
      BSectionText val = new BSectionText (this);
      val.objectGuid = Guid.NewGuid ();
      return val;
    }
    #endregion

    #region CloneUndo()
    public override object CloneUndo ()
    {
      return new BSectionText (this);
    }
    #endregion

    #region GetTypeName()
    public override string GetTypeName(TypeNameCase nameCase)
    {
      switch (nameCase)
      {
        case TypeNameCase.Singular:
          return ResourceHelper.GetString("strSectionTextSingular");
        case TypeNameCase.Plural:
          return ResourceHelper.GetString("strSectionTextPlural");
        case TypeNameCase.Genitive:
          return ResourceHelper.GetString("strSectionTextGenitive");
        default:
          return base.GetTypeName(nameCase);
      }
    }
    #endregion
  }
}
