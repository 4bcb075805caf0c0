using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

using Infragistics.Win.UltraWinToolbars;

using Cad.CyMath;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;

using Cad.CyUtil;

using Cad.CyCore.Collections;

namespace Cad.CyCore.UndoRedo;

/// <summary>
/// This class of the Cy4 CAD system handles the multiple undos and redos. It should be constructed once per 
/// document.
/// </summary>
public class UndoManager
{
	/// <summary>
	/// Initializes a new instance of the UndoManager class.
	/// </summary>
	/// <param name="doc">The document of this instance of the Cy4 CAD system.</param>
	public UndoManager(Document doc)
	{
		this.doc = doc;
		this.undoStack = new Stack();
		this.redoStack = new Stack();
		this.currentEntry = null;
		this.maxCnt = 0;
		this.undoForInsertAll = false;
		// The global switch is read once here. When undo and redo are disabled, every public
		// operation becomes a no-op or returns false.
		this.enabled = !GlobalConfig.DisableUndoRedo;
		if (!this.doc.IsEmbedded)
		{
			Application.ClearUndoListBox();
			Application.ClearRedoListBox();
		}
	}

	/// <summary>
	/// Initializes a new instance of the UndoManager class.
	/// </summary>
	/// <param name="doc">The document of this instance of the Cy4 CAD system.</param>
	/// <param name="maxCnt">The maximum number of undo and redo levels.</param>
	public UndoManager(Document doc, int maxCnt) : this(doc)
	{
		this.maxCnt = maxCnt;
	}

	/// <summary>
	/// Gets the document of this instance of the Cy4 CAD system.
	/// </summary>
	public Document Document
	{ get { return this.doc; } }

	public UndoRedoEntry CurrentEntry
	{ get { return this.currentEntry; } }

	public bool IsEnabled
	{ get { return this.enabled; } }

	/// <summary>
	/// This method must be called if the underlying document gets active on the UI thread.
	/// After this call, undos and redos have an effect on the document. This method sets
	/// all undos and redos in the right order into the list boxes on the UI.
	/// </summary>
	public void Activate()
	{
		if (!this.enabled)
		{ return; }

		if (this.doc.IsEmbedded)
		{ return; }

		Application.ClearUndoListBox();
		Application.ClearRedoListBox();
		if (this.undoStack.Count > 0)
		{
			// Stack.CopyTo writes the top element first, so walking from the end adds the oldest
			// entry first and the newest ends up last.
			Array undoObjs = Array.CreateInstance(typeof(object), this.undoStack.Count);
			this.undoStack.CopyTo(undoObjs, 0);
			for (int i = undoObjs.GetLength(0) - 1; i >= 0; i--)
			{
				Application.AddToUndoListBox(((UndoRedoEntry)undoObjs.GetValue(i)).Description);
			}
		}
		if (this.redoStack.Count > 0)
		{
			Array redoObjs = Array.CreateInstance(typeof(object), this.redoStack.Count);
			this.redoStack.CopyTo(redoObjs, 0);
			for (int i = redoObjs.GetLength(0) - 1; i >= 0; i--)
			{
				Application.AddToRedoListBox(((UndoRedoEntry)redoObjs.GetValue(i)).Description);
			}
		}
	} // Activate

	/// <summary>
	/// This method must be called if the underlying document gets inactive on the UI thread.
	/// After this call, undos and redos have no effect on the document. This method 
	/// clears the list boxes on the UI.
	/// </summary>
	public void Deactivate()
	{
		if (!this.enabled)
		{ return; }

		if (this.doc.IsEmbedded)
		{ return; }

		Application.ClearUndoListBox();
		Application.ClearRedoListBox();
	} // Deactivate

	/// <summary>
	/// Clears the internal undo and redo stacks. Use this when the document shall be closed or
	/// does 'new' e.g..
	/// </summary>
	public void ClearStacks()
	{
		if (!this.enabled)
		{ return; }

		IEnumerator e = this.undoStack.GetEnumerator();
		while (e.MoveNext())
		{
			// Stops at the first item that is not an UndoRedoEntry, so any later entries are not
			// cleared.
			if (!(e.Current is UndoRedoEntry entry))
			{ break; }
			entry.Clear(true, true);
		}
		this.undoStack.Clear();
		e = this.redoStack.GetEnumerator();
		while (e.MoveNext())
		{
			if (!(e.Current is UndoRedoEntry entry))
			{ break; }
			entry.Clear(true, false);
		}
		this.redoStack.Clear();
	} // ClearStacks

	public bool OpenEntry(UndoType type, string desc, object data, bool addUndoTypeText)
	{
		if (!this.enabled)
		{ return false; }

		// avoid undefined states
		if (this.currentEntry != null)
		{
			// An entry that was opened but never closed is dropped, so only one entry is ever
			// open.
			this.currentEntry.Clear(false, true);
			this.currentEntry = null;
		}

		if (string.IsNullOrEmpty(desc))
		{
			desc = ResourceHelper.GetString("strBaseObjectSingular");
		}

		if (addUndoTypeText)
		{
			switch (type)
			{
				case UndoType.Inserted: { desc += ResourceHelper.GetString("strUndoInserted"); break; }
				case UndoType.Deleted: { desc += ResourceHelper.GetString("strUndoDeleted"); break; }
				case UndoType.Changed: { desc += ResourceHelper.GetString("strUndoChanged"); break; }
				case UndoType.MaterialDropped: { desc += ResourceHelper.GetString("strUndoMaterial"); break; }
				case UndoType.TextureDropped: { desc += ResourceHelper.GetString("strUndoTexture"); break; }
				case UndoType.Moved: { desc += ResourceHelper.GetString("strUndoMoved"); break; }
				case UndoType.Rotated: { desc += ResourceHelper.GetString("strUndoRotated"); break; }
				case UndoType.Mirrored: { desc += ResourceHelper.GetString("strUndoMirrored"); break; }
				case UndoType.Transformed: { desc += ResourceHelper.GetString("strUndoTransformed"); break; }
				case UndoType.Reshaped: { desc += ResourceHelper.GetString("strUndoReshaped"); break; }
				case UndoType.ChangedFoil: { desc += ResourceHelper.GetString("strUndoChangedFoil"); break; }
			}
		}

		this.currentEntry = new UndoRedoEntry(this, type, desc, data);
		return true;
	} // OpenEntry

	/// <summary>
	/// Opens an undo entry.
	/// </summary>
	/// <param name="type">The type of the undo.</param>
	/// <param name="desc">The description for this undo. This is shown in the UndoRedoListbox.</param>
	/// <param name="data">Every undo can have additional data, which is accessible with the Data property. <br/>
	/// The usage depends of the undo type in the application.</param>
	public bool OpenEntry(UndoType type, string desc, object data)
	{
		return OpenEntry(type, desc, data, true);
	}

	/// <summary>
	/// Opens an undo entry, which includes the localized description of the undo type.
	/// </summary>
	/// <param name="type">The type of the undo, which descripes the action to undo later on.</param>
	/// <param name="desc">This is the localized type name of the objects to undo later on.</param>
	public bool OpenEntry(UndoType type, string desc)
	{
		return OpenEntry(type, desc, null);
	}

	/// <summary>
	/// Adds an object to the current open undo entry.
	/// </summary>
	/// <param name="obj">The corresponding object to undo an action on.</param>
	public bool AddElement(BaseObject obj)
	{
		if (!this.enabled)
		{ return false; }

		if (this.currentEntry == null)
		{ return false; }

		// Deleting an object also drops any redo entries that refer to it, so a later redo cannot
		// bring back an object that is gone.
		if (this.currentEntry.TheType == UndoType.Deleted)
		{
			ClearConcerningRedoEntries(obj);
		}

		this.currentEntry.AddElement(obj);
		// The first element added after an Undo discards the whole redo history, because a new
		// action branches away from it.
		if (this.undoForInsertAll)
		{
			ClearRedoEntries();
		}
		this.undoForInsertAll = false;

		return true;
	} // AddElement

	/// <summary>
	/// Closes an undo entry. After this call it is impossible to add more elements to the undo entry.
	/// </summary>
	public void CloseEntry()
	{
		if (!this.enabled)
		{ return; }

		// An entry with no elements is discarded instead of pushed, so empty entries never reach
		// the undo list.
		if (this.currentEntry == null ||
			this.currentEntry.ObjStack.Count == 0)
		{
			this.currentEntry = null;
			return;
		}

		// When the depth limit is reached, the oldest undo entry is removed before the new one is
		// pushed.
		if (CheckCount(this.undoStack))
		{
			RemoveFirstEntry(this.undoStack, true);
		}

		this.undoStack.Push(this.currentEntry);
		if (this.doc != null && !this.doc.IsEmbedded)
		{
			Application.AddToUndoListBox(this.currentEntry.Description);
		}

		this.currentEntry = null;

		if (this.doc != null)
		{
			this.doc.SetModified(true);
		}
	} // CloseEntry

	/// <summary>
	/// Manually creating an undo entry starts with a call of OpenEntry, followed by a sequence of one ore more
	/// AddElement calls and closing with a call of CloseEntry. If the corresponding action shall be undoable
	/// with Undo and Redo, use this AddOneEntry method after the action.
	/// </summary>
	/// <param name="type">The type of the undo entry.</param>
	/// <param name="obj">The object this undo entry shall be created for.</param>
	public bool AddOneEntry(UndoType type, BaseObject obj)
	{
		return AddOneEntry(type, obj, obj.GetTypeName(TypeNameCase.Singular));
	}

	/// <summary>
	/// Manually creating an undo entry starts with a call of OpenEntry, followed by a sequence of one ore more
	/// AddElement calls and closing with a call of CloseEntry. If the corresponding action shall be undoable
	/// with Undo and Redo, use this AddOneEntry method after the action.
	/// </summary>
	/// <param name="type">The type of the undo entry.</param>
	/// <param name="obj">The object this undo entry shall be created for.</param>
	/// <param name="desc">A description of the undo entry.</param>
	public bool AddOneEntry(UndoType type, BaseObject obj, string desc)
	{
		if (!OpenEntry(type, desc))
		{ return false; }
		if (!AddElement(obj))
		{ return false; }
		CloseEntry();
		return true;
	} // AddOneEntry

	/// <summary>
	/// Removes the last undo entry. This can be used after an action, in which no change on the underlying documents
	/// has been performed.
	/// </summary>
	public void RemoveOneEntry()
	{
		if (!this.enabled)
		{ return; }

		if (!this.doc.IsEmbedded)
		{
			// Index 0 in the list box is taken to be the newest entry, matching the top of the
			// stack. An empty stack makes Pop throw.
			Application.RemoveFromUndoListBox(0);
		}
		((UndoRedoEntry)this.undoStack.Pop()).Clear(true, true);
	} // RemoveOneEntry

	/// <summary>
	/// Does the last undo.
	/// </summary>
	public void Undo()
	{
		if (this.CanDoUndo())
		{
			this.currentEntry = (UndoRedoEntry)this.undoStack.Pop();
			if (!this.doc.IsEmbedded)
			{
				Application.RemoveFromUndoListBox(0);
			}

			UndoType type = this.currentEntry.TheType;
			// The inverse entry swaps Inserted and Deleted, and for those two types it also swaps
			// which stack holds the real objects and which holds the clones.
			if (this.currentEntry.TheType == UndoType.Inserted)
			{
				type = UndoType.Deleted;
			}
			if (this.currentEntry.TheType == UndoType.Deleted)
			{
				type = UndoType.Inserted;
			}

			UndoRedoEntry inverseEntry = new UndoRedoEntry(this, type, this.currentEntry.Description, this.currentEntry.Data);
			Stack cloned = inverseEntry.ClonedObjStack;
			Stack real = inverseEntry.ObjStack;
			if (this.currentEntry.TheType == UndoType.Deleted ||
				this.currentEntry.TheType == UndoType.Inserted)
			{
				cloned = inverseEntry.ObjStack;
				real = inverseEntry.ClonedObjStack;
			}

			if (this.currentEntry.TheType == UndoType.MaterialDropped ||
				this.currentEntry.TheType == UndoType.TextureDropped)
			{
				Array realObjs = Array.CreateInstance(typeof(object), this.currentEntry.ObjStack.Count);
				this.currentEntry.ObjStack.CopyTo(realObjs, 0);
				for (int i = realObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = realObjs.GetValue(i) as BaseObject;
					if (obj != null)
					{
						obj.DetachReferences();
						inverseEntry.AddOneElement(obj, cloned);
					}
				}

				Array clonedObjs = Array.CreateInstance(typeof(object), this.currentEntry.ClonedObjStack.Count);
				this.currentEntry.ClonedObjStack.CopyTo(clonedObjs, 0);
				for (int i = clonedObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = clonedObjs.GetValue(i) as BaseObject;
					inverseEntry.AddOneElement(obj, real);
				}
			}
			else if (this.currentEntry.TheType < UndoType.Moved)
			{
				Array realObjs = Array.CreateInstance(typeof(object), this.currentEntry.ObjStack.Count);
				this.currentEntry.ObjStack.CopyTo(realObjs, 0);
				for (int i = realObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = realObjs.GetValue(i) as BaseObject;
					inverseEntry.AddOneElement(obj, cloned);
				}

				Array clonedObjs = Array.CreateInstance(typeof(object), this.currentEntry.ClonedObjStack.Count);
				this.currentEntry.ClonedObjStack.CopyTo(clonedObjs, 0);
				for (int i = clonedObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = clonedObjs.GetValue(i) as BaseObject;
					inverseEntry.AddOneElement(obj, real);
				}
			}
			else
			{
				Array realObjs = Array.CreateInstance(typeof(object), this.currentEntry.ObjStack.Count);
				this.currentEntry.ObjStack.CopyTo(realObjs, 0);
				Array clonedObjs = Array.CreateInstance(typeof(object), this.currentEntry.ClonedObjStack.Count);
				this.currentEntry.ClonedObjStack.CopyTo(clonedObjs, 0);
				for (int i = realObjs.GetLength(0) - 1; i >= 0; i--)
				{
					// Transform-style entries store Guids in the cloned stack, and each id goes
					// into both stacks of the inverse entry.
					Guid id = (Guid)clonedObjs.GetValue(i);
					inverseEntry.AddOneElement(id, cloned);
					inverseEntry.AddOneElement(id, real);
				}
			}

			if (CheckCount(this.redoStack))
			{
				RemoveFirstEntry(this.redoStack, false);
			}

			this.redoStack.Push(inverseEntry);
			if (!this.doc.IsEmbedded)
			{
				Application.AddToRedoListBox(inverseEntry.Description);
			}

			// The inverse entry is pushed to redo before the undo is applied, and entries still on
			// the undo stack are then updated with the objects that changed.
			BaseObjectCollList affectedObjects = this.currentEntry.UndoRedo(true);
			this.currentEntry.Clear(false, true);
			this.currentEntry = null;

			if (!this.doc.IsEmbedded)
			{
				Application.MDIParent.UpdateModificationHowButtons(true);
			}

			this.ChangeAffectedObjects(this.undoStack, affectedObjects);

			this.doc.SetModified(true);
			// This flag makes the next AddElement clear the redo history.
			this.undoForInsertAll = true;
		}
	} // Undo

	/// <summary>
	/// Does the last redo.
	/// </summary>
	public void Redo()
	{
		if (this.CanDoRedo())
		{
			this.currentEntry = (UndoRedoEntry)this.redoStack.Pop();
			if (this.doc != null && !this.doc.IsEmbedded)
			{
				Application.RemoveFromRedoListBox(0);
			}

			UndoType type = this.currentEntry.TheType;
			if (this.currentEntry.TheType == UndoType.Inserted)
			{
				type = UndoType.Deleted;
			}
			if (this.currentEntry.TheType == UndoType.Deleted)
			{
				type = UndoType.Inserted;
			}

			UndoRedoEntry inverseEntry = new UndoRedoEntry(this, type, this.currentEntry.Description, this.currentEntry.Data);
			Stack cloned = inverseEntry.ClonedObjStack;
			Stack real = inverseEntry.ObjStack;
			if (this.currentEntry.TheType == UndoType.Deleted ||
				this.currentEntry.TheType == UndoType.Inserted)
			{
				cloned = inverseEntry.ObjStack;
				real = inverseEntry.ClonedObjStack;
			}

			if (this.currentEntry.TheType == UndoType.MaterialDropped ||
				this.currentEntry.TheType == UndoType.TextureDropped)
			{
				Array realObjs = Array.CreateInstance(typeof(object), this.currentEntry.ObjStack.Count);
				this.currentEntry.ObjStack.CopyTo(realObjs, 0);
				for (int i = realObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = realObjs.GetValue(i) as BaseObject;
					if (obj != null)
					{
						obj.ReAttachReferences();
						inverseEntry.AddOneElement(obj, cloned);
					}
				}

				Array clonedObjs = Array.CreateInstance(typeof(object), this.currentEntry.ClonedObjStack.Count);
				this.currentEntry.ClonedObjStack.CopyTo(clonedObjs, 0);
				for (int i = clonedObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = clonedObjs.GetValue(i) as BaseObject;
					inverseEntry.AddOneElement(obj, real);
				}
			}
			else if (this.currentEntry.TheType < UndoType.Moved)
			{
				Array realObjs = Array.CreateInstance(typeof(object), this.currentEntry.ObjStack.Count);
				this.currentEntry.ObjStack.CopyTo(realObjs, 0);
				for (int i = realObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = realObjs.GetValue(i) as BaseObject;
					inverseEntry.AddOneElement(obj, cloned);
				}

				Array clonedObjs = Array.CreateInstance(typeof(object), this.currentEntry.ClonedObjStack.Count);
				this.currentEntry.ClonedObjStack.CopyTo(clonedObjs, 0);
				for (int i = clonedObjs.GetLength(0) - 1; i >= 0; i--)
				{
					BaseObject obj = clonedObjs.GetValue(i) as BaseObject;
					inverseEntry.AddOneElement(obj, real);
				}
			}
			else
			{
				Array realObjs = Array.CreateInstance(typeof(object), this.currentEntry.ObjStack.Count);
				this.currentEntry.ObjStack.CopyTo(realObjs, 0);
				Array clonedObjs = Array.CreateInstance(typeof(object), this.currentEntry.ClonedObjStack.Count);
				this.currentEntry.ClonedObjStack.CopyTo(clonedObjs, 0);
				for (int i = realObjs.GetLength(0) - 1; i >= 0; i--)
				{
					Guid id = (Guid)clonedObjs.GetValue(i);
					inverseEntry.AddOneElement(id, cloned);
					inverseEntry.AddOneElement(id, real);
				}
			}

			if (CheckCount(this.undoStack))
			{
				RemoveFirstEntry(this.undoStack, true);
			}

			this.undoStack.Push(inverseEntry);
			if (this.doc != null && !this.doc.IsEmbedded)
			{
				Application.AddToUndoListBox(inverseEntry.Description);
			}

			BaseObjectCollList affectedObjects = this.currentEntry.UndoRedo(false);
			this.currentEntry.Clear(false, false);
			this.currentEntry = null;

			if (this.doc != null && !this.doc.IsEmbedded)
			{
				Application.MDIParent.UpdateModificationHowButtons(true);
			}

			this.ChangeAffectedObjects(this.undoStack, affectedObjects);
			this.ChangeAffectedObjects(this.redoStack, affectedObjects);

			if (this.doc != null)
			{
				this.doc.SetModified(true);
			}
		}
	} // Redo

	/// <summary>
	/// Checks if a last undo can be done.
	/// </summary>
	/// <returns>True, if an undo is possible, false otherwise.</returns>
	public bool CanDoUndo()
	{
		return this.enabled && this.undoStack.Count > 0;
	}

	/// <summary>
	/// Checks if a redo is possible, that means if the last undo has been processed.
	/// </summary>
	/// <returns>True, if a redo is possible, false otherwise.</returns>
	public bool CanDoRedo()
	{
		return this.enabled && this.redoStack.Count > 0;
	}

	/// <summary>
	/// Removes the oldest entry from undos or redos.
	/// </summary>
	/// <param name="stack">Either the undo stack or the redo stack.</param>
	/// <param name="undo">True to remove from the undos, false to remove from the redos.</param>
	void RemoveFirstEntry(Stack stack, bool undo)
	{
		// Rebuilds the stack without its bottom (oldest) entry. cnt is both the new count and the
		// list box index of that oldest entry.
		int cnt = stack.Count - 1;
		Array remainingEntries = Array.CreateInstance(typeof(object), stack.Count);
		stack.CopyTo(remainingEntries, 0);
		stack.Clear();
		for (int i = cnt - 1; i >= 0; i--)
		{
			stack.Push(remainingEntries.GetValue(i) as UndoRedoEntry);
		}

		if (this.doc.IsEmbedded)
		{
			return;
		}

		if (undo)
		{
			Application.RemoveFromUndoListBox(cnt);
		}
		else
		{
			Application.RemoveFromRedoListBox(cnt);
		}
	} // RemoveFirstEntry

	/// <summary>
	/// If the maximum of the undo or redo stacks is reached and the stack contains as many entries as
	/// allowed, the last entry must be removed before adding a new one (Undo or Redo).
	/// </summary>
	/// <param name="stack">Either the undo stack or the redo stack.</param>
	/// <returns>True if the last entry shall be removed.</returns>
	bool CheckCount(Stack stack)
	{
		// A limit of zero or less means no limit.
		return (this.maxCnt > 0 && stack.Count >= this.maxCnt);
	}

	/// <summary>
	/// Clears all redo entries.
	/// </summary>
	void ClearRedoEntries()
	{
		Array redoEntries = Array.CreateInstance(typeof(object), this.redoStack.Count);
		this.redoStack.CopyTo(redoEntries, 0);
		this.redoStack.Clear();
		IEnumerator e = redoEntries.GetEnumerator();
		while (e.MoveNext())
		{
			if (!(e.Current is UndoRedoEntry entry))
			{ break; }
			entry.Clear(true, false);
		}
		if (!this.doc.IsEmbedded)
		{
			Application.ClearRedoListBox();
		}
	} // ClearRedoEntries

	/// <summary>
	/// Removes the redo entries, which reference the passed object that is going to be deleted.
	/// </summary>
	void ClearConcerningRedoEntries(BaseObject obj)
	{
		Array redoEntries = Array.CreateInstance(typeof(object), this.redoStack.Count);
		this.redoStack.CopyTo(redoEntries, 0);
		this.redoStack.Clear();
		ArrayList keptEntries = new ArrayList();
		IEnumerator e = redoEntries.GetEnumerator();
		int i = 0;
		while (e.MoveNext())
		{
			if (!(e.Current is UndoRedoEntry ure))
			{ break; }
			bool delete;
			ure.DeleteAllReferencedEntries(obj, out delete);
			if (!delete)
			{
				keptEntries.Add(ure);
				// i counts only the entries kept, so each removal index matches the list box after
				// the earlier removals.
				i++;
			}
			else if (this.doc.IsEmbedded == false)
			{
				Application.RemoveFromRedoListBox(i);
			}
		}
		// Pushing in reverse restores the original top-to-bottom order.
		for (int j = keptEntries.Count - 1; j >= 0; j--)
		{
			this.redoStack.Push(keptEntries[j]);
		}
	} // ClearConcerningRedoEntries

	void ChangeAffectedObjects(Stack stack, BaseObjectCollList affectedObjects)
	{
		Array entries = Array.CreateInstance(typeof(object), stack.Count);
		stack.CopyTo(entries, 0);
		IEnumerator e = entries.GetEnumerator();
		while (e.MoveNext())
		{
			if (!(e.Current is UndoRedoEntry ure))
			{ break; }
			ure.ChangeAffectedObjects(affectedObjects);
		}
	} // ChangeAffectedObjects

	/// <summary>
	/// The type of the undo operation.
	/// </summary>
	public enum UndoType
	{
		/// <summary>
		/// The order here matters: Undo and Redo compare types against Moved.
		/// </summary>
		Inserted,
		Deleted,
		GroupObjects,
		UngroupObjects,
		Changed,
		Replace,
		MaterialDropped,
		TextureDropped,
		Moved,
		Rotated,
		Mirrored,
		Transformed,
		Reshaped,
		ChangedFoil,
	} // UndoType

	readonly Document doc;
	readonly Stack undoStack;
	readonly Stack redoStack;
	UndoRedoEntry currentEntry;
	readonly int maxCnt;
	bool undoForInsertAll;
	readonly bool enabled;
} // UndoManager
