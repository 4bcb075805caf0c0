using System;

namespace Cad.CyCore.UndoRedo;

/// <summary>
/// Specifies the arguments, which are passed to an UndoManagerConvertEventHandler.
/// </summary>
public class UndoManagerEventArgs : EventArgs
{
	/// <summary>
	/// Initializes a new instance of the UndoManagerEventArgs.
	/// </summary>
	/// <param name="sender">The object, which sends an UndoManagerConvertEvent.</param>
	/// <param name="description">A description of this undo action.</param>
	/// <param name="data">Additional data.</param>
	public UndoManagerEventArgs(BaseObject sender, UndoManager.UndoType description, object data)
	{
		// The values are stored as given and are read-only afterwards.
		this.sender = sender;
		this.description = description;
		this.data = data;
	}

	/// <summary>
	/// Gets the object, which sends an UndoManagerConvertEvent.
	/// </summary>
	public BaseObject Sender
	{ get { return this.sender; } }

	/// <summary>
	/// Gets a description of this undo action.
	/// </summary>
	public UndoManager.UndoType Description
	{ get { return this.description; } }

	/// <summary>
	/// Gets additional data.
	/// </summary>
	public object Data
	{ get { return this.data; } }

	readonly BaseObject sender;
	readonly UndoManager.UndoType description;
	readonly object data;
} // UndoManagerEventArgs
