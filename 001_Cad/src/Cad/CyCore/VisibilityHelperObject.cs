using System;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyUtil.Serialization;

namespace Cad.CyCore
{
    //============================================================
    /// <summary>
    ///     Diese Abstrakte Klasse dient als Helfer für das Ermitteln der Sichtbarkeiten
    ///     der einzelnen Baukörper-Rolle-Kombinationen beim Einloggen von bVisualizeObject</summary>
    //============================================================
    public abstract class VisibilityHelperObject : BaseObject
    {
        #region ---------- Konstruktoren + Dispose(bool) ----------

        //============================================================
        /// <summary>
        ///     Der Standard-Konstruktor für die Klasse <see cref="VisibilityHelperObject"/>.</summary>
        //============================================================
        public VisibilityHelperObject() : base((Document)null)
        {
        }

        //============================================================
        /// <summary>
        ///     Der Standard-Konstruktor für die Klasse <see cref="VisibilityHelperObject"/>.</summary>
        /// <param name="document">
        ///     Ist das Dokument, für das dieses <see cref="VisibilityHelperObject"/> erzeugt wurde.</param>
        //============================================================
        protected VisibilityHelperObject(Document document) : base(document)
        {
        }

        //============================================================
        /// <summary>
        ///     Ist der Konstruktor der Klasse <see cref="VisibilityHelperObject"/> zum Kopieren.</summary>
        /// <param name="source">
        ///     zeigt auf das zu kopierende Original-Objekt</param>
        //============================================================
        protected VisibilityHelperObject(BaseObject source) : base(source)
        {
        }

        //============================================================
        /// <summary>
        ///     Ist der Deserialisierungskonstruktor der Klasse <see cref="VisibilityHelperObject"/>.</summary>
        /// <param name="info">
        ///     Ist ein <see cref="SerializationInfo"/>-Objekt, das die serialisierten Daten 
        ///     enthält</param>
        /// <param name="context">
        ///     stellt <see cref="StreamingContext"/>-Objekt den Kontext der Serialisierung dar</param>
        //============================================================
        protected VisibilityHelperObject(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion ---------- Konstruktoren + Dispose(bool) ----------

        /// <summary>
        /// Anzahl aller Subtypen, um den Umschaltdialog des VisibilityHelpers mit 'Select All' ansteuern zu können
        /// </summary>
        public abstract int SubTypesCount { get; }

        //============================================================
        /// <summary>
        ///     Gibt den Typen des OLL-Objektes zurück, der die Sichtbarkeiten steuert, diese Methode 
        ///     müssen die Nachkömmlinge der <see cref="VisibilityHelperObject"/> - Klasse überschreiben,
        ///     wenn Abhängigkeiten bestehen sollen. </summary>
        /// <returns>
        ///     gibt den Typen des OLL-Objektes zurück.</returns>
        //============================================================
        public virtual TypeList GetParentTypes()
        {
            // By default the type controls its own visibility and nothing else.
            return new TypeList { GetType() };
        }

        //============================================================
        /// <summary>
        ///     Gibt an, ob die abgeleitete Objektklasse abhängig davon ist, ob das übergebene <paramref name="viewManType"/> 
        ///     ausgeschaltet ist. Diese Methode ist auch für die Steuerung der Sichtbarkeit der Tabs zuständig.</summary>
        /// <param name="viewManType">
        ///     die Art von <see cref="ViewMan"/>, welche eine Sichtbarkeit von Objekten steuert.</param>
        /// <returns>
        ///     gibt <see langword="true"/> zurück, wenn die abgeleitete Objektklasse von 
        ///     <paramref name="viewManType"/> abhängt und sie sichtbar ist.</returns>
        //============================================================
        public virtual bool IsVisible(Type viewManType)
        {
            // By default visible for every view manager type.
            return true;
        }

        //============================================================
        /// <summary>
        ///     Gibt an, ob die abgeleitete Objektklasse ihren 3D-Kopien in der Draufsicht sichtbar sind.</summary>
        /// <returns>
        ///     gibt <see langword="true"/> zurück, wenn die abgeleitete Objektklasse in der Draufsicht sichtbar ist.</returns>
        //============================================================
        public virtual bool VisibleInTopView()
        {
            // By default visible in the top view.
            return true;
        }

        #region ---------- IBaseObject ----------
        //============================================================
        /// <summary>
        ///     Diese Methode wird verwendet, um ein Objekt aufgrund der von ihm 
        ///     ausgelösten Event-Aktionen des Objektes aktuell zu halten. VisibilityHelper 2D updaten
        ///     passiert nirgends, deshalb muss auch nichts von der Basisklasse ausgeführt werden.</summary>
        /// <param name="eventArgs">
        ///     Klasse, die die Eventparameter enthält.</param>
        //============================================================
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        //============================================================
        /// <summary>
        ///     Diese Methode fügt kein 2D-Repräsentationsobjekt dem <see cref="ViewMan"/> hinzu.</summary>
        /// <param name="viewMan">
        ///     Das <see cref="ViewMan"/>-Objekt</param>
        //============================================================
        public override void Insert2DRep(ViewMan2D viewMan)
        {
        }

        //============================================================
        /// <summary>
        ///     Diese Methode fügt kein 3D-Repräsentationsobjekt dem <see cref="ViewMan"/> hinzu.</summary>
        /// <param name="viewMan">
        ///     Das <see cref="ViewMan"/>-Objekt</param>
        //============================================================
        public override void Insert3DRep(ViewMan3D viewMan)
        {
        }

        //============================================================
        /// <summary>
        ///     Liefert keine Kopie für den Undo/Redo Mechanismus.</summary>
        /// <returns>
        ///     immer <see langword="null"/></returns>
        //============================================================
        public override object CloneUndo()
        {
            // Helper objects do not take part in undo/redo.
            return null;
        }

        //============================================================
        /// <summary>
        ///     Liefert keine Kopie dieses Objekts.</summary>
        /// <returns>
        ///     immer <see langword="null"/></returns>
        //============================================================
        public override object Clone()
        {
            // Helper objects cannot be copied; Clone always returns null.
            return null;
        }

        //============================================================
        /// <summary>
        ///     Überprüft, ob das <see cref="IBaseObject"/> diese Änderung durchführten kann.</summary>
        /// <param name="modification">
        ///     die zu überprüfende Änderung</param>
        /// <returns>
        ///     gibt <see langword="true"/> zurück, wenn das <see cref="IBaseObject"/> diese Änderung 
        ///     durchführt werden kann</returns>
        //============================================================
        public override bool IsMutableBy(Modifications modification)
        {
            // No modification is allowed on helper objects.
            return false;
        }
        #endregion ---------- IBaseObject ----------

        /// <summary>
        /// type must be a VisibilityHelperObject subclass with a public parameterless constructor.
        /// Otherwise the as-cast gives null and the call throws a NullReferenceException. A new
        /// instance is created on every call.
        /// </summary>
        public static void SetVisibility(Type type, ViewMan viewMan, BaseObject bo, bool visible)
        {
            (Activator.CreateInstance(type) as VisibilityHelperObject).ChangeVisibility(viewMan, bo, visible);            
        }

        /// <summary>
        /// Does nothing by default; subclasses that control visibility override it.
        /// </summary>
        protected virtual void ChangeVisibility(ViewMan viewMan, BaseObject baseObject, bool visible)
        {
        }
    }
}
