/*
 * Bundles a list of V2D objects, a transformation matrix, a scale-to-object flag and an optional
 * logical name into one symbol that can be serialized. The main constructor requires a list,
 * copies its items into a list the symbol owns, and starts the transformation at identity. The
 * copy constructor and the deserialization constructor fill the same fields. GetObjectData writes
 * those fields under fixed keys that the deserialization constructor reads back.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

using Cad.CyMath;
using Cad.CyUtil;

using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.V2D;

namespace Cad.CyCore.BaseObjects
{
    /// <summary>
    /// Internal purpose only.
    /// </summary>
    [Serializable]
    public class PersistentSymbol : ISerializable
    {
        /// <summary>
        /// Default symbol constructor.
        /// </summary>
        /// <param name="v2dObjects">V2DObject-list.</param>
        /// <param name="logicalName">Symbol name.</param>
        public PersistentSymbol(V2DObjectList v2dObjects, string logicalName) :
            this(v2dObjects, null, true)
        {
            // The chained call passes a null transformation, which leaves identity, and sets
            // scaleToObject to true. The name is set afterwards because that constructor takes no
            // name.
            mLogicalName = logicalName;
        }

        public PersistentSymbol(V2DObjectList v2dObjects,
                                Matrix4 transformation,
                                bool scaleToObject)
        {
            // An empty list is accepted and gives a symbol with no objects; only null is rejected.
            if (v2dObjects == null)
                throw new BaseArgumentNullException("v2dObjects");

            mVersion = CurrentVersion;
            // The symbol keeps its own list, so adding or removing items in the caller's list
            // afterwards does not change the symbol's membership.
            mV2DObjects = new V2DObjectList();
            if (v2dObjects.Count > 0) {
                mV2DObjects.AddRange(v2dObjects);
            }
            
            // Values are copied into a new identity matrix rather than keeping the caller's
            // matrix, so a null transformation means identity.
            mTransformation = new Matrix4(Matrix4.identityMatrix);
            if (transformation != null)
                mTransformation.CopyValuesFrom(transformation);
            
            mScaleToObject = scaleToObject;
        }

        private readonly int mVersion;

        private readonly V2DObjectList mV2DObjects;

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="source">Symbol to copy.</param>
        public PersistentSymbol(PersistentSymbol source)
        {
            this.mVersion = source.mVersion;

            this.mV2DObjects = new V2DObjectList();
            // A null source list, as a deserialized symbol could hold, gives an empty list here.
            if (source.mV2DObjects != null && source.mV2DObjects.Count > 0) {
                // Unlike the main constructor, this adds the result of the source list's Copy()
                // rather than the source items themselves.
                this.mV2DObjects.AddRange(source.mV2DObjects.Copy());
            }

            this.mTransformation = new Matrix4(Matrix4.identityMatrix);
            if (source.mTransformation != null) {
                this.mTransformation.CopyValuesFrom(source.mTransformation);
            }

            this.mScaleToObject = source.mScaleToObject;
            this.mLogicalName = source.mLogicalName;
        }

        /// <summary>
        /// Keys must match those written in GetObjectData; renaming one side breaks reading.
        /// </summary>
        protected PersistentSymbol(SerializationInfo info, StreamingContext context)
        {
            this.mVersion = (int)info.GetValue("Version", typeof(int));
            this.mV2DObjects = (V2DObjectList)info.GetValue("V2DObjects", typeof(V2DObjectList));
            this.mTransformation = (Matrix4)info.GetValue("Transformation", typeof(Matrix4));
            this.mScaleToObject = (bool)info.GetValue("ScaleToObject", typeof(bool));
            // Older files hold no logical name; it stays null for them.
            this.mLogicalName = Cad.CyUtil.Serialization.Util.Deserialize<string>(info, "LogicalName", null);
        }

        #region ISerializable Members

        /// <summary>
        /// Sets values
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Version", this.mVersion);
            info.AddValue("V2DObjects", this.mV2DObjects);
            info.AddValue("Transformation", this.mTransformation);
            info.AddValue("ScaleToObject", this.mScaleToObject);
            info.AddValue("LogicalName", this.mLogicalName);
        }
        #endregion

        public V2DObjectList V2DObjects
        {
            get { return mV2DObjects; }
        }

        private readonly Matrix4 mTransformation;

        public Matrix4 Transformation
        {
            get { return mTransformation; }
        }

        private readonly bool mScaleToObject;

        public bool ScaleToObject
        {
            get { return mScaleToObject; }
        }

        #region Members
        /// <summary>
        /// Stays null for symbols built without a name, including through the matrix constructor.
        /// </summary>
        private string mLogicalName;

        public string LogicalName
        {
            get { return mLogicalName; }
            set { }
        }

        /// <summary>
        /// New symbols store this value; copies and deserialized symbols keep whatever version they
        /// carry.
        /// </summary>
        private const int CurrentVersion = 0;
        #endregion
    }
}
