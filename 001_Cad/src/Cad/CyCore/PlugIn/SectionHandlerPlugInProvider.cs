using System;
using System.Xml;
using System.Configuration;
using System.Linq;

using Cad.CyCore;
using Cad.CyCore.Collections;
using PlugInDataList = Cad.CyCore.Collections.PlugInDataList;
using Cad.DalraVel;

namespace Cad.CyCore.PlugIn
{
  /// <summary>
  /// Contains logic to load installed plugins. They are defined within the 
  /// plugins section.
  /// </summary>
  public class SectionHandlerPlugInProvider : IConfigurationSectionHandler, IPlugInProvider
  {
    # region Private Members (1)

    private PlugInDataList _PlugInInfos;

    #endregion

    #region Constructors (1)

    /// <summary>
    /// Ctor.
    /// </summary>
    public SectionHandlerPlugInProvider()
    {
    }
    #endregion

    #region Methods (3)

    /// <summary>
    /// Called to create an array of PlugIn types.
    /// </summary>
    /// <example>
    /// Section definition should be like:
    /// <![CDATA[
    ///   <configuration>
    ///     <configSections>
    ///       <section name="plugins" type="Cad.CyCore.PlugIn.SectionHandlerPlugInProvider, CyCore" />
    ///     </configSections>
    ///     <plugins>
    ///       <add type="CyMesh.CyMeshPlugIn, Mesh" />
    ///       <add type="CyMesh.CySolidPlugIn, Solid" />
    ///       <add type="CyMesh.CyHyphenPlugIn, Hyphen" />
    ///     <plugins/>
    ///   <configuration/>
    /// ]]>
    /// </example>
    public object Create(object parent, object configContext, XmlNode section)
    {
      PlugInDataList plugInInfo = new PlugInDataList();

      foreach (XmlNode node in section.ChildNodes)
      {
        try
        {
          // Nodes without a type attribute are skipped, including comments and whitespace nodes.
          if (node.Attributes != null && node.Attributes["type"] != null)
          {
            // Type.GetType returns null for an unknown type, and CreateInstance then throws. The
            // catch below reports the error and moves on to the next node.
            object obj = Activator.CreateInstance(Type.GetType(node.Attributes["type"].Value));

            IPlugIn plugIn = obj as IPlugIn;
            // Types that do not implement IPlugIn are dropped without a message.
            if (plugIn != null)
            {
              plugInInfo.Add(new PlugInData(plugIn));
            }
          }
        }
        catch (Exception error)
        {
          System.Windows.Forms.MessageBox.Show(error.Message);
        }
      }

      return plugInInfo; 
    }

    /// <summary>
    /// Returns a list of Collection of PlugIn types.
    /// </summary>
    public PlugInDataList LoadedPlugIns
    {
      get { return _PlugInInfos; }
    }

    /// <summary>
    /// Load plugins from selection section defined at configuration file.
    /// Method is called before plugin manager is going to instantiate plugins.
    /// </summary>
    public void LoadPlugIns()
    {
      // Loading runs once; later calls keep the first list.
      if (_PlugInInfos == null)
      {
        try
        {
          // Read in configuration section....
          _PlugInInfos = ConfigurationManager.GetSection("plugins") as PlugInDataList;
        }
        catch (Exception error)
        {
           System.Windows.Forms.MessageBox.Show(error.Message);
        }
        finally
        {
          // This runs even when reading the section throws, so _PlugInInfos is never null after
          // this method.
          if (_PlugInInfos == null)
          {
            // User data unavilable, create a new one...
            _PlugInInfos = new PlugInDataList(); 
          }
          else
          {
            // Determine base objects of plugins
            // Yes, we use dynamic invocation here to identify all supported objects
            
            foreach (PlugInData plugInInfo in _PlugInInfos)
            {
              TypeList types = new TypeList(plugInInfo.PlugIn.GetType().Assembly.GetTypes());

              for (int i = 0; i < types.Count; i++)
              {
                Type[] interfaces = types[i].GetInterfaces();
                for (int n = 0; n < interfaces.Length; n++)
                {
                  // Only concrete types implementing IBaseObject, directly or inherited, are
                  // added. GetInterfaces lists each interface once, so a type is added at most
                  // once.
                  if (interfaces[n].Equals(typeof(IBaseObject)) &&
                    !types[i].IsAbstract)
                  {
                    plugInInfo.BaseObjects.Add(types[i]);
                  }
                }
              }
            }
          }
        }
      }
    }
    #endregion
  }
}
