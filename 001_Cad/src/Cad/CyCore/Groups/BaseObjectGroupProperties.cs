using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Cad.CyCore.Resources;
using Cad.CyCore.Serialization;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;

namespace Cad.CyCore.Groups
{
	/// <summary>
	/// Implements properties of group objects.
	/// </summary>
	[Serializable]
	public class BaseObjectGroupProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider, ISerializable
	{
		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public BaseObjectGroupProperties ()
			: base (typeof (BBaseObjectGroup), 0)
		{
		}

		/// <summary>
		/// Instantiates this object by cloning a source <see cref="BaseObjectGroupProperties">properties</see>.
		/// </summary>
		/// <param name="source">The source <see cref="BaseObjectGroupProperties">properties</see> to clone.</param>
		/// <exception cref="CyUtil.BaseArgumentNullException">
		/// <b>CyUtil.BaseArgumentNullException</b> is thrown when one of the parameters was specified as <b>null</b>
		/// (Nothing in Visual Basic).
		/// </exception>
		public BaseObjectGroupProperties (BaseObjectGroupProperties source)
			: base (source)
		{
			if (source == null)
				throw new BaseArgumentNullException ("source");
			// The name is set here and again by doCloneProps, which also copies the additional
			// chunks.
			objectName = source.ObjectName;

			source.doCloneProps (this);
		}

		/// <summary>
		/// Instantiates this object by restoring the serialized data in the serialization info class.
		/// </summary>
		/// <param name="info">A serialization info class containing the serialized data.</param>
		/// <param name="context">The serialization context, where the data was serialized.</param>
		protected BaseObjectGroupProperties (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
		}
		#endregion

		#region Public Members

		GroupImbedFlags m_imbedFlags;
		/// <summary>
		/// Holds raw file chunks such as the PDF and info chunks that the properties page reads.
		/// </summary>
		readonly IFileChunkList m_additionalInformation = new FileChunkList ();

		/// <summary>
		/// Gets or sets a set of flags that determine which data of the group should be put in the BGB file.
		/// </summary>
		public GroupImbedFlags ImbedFlags {
			get { return m_imbedFlags; }
			set { m_imbedFlags = value; }
		}

		/// <summary>
		/// Gets a file chunk list, which contains additional data of the group.
		/// </summary>
		public IFileChunkList AdditionalInformation {
			get { return m_additionalInformation; }
		}
		#endregion

		#region CyDialogData Overrides

		/// <summary>
		/// Copies all values of this CyDialogData to a destination.
		/// </summary>
		/// <param name="destination">The destination object.</param>
		public override void CopyValuesTo (CyDialogData destination)
		{
			BaseObjectGroupProperties target = destination as BaseObjectGroupProperties;
			if (target != null) {
				doCloneProps (target);
			}
		}

		/// <summary>
		/// The destination's chunks are replaced by clones of these chunks.
		/// </summary>
		void doCloneProps (BaseObjectGroupProperties dest)
		{
			dest.ObjectName = objectName;
			dest.m_imbedFlags = m_imbedFlags;

			dest.m_additionalInformation.Clear ();
			foreach (FileChunk chunk in m_additionalInformation) {
				dest.m_additionalInformation.Add ((FileChunk)chunk.Clone ());
			}
		}
		#endregion

		#region ICyDialogPageProvider Members

		/// <summary>
		/// Implements ICloneable interface.
		/// Creates a clone of this object.
		/// </summary>
		public override object  Clone ()
		{
			return new BaseObjectGroupProperties (this);
		}

		/// <summary>
		/// Adds <see cref="CyDialogPage">CyDialogPages</see> to be shown in the <see cref="CyDialog"/>.
		/// </summary>
		/// <param name="args">An object that contains all necessary data for <see cref="ICyDialogPageProvider.AddDialogPages"/>.</param>
		/// <remarks>
		/// To get hold of the <see cref="ICyDialogPageProvider">provider's</see> underlying data use the
		/// <see cref="CyDialogPageArgs.Context">Context</see> parameter, that holds a reference of it.
		/// </remarks>
		public bool AddDialogPages (CyDialogPageArgs args)
		{
			if (args == null) {
				return false;
			}

			BaseObjectGroupPropertiesPage page = new BaseObjectGroupPropertiesPage ();
			page.SetDataReference (this);
			page.ListImage = ResourceHelper.LoadBitmap ("imgGroup32");

			// The page goes under the given parent node when one exists, otherwise at the top
			// level of the container.
			if (args.ParentPageNode != null) {
				args.ParentPageNode.PageNodes.Add (page);
			} else {
				args.PageContainer.PageNodes.Add (page);
			}

			return true;
		}
		#endregion

		#region ICyDialogDefaultsProvider Members

		/// <summary>
		/// Read default values from registry.
		/// </summary>
		/// <param name="eventArgs"></param>
		/// <returns><c>true</c> if read values as default are available. <c>false</c> if no default is available.</returns>
		public bool ReadDefaults (CyDialogDefaultsEventArgs eventArgs)
		{
			// The group has no creation defaults, so neither reading nor writing them ever
			// succeeds.
			return false;
		}

		/// <summary>
		/// Gets called for each object when saving the object creation defaults.
		/// Store data here after reading the values from the dialog page.
		/// </summary>
		/// <param name="eventArgs"></param>
		/// <returns><c>true</c> on success. Otherwise <c>false</c>.</returns>
		public bool WriteDefaults (CyDialogDefaultsEventArgs eventArgs)
		{
			return false;
		}
		#endregion
	}
}
