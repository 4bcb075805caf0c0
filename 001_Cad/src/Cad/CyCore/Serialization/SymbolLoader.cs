/*
 * Loads symbol files by reading a chunked CadFile, restoring the symbol from its symbol chunk and
 * feeding image-cache and preview chunks to their decoders. LoadSymbol opens the file and hands
 * the stream to Load(Stream). Load(Stream) sets the shared serialization context for the chunk
 * decoders and restores it afterwards. ReadSymbolChunk decodes one chunk in either of two layouts,
 * and is also used for chunks held by scene nodes. Failures are logged or swallowed and come back
 * as null.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using Cad.CyCore.Graphics2D;

using Cad.CyUtil;
using Cad.CyUtil.Drawing;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Cad.CyCore.BaseObjects;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Serialization
{
public class SymbolLoader : ICadLoader, ILoader, ILoaderPreviewProvider, IGraphics2DLoader
{
private readonly FileTypeDescriptionList supportedFileTypes;
public SymbolLoader()
{
// Registers a single file type, ".cys", with a description taken from the resources.
supportedFileTypes = new FileTypeDescriptionList(1);
supportedFileTypes.Add(new FileTypeDescription(ResourceHelper.GetString("strSymbolFileDescription"), ".cys"));
}
public int VersionHigh
{
get
{
return 0;
}
}
public int VersionLow
{
get
{
return 2;
}
}
public FourCC Signature
{
get
{
return CadChunkIDs.CYG_CHUNK_ID_CYS_FILEHEAD;
}
}
public PreviewInfo CreatePreviewInfo(string file)
{
return CadFile.CreatePreviewInfo(file, CyFileType.Symbol);
}
public string Name
{
get
{
return "BriveLin Symbol Loader";
}
}
public FileTypeDescriptionList SupportedFileTypes
{
get
{
return supportedFileTypes;
}
}
#region IGraphics2DLoader Member
/// <summary>
/// Returns null when the file is missing or loading fails, so callers must check before using the
/// list.
/// </summary>
public V2D.V2DObjectList Load(string fileName)
{
V2D.V2DObjectList resultObjects = null;
PersistentSymbol symbol = LoadSymbol(fileName);
if(symbol != null)
resultObjects = symbol.V2DObjects;
return resultObjects;
}
#endregion
public string LogicalName
{
get;
set;
}
public virtual PersistentSymbol LoadSymbol(string fileName)
{
Stream stream = null;
try
{
if(!File.Exists(fileName))
return null;
// Any exception, including one thrown while opening, closes the stream and yields null, so a
// missing file and a corrupt one look the same to callers.
stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
PersistentSymbol resultSymbol = this.Load(stream);
stream.Close();
return resultSymbol;
}
catch
{
if(stream != null)
stream.Close();
return null;
}
}
public virtual PersistentSymbol Load(Stream inStream)
{
PersistentSymbol resultSymbol = null;
// The shared context is backed up here and restored in finally, so the loader and version values
// set below last only for this load.
var bak = CyUtil.Serialization.SerializationContext.BackupContext();
try
{
string logicalName = null;
using(CadFile file = new CadFile())
{
if(!file.Read(inStream))
throw new BaseException("Reading the document's stream failed.");
// The context is filled in before any chunk is decoded, so deserializers can see the file's
// version and the current loader.
var ctx = CyUtil.Serialization.Util.DefaultFormatter.Context.Context as CyUtil.Serialization.SerializationContext;
if(ctx != null)
{
ctx.CurrentLoader = this;
ctx.CurrentWriter = null;
ctx.FileVersionHigh = file.Header.VersionHigh;
ctx.FileVersionLow = file.Header.VersionLow;
ctx.CachedImages.Clear();
}
// Container?
if(file.Chunks.ContainsChunk(CadChunkIDs.CYG_CHUNK_ID_CONTAINER))
{
// A container chunk makes the stream rewind to the start for a repair read before the chunks are
// walked.
inStream.Position = 0;
file.TryRepairRead(inStream);
}
// Each symbol chunk overwrites the result, so the last symbol chunk in the file wins.
foreach(FileChunk chunk in file.Chunks)
{
if(chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_SYMBOL)
resultSymbol = ReadSymbolChunk(chunk);
else if(chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_IMAGECACHE)
Singleton<ImageCache>.Instance.DecodeImageCacheChunk(chunk);
else if(chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PREVIEW)
CadFile.DecodePreviewChunk(chunk, out logicalName);
}
}
// Set only when loading succeeds; after an exception the previous value stays.
LogicalName = logicalName;
return resultSymbol;
}
catch(Exception x)
{
Logging.Log(this, x);
return null;
}
finally
{
if(bak != null)
bak.Restore();
}
}
public static PersistentSymbol ReadSymbolChunkFromSceneNode(CyVisu.Public.ISceneNode sceneNode)
{
if(sceneNode == null)
return null;
PersistentSymbol symbol = null;
// A failing chunk normally returns null rather than throwing, so a later bad chunk can replace an
// earlier good result with null.
foreach(FileChunk chunk in sceneNode.NonVisualChunks)
{
if(chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_SYMBOL)
{
try
{
symbol = ReadSymbolChunk(chunk);
}
catch(Exception x)
{
Logging.Log(null, "ReadSymbolChunkFromSceneNode", x.ToString(), LoggingType.Error);
}
}
}
return symbol;
}
public static PersistentSymbol ReadSymbolChunk(FileChunk theChunk)
{
try
{
PersistentSymbol symbol = null;
BinaryReader br = theChunk.OpenRead();
int size = br.ReadInt32();
// A first integer equal to this marker means the next integer is the payload length and the
// payload is a full PersistentSymbol. Any other value is itself the length of an older payload
// that holds only a V2DObjectList.
if(size == -87098674)
{
size = br.ReadInt32();
MemoryStream ms = new MemoryStream(br.ReadBytes(size));
symbol = (PersistentSymbol)CyUtil.Serialization.Util.DefaultFormatter.Deserialize(ms);
ms.Close();
}
else
{
// V1 Compatibility Mode!
MemoryStream ms = new MemoryStream(br.ReadBytes(size));
symbol = new PersistentSymbol((V2D.V2DObjectList)CyUtil.Serialization.Util.DefaultFormatter.Deserialize(ms), null);
ms.Close();
}
theChunk.Close();
return symbol;
}
catch(SerializationException x)
{
Logging.Log(null, "ReadSymbolChunk", x.ToString(), LoggingType.Error);
return null;
}
catch(Exception x)
{
Logging.Log(null, "ReadSymbolChunk", x.ToString(), LoggingType.Error);
return null;
}
finally
{
theChunk.Close();
}
}
}
}
