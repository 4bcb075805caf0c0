using System;

namespace Cad.CyCore
{
	/// <summary>
	/// The values are implicit, numbered from 0 in the order of declaration. Inserting or
	/// reordering members therefore changes the numbers of every later member, so anything that
	/// stores or compares these as int would see different events. Add new members at the end.
	/// Several members are raised only for internal bookkeeping or for the undo mechanism, and some
	/// are marked as not to be used, so handlers should not assume that every value reaches
	/// external subscribers.
	/// </summary>
	public enum BaseObjectEventDescription: int
	{
		/// <summary>
		/// Wird ausgelöst beim Ändern von Objekteigenschaften. Der Event wird nur aus Kompatibilitätsgründen ausgelöst.
		/// </summary>
		ObjectChanged,

		/// <summary>
		/// Wird ausgelöst, wenn ein Objekt aus comDocument entfernt wurde.
		/// </summary>
		ObjectDeleted,

		/// <summary>
		/// Wird nur für eigene Zwecke ausgelöst, um auf einem comObject die zugewiesenen Object-Dokumente und den eigenen Status
		/// zu setzen.
		/// </summary>
		ObjectDocInserted,

		/// <summary>
		/// Wird nur für eigene Zwecke ausgelöst, um auf einem comObject die zugewiesenen Object-Dokumente und den eigenen Status
		/// zu setzen.
		/// </summary>
		ObjectDocRemoved,

		/// <summary>
		/// Wird nur für eigene Zwecke ausgelöst, um die Abhängigkeitsstruktur verwalten zu können. Die BaseObjectGroup-Mitglieder
		/// sind beispielsweise von der BaseObjectGroup abhängig.
		/// </summary>
		ObjectReferenceAdded,

		/// <summary>
		/// Wird nur für eigene Zwecke ausgelöst, um die Abhängigkeitsstruktur verwalten zu können. Die BaseObjectGroup-Mitglieder
		/// sind beispielsweise von der BaseObjectGroup abhängig.
		/// </summary>
		ObjectReferenceRemoved,

		/// <summary>
		/// Wird ausgelöst, wenn BaseObjects verschoben (moved) werden.
		/// </summary>
		ObjectMoved,

		/// <summary>
		/// Wird ausgelöst, wenn BaseObjects rotiert (rotated) werden.
		/// </summary>
		ObjectRotated,

		/// <summary>
		/// Wird ausgelöst, wenn BaseObjects spiegeln (mirrored) werden.
		/// </summary>
		ObjectMirrored,

		/// <summary>
		/// Wird ausgelöst, wenn BaseObjects transformiert (transformed) werden.
		/// </summary>
		ObjectTransformed,

		/// <summary>
		/// Wird ausgelöst, wenn BaseObjects umgeformt (reshaped) werden.
		/// </summary>
		ObjectReshaped,

		/// <summary>
		/// Wird ausgelöst, wenn BaseObjects ein Material angehängt bekommen (DDmaterial).
		/// </summary>
		ObjectMaterialDropped,


		/// <summary>
		/// Wird nur für den Undomechanismus ausgelöst.
		/// </summary>
		ObjectUndoInserted,

		/// <summary>
		/// Wird nur für den Undomechanismus ausgelöst.
		/// </summary>
		ObjectUndoRemoved,

		/// <summary>
		/// Wird nur für den Undomechanismus ausgelöst.
		/// </summary>
		ObjectUndoChanged,

		/// <summary>
		/// Wird nur für den Undomechanismus ausgelöst.
		/// </summary>
		ObjectUndoMaterialDropped,


		/// <summary>
		/// Wird ausgelöst, wenn Objekte einer BaseObjectGroup entnommen werden. Die BaseObjectGroup löst allerdings sonst keine
		/// Events aus! Ist fuer das Abreissen von Mauerwerkselementen notwendig.
		/// </summary>
		ObjectReferenceDetached,

		/// <summary>
		/// Wird ausgelöst, wenn Objekte einer BaseObjectGroup entnommen werden. Die BaseObjectGroup löst allerdings sonst keine
		/// Events aus! Ist fuer das Abreissen von Mauerwerkselementen notwendig.
		/// </summary>
		ObjectReferenceReAttached,


		/// <summary>
		/// Wird bei INotifyBaseObjectChanged-Objekten ausgelöst, wenn sich ein AutoUpdate ausführt. NICHT VERWENDEN.
		/// </summary>
		ObjectAutoUpdated,

		/// <summary>
		/// Wird bei INotifyBaseObjectChanged-Objekten ausgelöst, wenn sich ein finalisiertes Update ausführt. Das Objekt sollte auf
		/// diesen Event die finalisierten Objekte erzeugen. Das Ereignis wird beim Speichern der Dateien auch ausgelöst. NICHT VERWENDEN.
		/// </summary>
		ObjectFinalizedUpdate,

		/// <summary>
		/// Wird bei INotifyBaseObjectChanged-Objekten ausgelöst, wenn sich ein finalisierter Transform ausführt. Das Objekt sollte auf
		/// diesen Event die finalisierten Objekte erzeugen. NICHT VERWENDEN.
		/// </summary>
		ObjectFinalizedTransform,

		/// <summary>
		/// Wird bei INotifyBaseObjectChanged-Objekten ausgelöst, wenn sich ein finalisiertes Reshape ausführt. Das Objekt sollte auf
		/// diesen Event die finalisierten Objekte erzeugen. NICHT VERWENDEN.
		/// </summary>
		ObjectFinalizedReshape,
	}
}
