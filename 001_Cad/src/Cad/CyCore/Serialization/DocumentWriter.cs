/*
 * Saves a document into a chunked project file, either to a stream or to a named file with a
 * backup. The file overload moves any existing file aside, calls the stream overload and then
 * either restores or discards the backup. The stream overload builds a CadFile in a fixed order:
 * header, document chunk, one chunk per foil with its children and embedded chunks, then the
 * materials, textures and per-locale strings those children use, an optional preview, and an image
 * cache placed first. The shared serialization context is pointed at this writer and its bug stack
 * during the save and restored afterwards. Failures are logged and pushed onto the bug stack, and
 * the call returns false.
 */
using System;
using System.IO;

using Cad.CyCore.V2D;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;

using Cad.CyUtil;
using Cad.CyUtil.Globalization;
using Cad.CyUtil.IO;

using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Serialization
{
/// <summary>
/// Keeps its cancel flag and bug stack as instance state, so one instance should run only one save
/// at a time.
/// </summary>
public class DocumentWriter : Writer, IDocumentWriter
{
private bool cancelRequested;
public const string Compatible1xOptionKey = "Compatible_1x";
private const int DefaultPreviewWidth = 256;
private const int DefaultPreviewHeight = 256;
private readonly ExceptionStack bugStack = new ExceptionStack();
public DocumentWriter() : base(1)
{
// Registers the ".cvp" extension and sets the default options: a 256×256 preview, no embedded
// objects, embedded textures, and the Compatible_1x flag off.
SupportedFileTypes.Add(new FileTypeDescription(ResourceHelper.GetString("strProjectFileDescription"), ".cvp"));
WriterOptions.AddDefaultPreviewProperties(true, 256, 256);
WriterOptions.AddDefaultIncludeObjectsProperty(FileEmbeddingType.NoEmbedding);
WriterOptions.AddDefaultIncludeTexturesProperty(FileEmbeddingType.EmbedTextures);
WriterOptions[Compatible1xOptionKey] = false;
WriterOptions.Properties.Add(new CyUtil.Windows.Forms.PropertyDefinition(Compatible1xOptionKey, ResourceHelper.GetString("strCompatible1x"), typeof(bool), ResourceHelper.GetString("strCompatibility"), ResourceHelper.GetString("strCompatible1xDesc")));
}
public override string Name
{
get
{
return "cadvilla Project Writer";
}
}
/// <summary>
/// Stamped into the file header and copied into the serialization context so that serializers can
/// see the format being written.
/// </summary>
public FourCC Signature
{
get
{
return CadChunkIDs.CYG_CHUNK_ID_CVP_FILEHEAD;
}
}
public int VersionHigh
{
get
{
return 0;
}
}
/// <summary>
/// With VersionHigh this gives header version 0.6.
/// </summary>
public int VersionLow
{
get
{
return 6;
}
}
/// <summary>
/// Holds the exceptions collected by the last save and whether it was aborted. Each call to the
/// stream overload resets it.
/// </summary>
public ExceptionStack BugStack
{
get
{
return bugStack;
}
}
public virtual bool Write(Document doc, string fileName)
{
return Write(doc, fileName, true);
}
public virtual bool Write(Document doc, string fileName, bool showProgress)
{
if(doc == null)
throw new BaseArgumentNullException("doc");
// An empty name returns false without touching the disk, whereas a null document throws.
if(string.IsNullOrEmpty(fileName))
return false;
string validFileName = ValidateFileExtension(fileName);
string backupFileName = null;
// Moves an existing file aside first, for example "plan.cvp" becomes "plan.backup". Any older
// backup is deleted before the move, because File.Move fails when the target exists.
if(File.Exists(validFileName))
{
backupFileName = Path.ChangeExtension(validFileName, "backup");
if(File.Exists(backupFileName))
File.Delete(backupFileName);
File.Move(validFileName, backupFileName);
}
Stream stream = null;
try
{
CyUtil.Serialization.Util.ResetErrorState();
var context = CyUtil.Serialization.Util.DefaultFormatter.Context.Context as CyUtil.Serialization.SerializationContext;
if(context != null)
context.CurrentBugStack = bugStack;
// FileMode.Create writes into a fresh file, since the old one now sits under the backup name.
stream = new FileStream(validFileName, FileMode.Create);
bool b = Write(doc, stream, showProgress);
stream.Close();
// On failure the partial file is removed and the backup is moved back, so the previous save
// survives. On success the document takes the new name and the backup is dropped.
if(!b)
{
if(File.Exists(validFileName))
File.Delete(validFileName);
if(backupFileName != null && File.Exists(backupFileName))
File.Move(backupFileName, validFileName);
}
else
{
doc.DocumentFileName = validFileName;
if(backupFileName != null && File.Exists(backupFileName))
File.Delete(backupFileName);
}
return b;
}
catch(Exception x)
{
Logging.Log(this, x);
CyUtil.Serialization.Util.RememberException(x);
bugStack.Exceptions.Push(x);
bugStack.ProcessAborted = true;
if(stream != null)
stream.Close();
if(File.Exists(validFileName))
File.Delete(validFileName);
if(backupFileName != null && File.Exists(backupFileName))
File.Move(backupFileName, validFileName);
return false;
}
}
public virtual bool Write(Document doc, Stream outStream)
{
return this.Write(doc, outStream, true);
}
public virtual bool Write(Document doc, Stream outStream, bool showProgress)
{
// Clearing the bug stack here means BugStack reports only this save.
bugStack.Reset();
#region Per-Item-Progress
CyProgressDialog progress = null;
if(showProgress)
{
// The cancel flag is cleared only when a dialog is shown. Without a dialog, StepProgress and
// SetProgressRange are never called, so the flag is never checked.
cancelRequested = false;
progress = new CyProgressDialog();
progress.Text = ResourceHelper.GetString("strDocWriteProgressTitle");
progress.OverallText = ResourceHelper.GetString("strDocWriteProgressInitializing");
progress.ShowBothBars = false;
progress.CancelClicked += Progress_CancelClicked;
progress.Show(Application.MDIWindow);
}
#endregion
// Saves the shared serialization context. The finally block restores it, so the changes made below
// do not leak into later loads or saves.
var bak = CyUtil.Serialization.SerializationContext.BackupContext();
try
{
bool success;
using(CadFile file = new CadFile())
{
#region Compute number of chunks -> progress bar
// Sets the progress maximum to one step for the document plus, for each foil, one for the foil,
// one per child and one per embedded chunk. For example, one foil with 3 children and 2 embedded
// chunks gives 1+1+3+2 = 7.
int countChunks = 1;
foreach(IBaseObject obj in doc.DocumentGroup.BaseObjectList)
{
var foil = (BaseObject)obj as BFoil;
if(foil != null)
{
countChunks++;
countChunks += foil.BaseObjectList.Count;
if(foil.ObjectBlackBox != null)
countChunks += foil.ObjectBlackBox.Count;
}
}
if(showProgress)
{
this.SetProgressRange(progress, countChunks, 0);
this.StepProgress(progress, "strDocWriteProgressChunk");
}
#endregion
#region File Header
file.Header.Signature = this.Signature;
file.Header.VersionHigh = VersionHigh;
file.Header.VersionLow = VersionLow;
#endregion
#region Serialization Context
// The serializers called by the Create*Chunk methods can reach this writer, its bug stack and the
// file version through the context. Clearing CachedImages makes the image-cache chunk below hold
// only what this save gathers.
var ctx = CyUtil.Serialization.Util.DefaultFormatter.Context.Context as CyUtil.Serialization.SerializationContext;
if(ctx != null)
{
ctx.CurrentLoader = null;
ctx.CurrentWriter = this;
ctx.CurrentBugStack = bugStack;
ctx.FileVersionHigh = file.Header.VersionHigh;
ctx.FileVersionLow = file.Header.VersionLow;
ctx.CachedImages.Clear();
}
#endregion
#region Document chunk
// A null chunk means the helper has already logged and recorded the error. Throwing here sends
// control to the general catch, which returns false.
FileChunk chunk = this.CreateDocumentChunk(doc);
if(chunk == null)
throw new BaseNullReferenceException("Creating the document chunk failed.");
else
file.Chunks.Add(chunk);
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressChunk");
#endregion
MaterialList materials = new MaterialList();
TextureList textures = new TextureList();
CyUtil.Globalization.DictionaryEntryList strings = new CyUtil.Globalization.DictionaryEntryList();
#region Children of document
foreach(IBaseObject obj in doc.DocumentGroup.BaseObjectList)
{
BaseObject baseObject = (BaseObject)obj;
#region BFoil
BFoil foil = baseObject as BFoil;
// Top-level sub-foils are not written here. A sub-foil is written under its parent foil through
// the group branch.
if(foil != null && !(baseObject is BSubFoil))
{
#region View foil validity check
var vf = foil as BView;
// Invalid view foils are dropped entirely, with their children and embedded chunks.
if(vf != null && !vf.IsValid)
{
Logging.Log(this, nameof(Write), "Skipping invalid view foil!", LoggingType.Warning);
continue;
}
#endregion
// If the BFoil is a BSubFoil, do not handle it here!
if(!(foil is BSubFoil))
{
chunk = this.CreateFoilChunk(foil);
if(chunk == null)
throw new BaseNullReferenceException("Creating a foil chunk failed.");
else
file.Chunks.Add(chunk);
}
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressChunk");
#region Children of foil
foreach(IBaseObject foilChild in foil.BaseObjectList)
{
BaseObject bObjChild = (BaseObject)foilChild;
// BGroup
if(bObjChild is BGroup)
{
// CreateGroupChunk picks the sub-foil chunk ID when the group is a BSubFoil. So a sub-foil reaches
// the nested branch below only after passing the group test, and its children follow it as
// base-object chunks.
chunk = CreateGroupChunk(bObjChild as BGroup);
if(chunk == null)
throw new BaseNullReferenceException("Creating a group chunk failed.");
else
{
file.Chunks.Add(chunk);
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressChunk");
}
// BSubFoil
if(bObjChild is BSubFoil)
{
BSubFoil subFoil = bObjChild as BSubFoil;
if(subFoil != null)
{
foreach(IBaseObject subFoilChild in subFoil.BaseObjectList)
{
BaseObject bObjSubFoilChild = (BaseObject)subFoilChild;
chunk = this.CreateBaseObjectChunk(bObjSubFoilChild);
if(chunk == null)
throw new BaseNullReferenceException("Creating a base object chunk failed.");
else
{
file.Chunks.Add(chunk);
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressChunk");
// Materials are gathered only from objects that were written, so the material, texture and string
// chunks cover just the saved content.
CollectMaterials(bObjSubFoilChild, materials, textures, strings);
}
}
}
}
}
else // Other Child
{
chunk = this.CreateBaseObjectChunk(bObjChild);
if(chunk == null)
throw new BaseNullReferenceException("Creating a base object chunk failed.");
else
{
file.Chunks.Add(chunk);
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressChunk");
CollectMaterials(bObjChild, materials, textures, strings);
}
}
}
#endregion
#region Embedded Chunks
// Embedded chunks are copied through as clones, so the file holds its own copies and the foil's
// chunks stay with the foil.
if(foil.ObjectBlackBox != null)
{
foreach(FileChunk foilChunk in foil.ObjectBlackBox)
{
if(foilChunk != null)
{
file.Chunks.Add(foilChunk.Clone() as FileChunk);
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressChunk");
}
}
}
#endregion
}
#endregion
}
#endregion
#region Materials
// Resets the bar to 0 out of the material count. The texture section below does the same.
if(showProgress)
this.SetProgressRange(progress, materials.Count, 0);
for(int i = 0; i < materials.Count; i++)
{
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressMaterial");
chunk = CyVisu.Files.CygFile.CreateMaterialChunk(materials[i]);
if(chunk != null)
file.Chunks.Add(chunk);
}
#endregion
#region Textures
if(showProgress)
this.SetProgressRange(progress, textures.Count, 0);
for(int i = 0; i < textures.Count; i++)
{
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressTextures");
// The IncludeTextures option decides how each texture is stored.
chunk = CyVisu.Files.CygFile.CreateTextureChunk(textures[i], (FileEmbeddingType)this.WriterOptions["IncludeTextures"]);
if(chunk != null)
file.Chunks.Add(chunk);
}
#endregion
#region Strings
// Writes one string chunk per locale. Each list's LCID is read from its first entry.
DictionaryEntryList[] stringListsByLocale = Dictionary.SplitListByLocale(strings);
if(stringListsByLocale != null)
{
for(int i = 0; i < stringListsByLocale.Length; i++)
{
var localeStrings = stringListsByLocale[i];
chunk = CadFile.CreateStringChunk(localeStrings[0].EntryCultureLCID, localeStrings);
if(chunk != null)
file.Chunks.Add(chunk);
}
}
#endregion
#region Preview
if((bool)this.WriterOptions["WithPreview"])
{
// Preview errors are recorded but do not fail the save.
try
{
if(showProgress)
this.StepProgress(progress, "strDocWriteProgressPreview");
// The document manager's preview image stays its own: only images made here are disposed.
System.Drawing.Bitmap managerBmp = null;
// Tries the active view first, then the document manager's stored preview, then the first 2D view
// of the document.
System.Drawing.Bitmap bmp = Application.ActiveViewMap?.GetImage((int)this.WriterOptions["PreviewWidth"], (int)this.WriterOptions["PreviewHeight"]) as System.Drawing.Bitmap;
if(bmp == null)
{
var manager = Application.DocManager as DocumentManager;
if(manager != null && manager.previewInfo != null)
bmp = managerBmp = manager.previewInfo.Image as System.Drawing.Bitmap;
if(bmp == null)
{
foreach(IView view in doc.Views)
{
if(view.ViewMap is ViewMap2D)
{
bmp = view.ViewMap.GetImage((int)this.WriterOptions["PreviewWidth"], (int)this.WriterOptions["PreviewHeight"]) as System.Drawing.Bitmap;
break;
}
}
}
}
if(bmp != null)
{
chunk = CadFile.CreatePreviewChunk(bmp, doc.DocumentName);
if(chunk != null)
file.Chunks.Add(chunk);
// Only bitmaps created here are disposed. The manager's bitmap is left intact because it is still
// in use elsewhere.
if(bmp != managerBmp)
bmp.Dispose();
}
}
catch(Exception x)
{
Logging.Log(this, nameof(Write), x, LoggingType.Error);
bugStack.Exceptions.Push(x);
}
}
#endregion
#region Image Cache
if(ctx != null && ctx.CachedImages.Count > 0)
{
if(showProgress)
{
// Sets both maximum and value to the cached-image count, then steps once. StepProgress clamps the
// value, so the bar shows complete.
this.SetProgressRange(progress, ctx.CachedImages.Count, ctx.CachedImages.Count);
this.StepProgress(progress, "strDocWriteProgressImages");
}
chunk = CyUtil.Drawing.ImageCache.CreateImageCacheChunk(ctx.CachedImages);
if(chunk != null)
file.Chunks.Insert(0, chunk);
}
#endregion
if(showProgress)
{
this.SetProgressRange(progress, 1, 0);
this.StepProgress(progress, "strDocWriteProgressStream");
}
// The CadFile is disposed when the using block ends, after it has been written to the stream.
success = file.Write(outStream);
}
return success;
}
#region Exception Handlers
catch(CancelledException ex)
{
Logging.Log(this, nameof(Write), ex, LoggingType.Notice);
bugStack.ProcessAborted = true;
return false;
}
catch(Exception x)
{
Logging.Log(this, nameof(Write), x, LoggingType.Error);
bugStack.Exceptions.Push(x);
bugStack.ProcessAborted = true;
return false;
}
#endregion
finally
{
#region Hide Progress Bar
// Closes the dialog on every path, including cancel and error, before the context is restored.
if(showProgress)
progress.Close();
#endregion
if(bak != null)
bak.Restore();
}
}
/// <summary>
/// Converts the flag set by the dialog's cancel event into a CancelledException that unwinds the
/// whole save.
/// </summary>
internal void CheckCancelled()
{
if(cancelRequested)
throw new CancelledException();
}
private void Progress_CancelClicked(object sender, EventArgs e)
{
this.cancelRequested = true;
}
#region CreateXXChunk V6
private FileChunk CreateDocumentChunk(Document doc)
{
if(doc == null)
throw new BaseArgumentNullException("doc");
FileChunk chunk = null;
try
{
// Chunk payload is an int length followed by the serialized bytes. The explicit length is needed
// because GetBuffer can return a buffer longer than the data.
chunk = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_DOC);
BinaryWriter writer = chunk.OpenWrite();
MemoryStream s = new MemoryStream();
CyUtil.Serialization.Util.DefaultFormatter.Serialize(s, doc);
writer.Write((int)s.Length);
writer.Write(s.GetBuffer(), 0, (int)s.Length);
s.Close();
chunk.Close();
return chunk;
}
catch(Exception x)
{
Logging.Log(this, "CreateDocumentChunk", x, LoggingType.Error);
bugStack.Exceptions.Push(x);
if(chunk != null)
{
chunk.Close();
chunk.Dispose();
}
return null;
}
}
private FileChunk CreateFoilChunk(BFoil foil)
{
if(foil == null)
throw new BaseArgumentNullException("foil");
FileChunk chunk = null;
try
{
var embedded = foil as BFoilUnknown;
// An unknown foil read earlier from a file is written back as a clone of its stored chunk,
// unchanged.
if(embedded != null && embedded.FoilChunk != null)
return embedded.FoilChunk.Clone() as FileChunk;
chunk = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_BFOIL);
BinaryWriter writer = chunk.OpenWrite();
MemoryStream s = new MemoryStream();
CyUtil.Serialization.Util.DefaultFormatter.Serialize(s, foil);
writer.Write((int)s.Length);
writer.Write(s.GetBuffer(), 0, (int)s.Length);
s.Close();
chunk.Close();
return chunk;
}
catch(Exception x)
{
Logging.Log(this, "CreateBFoilChunk", x, LoggingType.Error);
bugStack.Exceptions.Push(x);
if(chunk != null)
{
chunk.Close();
chunk.Dispose();
}
return null;
}
}
private FileChunk CreateGroupChunk(BGroup group)
{
if(group == null)
throw new BaseArgumentNullException("group");
FileChunk chunk = null;
try
{
// Sub-foils get their own chunk ID but the same payload layout as groups.
chunk = new FileChunk(group as BSubFoil == null ? CadChunkIDs.CYG_CHUNK_ID_BGROUP : CadChunkIDs.CYG_CHUNK_ID_BSUBFOIL);
BinaryWriter writer = chunk.OpenWrite();
MemoryStream s = new MemoryStream();
CyUtil.Serialization.Util.DefaultFormatter.Serialize(s, group);
writer.Write((int)s.Length);
writer.Write(s.GetBuffer(), 0, (int)s.Length);
s.Close();
chunk.Close();
return chunk;
}
catch(Exception x)
{
Logging.Log(this, "CreateBGroupChunk", x, LoggingType.Error);
bugStack.Exceptions.Push(x);
if(chunk != null)
{
chunk.Close();
chunk.Dispose();
}
return null;
}
}
private FileChunk CreateBaseObjectChunk(BaseObject obj)
{
FileChunk chunk = null;
try
{
chunk = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_BASEOBJECT);
BinaryWriter writer = chunk.OpenWrite();
// Serialization Context: Assembly Qualified Name
writer.Write(obj.GetType().AssemblyQualifiedName);
MemoryStream s = new MemoryStream();
CyUtil.Serialization.Util.DefaultFormatter.Serialize(s, obj);
writer.Write((int)s.Length);
writer.Write(s.GetBuffer(), 0, (int)s.Length);
s.Close();
chunk.Close();
return chunk;
}
catch(Exception x)
{
Logging.Log(this, "CreateBaseObjectChunk(-> " + (obj != null ? obj.GetType().FullName : "null") + ")", x, LoggingType.Error);
bugStack.Exceptions.Push(x);
if(chunk != null)
{
chunk.Close();
chunk.Dispose();
}
return null;
}
}
#endregion
private static void CollectMaterials(BaseObject baseObject, CyVisu.Collections.MaterialList materials, CyVisu.Collections.TextureList textures, DictionaryEntryList strings)
{
BConstructionalElement obj = baseObject as BConstructionalElement;
if(obj != null)
{
foreach(IMaterial material in obj.VisualizationMaterials)
{
// Deduplicates with IndexOf. A material's localized name entries and its base and normal-map
// textures are added only the first time that material is seen.
if(materials.IndexOf(material) < 0)
{
materials.Add(material);
strings.AddRange(Dictionary.GetEntries(material.NameGUID));
CyVisu.Public.ITexture tx = material.BaseTexture;
if(tx != null && textures.IndexOf(tx) < 0)
textures.Add(tx);
tx = material.NormalMap;
if(tx != null && textures.IndexOf(tx) < 0)
textures.Add(tx);
}
}
}
}
private void SetProgressRange(CyProgressDialog dialog, int maximum, int value)
{
// Checks for cancellation after each dialog update, so a Cancel click takes effect at the next
// progress update.
dialog.OverallMaximum = maximum;
CheckCancelled();
dialog.OverallValue = value;
CheckCancelled();
}
private void StepProgress(CyProgressDialog dialog, string resourceKey)
{
// Clamps at the maximum, so steps beyond the counted total leave the bar full instead of
// overflowing it.
dialog.OverallValue = Math.Min(dialog.OverallValue + 1, dialog.OverallMaximum);
CheckCancelled();
// Shows the localized step text with a counter, for example "… (3/7)".
dialog.OverallText = string.Format("{0} ({1}/{2})", ResourceHelper.GetString(resourceKey), dialog.OverallValue, dialog.OverallMaximum);
this.CheckCancelled();
}
/// <summary>
/// Signals user cancellation. The stream overload catches it separately from other errors.
/// </summary>
internal class CancelledException : BaseException
{
public CancelledException()
{
}
}
}
}
