/*
 * Carries the state passed along with one undo or redo step: whether it is an undo and which entry
 * is being processed, both fixed at construction. It also has three optional slots for extra
 * objects, data and a tag, which callers may set afterwards.
 */
using Infragistics.Win.UltraWinToolbars;

using Cad.CyMath;
using Cad.CyMath.Geo3D;

using Cad.CyVisu;
using Cad.CyVisu.Collections;

using Cad.CySolid;
using Cad.CySolid.Collections;

using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;

using Cad.CyUtil;

using Cad.CyCore.Collections;

namespace Cad.CyCore.UndoRedo;

public class UndoRedoData
{
	public UndoRedoData(bool isUndo, UndoRedoEntry undoRedoEntry)
	{
		// The entry is required, and a null entry throws before any field is set.
		if (undoRedoEntry == null)
		{
			throw new BaseArgumentNullException("undoRedoEntry");
		}

		this.isUndo = isUndo;
		this.undoRedoEntry = undoRedoEntry;
	}

	public bool IsUndo
	{ get { return this.isUndo; } }

	public UndoRedoEntry UndoRedoEntry
	{ get { return this.undoRedoEntry; } }

	public BaseObjectCollList AdditionalObjects
	{
		get { return this.addObjs; }
		set { this.addObjs = value; }
	}

	public object AdditionalData
	{
		get { return this.addData; }
		set { this.addData = value; }
	}

	public object Tag
	{
		get { return this.tag; }
		set { this.tag = value; }
	}

	readonly bool isUndo;
	readonly UndoRedoEntry undoRedoEntry;
	BaseObjectCollList addObjs = null;
	object addData = null;
	object tag = null;
} // UndoRedoData
