using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Brivelin.CyUtil.Collections;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using Brivelin.CyCore.Windows;
using Brivelin.CyGUI;
using Brivelin.CyGUI.Base;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyCore.V2D;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore;

namespace Brivelin.CyCore
{
    /// <summary>
    /// This class holds all objects necessary to represent the construction object in the front view.
    /// </summary>
	/// <remarks>
	/// It provides a outline or cross section.
	/// </remarks>
    [Serializable]
    public class BViewFront2D : BView2D, ICustomTaskProvider
    {
        /// <summary>
        /// Lives only in memory; on save it is reduced to object GUIDs and rebuilt from them after
        /// loading.
        /// </summary>
        private readonly BaseList<IFrontViewRepresentable> m_DisplayObjectsList = new BaseList<IFrontViewRepresentable>();
        private List<Guid> m_ReferencedDisplayObjectsList;

        /// <summary>
        /// Initializes a new instance of the <see cref="BViewFront2D"/> class.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="doc"> document</param>
        /// <param name="name"> name</param>
        /// <param name="workingPlane"> workingPlane</param>
        public BViewFront2D(IView view, Document doc, string name, WorkingPlane workingPlane)
            : base(view, doc, name, workingPlane)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="BViewFront2D"/> class.
        /// </summary>
        /// <param name="source"><see cref="BaseObject"/> as source</param>
        public BViewFront2D(BViewFront2D source)
            : base(source)
        {
            foreach (IFrontViewRepresentable displayObj in source.m_DisplayObjectsList)
            {
                m_DisplayObjectsList.Add(displayObj);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BViewFront2D"/> class.
        /// </summary>
        /// <param name="info"><see cref="SerializationInfo"/> object.</param>
        /// <param name="context"><see cref="StreamingContext"/> object.</param>
		protected BViewFront2D(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
            // Only GUIDs are restored here; the objects themselves are resolved in
            // OnDeserializationFinished once the document is complete.
            m_ReferencedDisplayObjectsList = (List<Guid>)info.GetValue("referencedDisplayObjects", typeof(List<Guid>));
		}

        /// <summary>
        /// Gets a reference to a <see cref="BaseList{T}"/> with all <see cref="IFrontViewRepresentable"/> display objects.
        /// </summary>
        public BaseList<IFrontViewRepresentable> DisplayObjectsList
        {
            get { return m_DisplayObjectsList; }
        }

        /// <summary>
        /// Creates a clone of itself.
        /// </summary>
        /// <returns>The new object</returns>
        public override object CloneUndo()
        {
            // The undo clone keeps the same GUID so it can stand in for this object on undo.
            return new BViewFront2D(this);
        }

        /// <summary>
        /// Creates a clone of itself.
        /// </summary>
        /// <returns>The new object</returns>
        public override object Clone()
        {
            // A regular clone gets a fresh GUID so it does not clash with the source in the
            // document.
            return new BViewFront2D(this)
            {
                objectGuid = Guid.NewGuid()
            };
        }
        /// <summary>
        /// Method called by GetObjectData()
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rebuilt on every save so the stored GUIDs match the current display list.
            m_ReferencedDisplayObjectsList = new List<Guid>();
            foreach (IFrontViewRepresentable displayObj in m_DisplayObjectsList)
            {
                m_ReferencedDisplayObjectsList.Add(((BaseObject)displayObj).ObjectGuid);
            }
            info.AddValue("referencedDisplayObjects", m_ReferencedDisplayObjectsList);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Runs after the whole document is loaded, so every referenced GUID can be looked up.
        /// </summary>
        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();
            foreach (Guid viewRepresentableObj in m_ReferencedDisplayObjectsList)
            {
                // GUIDs whose object is missing or is not IFrontViewRepresentable are skipped
                // without error.
                BaseObject baseObj = Document.FindBaseObjectByGuid(viewRepresentableObj) as BaseObject;
                if (baseObj is IFrontViewRepresentable)
                {
                    m_DisplayObjectsList.Add(baseObj as IFrontViewRepresentable);
                }
            }
            // Needs the list filled first; the view map is built from it without replacing
            // existing entries (second argument false).
            InsertDisplayList();
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        /// <param name="nameCase"></param>
        /// <returns></returns>
        public override String GetTypeName(TypeNameCase nameCase)
        {
            if (nameCase == TypeNameCase.Upper)
            {
                return ResourceHelper.GetString("strConstruction");
            }
            return base.GetTypeName(nameCase);
        }
        /// <summary>
        /// Prepares the page dialog for standard input.
        /// Normally you only have to implement the CreateDialogElements() function.
        /// </summary>
        /// <param name="args">Must not be null</param>
        /// <returns>The data objects for the page dialog. Now it is not necessary anymore to return a HintList in this functions.
        /// The data objects must also have been assigned in the CreateDialogElements function.
        /// That is the new way to handle data objects, since BaseObject-derived classes can get additional DataObjects / HintLists in its implementation of GetDataObjects().
        /// If the returned object is null, the data of the page will not be refreshed.
        /// </returns>
        public override IList PreparePageDialog(CyDialogPageArgs args)
        {
            IList result = base.PreparePageDialog(args);
            if (result != null && args.PageDialog != null)
            {
                args.PageDialog.Text = ResourceHelper.GetString("strFrontView");
            }
            return result;
        }

        /// <summary>
        /// Creates the image for the document tree.
        /// </summary>
        /// <returns>The created image</returns>
        public override Image CreateTreeImage()
        {
            return ResourceHelper.LoadBitmap("imgExport16");
        }

        /// <summary>
        /// Event when data set has changed.
        /// </summary>
        /// <param name="eventArgs"><see cref="AppliedDataEventArgs"/> argument object.</param>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);
        }

        /// <summary>
        /// Adds custom Tasks i.e. Buttons. This view adds none.
        /// </summary>
        /// <param name="customTasks">A CustomTaskList to add Buttons.</param>
        /// <returns>false, since no tasks are added.</returns>
        public bool AddCustomTasks(CustomTaskList customTasks)
        {
            return false;
        }

        /// <summary>
        /// Builds the Viewmap for <see cref="ViewManFrontView"/>
        /// </summary>
        public void InsertDisplayList()
        {
            ((FrontViewMap2D)this.view.ViewMap).Insert(m_DisplayObjectsList, false);
        }
    }
}
