using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.DalraVel;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyVisu.Files;

namespace Cad.CyCore.Graphics2D
{
	// BSymbol Info Properties
	// ===========================================================
	/// <summary>
	/// Summary description for SymbolInfoProperties.
	/// </summary>
	[Serializable]
	public class SymbolFileInfoProperties : BaseProperties, ICyDialogPageProvider
	{
		// Instance members
		// ===========================================================
		private CygFileInfo symbolInfo;
		private FileChunk pdfChunk;
		private string  fileName;


		// Constructors, destructor
		// ===========================================================
		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileInfoProperties"/> class.
		/// </summary>
		/// <param name="objectInfo">The object info.</param>
		/// <param name="fileName">Name of the file.</param>
		public SymbolFileInfoProperties(IFileChunkList objectInfo, string fileName) : base(typeof(BSymbol), 0) {
			// Every chunk is visited, so if the list holds several info or PDF chunks the last one
			// of each kind wins; with none, the field stays null.
			foreach (FileChunk aChunk in (IFileChunkCollection)objectInfo) {
				if (aChunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO) {
					this.symbolInfo = CygFile.DecodeInfoChunk(aChunk);
				} else if (aChunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PDF) {
					this.pdfChunk = aChunk;
				}
			}
			this.fileName = fileName;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileInfoProperties"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public SymbolFileInfoProperties(SymbolFileInfoProperties source) : base(source) {
			if(source == null)
				throw new BaseArgumentNullException("source", "Trying to initialize a 'SymbolFileInfoProperties' object using a null reference.");

			// CopyValues copies references, so the copy shares the same info object and PDF chunk
			// with the source rather than owning duplicates.
			SymbolFileInfoProperties.CopyValues(source, this);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileInfoProperties"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected SymbolFileInfoProperties(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		
		/// <summary>
		/// Gets or sets the PDF chunk.
		/// </summary>
		/// <value>The PDF chunk.</value>
		public FileChunk PDFChunk {
			get {
				return this.pdfChunk;
			}
			set {
				this.pdfChunk = value;
			}
		}


		/// <summary>
		/// Gets or sets the symbol info.
		/// </summary>
		/// <value>The symbol info.</value>
		public CygFileInfo SymbolInfo {
			get {
				return this.symbolInfo;
			}
			set {
				this.symbolInfo = value;
			}
		}


		/// <summary>
		/// Gets or sets the name of the file.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName {
			get {
				return this.fileName;
			}
			set {
				this.fileName = value;
			}
		} 
		

		/// <summary>
		/// Copies the values to.
		/// </summary>
		/// <param name="destination">The destination.</param>
		public override void CopyValuesTo(CyDialogData destination) {
			if(destination == null) {
				throw new BaseArgumentNullException("destination");
			}
			// self-copying?
			if((object)destination == (object)this)
				return;
			// A destination of another CyDialogData type is refused with an exception instead of
			// being skipped, so mismatched copies are never silent.
			SymbolFileInfoProperties dest = destination as SymbolFileInfoProperties;
			if(dest == null) {
				throw new BaseArgumentException("Parameter 'destination' is not of type 'SymbolFileInfoProperties'.");
			}

			SymbolFileInfoProperties.CopyValues(this, dest);
		}


		/// <summary>
		/// Adds the dialog pages.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <returns>
		/// <c>true</c> if the page was added; otherwise, <c>false</c>.
		/// </returns>
		public bool AddDialogPages(CyDialogPageArgs args) {
			//
			// return if the argument is a null reference
			//

			if(args == null)
				return false;

			// A null args returns false before any page is built; otherwise the page is bound to
			// this instance, so edits on it land here directly.
			SymbolFileInfoPropertiesPage aPage = new SymbolFileInfoPropertiesPage();
			(aPage as CyDialogPage).SetDataReference(this);
			(aPage as CyDialogPage).ListImage = ResourceHelper.LoadBitmap("imgInfo32") as Image;
           
			// With no parent node the page goes at the top level of the container, which then must
			// not be null.
			if(args.ParentPageNode != null) 
				args.ParentPageNode.PageNodes.Add(aPage);
			else 
				args.PageContainer.PageNodes.Add(aPage);

			return true;
		}



		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone() {
			// The clone shares symbolInfo and pdfChunk with this instance; changing either through
			// one object shows in the other.
			return new SymbolFileInfoProperties(this);
		}


		// Helper functions
		// ===========================================================

		/// <summary>
		/// Copies the one set of values into the other
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		private static void CopyValues(SymbolFileInfoProperties source, SymbolFileInfoProperties destination) {
			// Plain reference assignment; the file name string is immutable, but the info and
			// chunk objects end up shared between source and destination.
			destination.symbolInfo = source.symbolInfo;
			destination.pdfChunk = source.pdfChunk;
			destination.fileName = source.fileName;
		}

	}

}
