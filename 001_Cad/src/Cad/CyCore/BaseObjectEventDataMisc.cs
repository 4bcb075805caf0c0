using System;

using Cad.CyMath;
using Cad.CyVisu.Public;

namespace Cad.CyCore
{
	/// <summary>
	/// This class is used to pass data over as the event object of
	/// event BaseObjectEvent.CyEV_BASEOBJECT_ROTATED.
	/// </summary>
	public class BaseObjectEventDataRotated
	{
		public Vector3 Center		= null;
		public Vector3 Axis			= null;
		public double  Angle;

		public BaseObjectEventDataRotated(Vector3 center, Vector3 axis, double angle)
		{
			this.Center	= center;
			this.Axis		= axis;
			this.Angle	= angle;
		}
	}

    /// <summary>
    /// This class is used to pass data over as the event object of
    /// event BaseObjectEvent.CyEV_BASEOBJECT_MIRRORED.
    /// </summary>
    public class BaseObjectEventDataMirrored
    {
        // mirrored on mirror axis
        public Vector3 Center = null;
        public Vector3 Axis = null;
        /// <summary>
        /// This field has no initializer, so it keeps its default when the plane constructor is
        /// used.
        /// </summary>
        public Vector3 MirrorAxis;

        // mirrored on plane
        public Plane Plane = null;
        /// <summary>
        /// This flag tells readers which field set is valid: Plane when true, and Center, Axis and
        /// MirrorAxis when false.
        /// </summary>
        public bool PlaneMirrored = false;

        /// <summary>
        /// The mirror axis is the second parameter and the axis the third, which is not the field
        /// order, so callers must pass them in this order.
        /// </summary>
        public BaseObjectEventDataMirrored(Vector3 center, Vector3 mirrorAxis, Vector3 axis)
        {
            this.Center = center;
            this.Axis = axis;
            Plane = null;
            PlaneMirrored = false;

            MirrorAxis = mirrorAxis;
        }

        /// <summary>
        /// Center and Axis are cleared and MirrorAxis is left unassigned, so check PlaneMirrored
        /// before reading them.
        /// </summary>
        public BaseObjectEventDataMirrored(Plane plane)
        {
            Center = null;
            Axis = null;
            Plane = plane;
            PlaneMirrored = true;
        }
    }

    /// <summary>
    /// This class is used to pass data over as the event object of
    /// event BaseObjectEvent.CyEV_BASEOBJECT_MATERIALDROPPED.
    /// </summary>
    public class BaseObjectEventDroppedMaterial
    {
        public Vector3 dropPoint = null;
        public Guid materialGuid = Guid.Empty;   // The guid of the replaced material

        public bool applyTextureDimensions = false;             
        public bool materialDropped = false;                    // If this event caused by a material or a texture drop

        // result of the dropped material            
        public Graphics3D.BaseMaterialData oldMatData = new Graphics3D.BaseMaterialData();
        public Graphics3D.BaseMaterialData newMatData = new Graphics3D.BaseMaterialData();

        // Result of the dropped Texture
        public ITexture oldTexture = null;
        public ITexture newTexture = null;
        public Transform3D oldTextureTransform = null;
        public Transform3D newTextureTransform = null;

        public BaseObjectEventDroppedMaterial(Vector3 point, IMaterial oldMat, IMaterial newMat, ITexture oldTex, ITexture newTex,
            Transform3D oldTexTrans, Transform3D newTexTrans, bool matDropped, bool applyTextureDimensions)
        {
            this.dropPoint = point;
            this.materialDropped = matDropped;
            this.applyTextureDimensions = applyTextureDimensions;   
            this.oldTextureTransform = oldTexTrans;
            this.newTextureTransform = newTexTrans;
            // oldMat is dereferenced on both paths, so it must be non-null even for a texture
            // drop.
            this.materialGuid = oldMat.GUID;
            // Only one result is filled in. A material drop copies the material data and leaves
            // both textures null. A texture drop leaves both material data objects at their fresh
            // defaults. The texture transforms are stored in either case.
            if( materialDropped )   
            {
                oldMatData.CopyValuesFrom(oldMat);
                newMatData.CopyValuesFrom(newMat);
            }
            else                    
            {
                oldTexture = oldTex;
                newTexture = newTex;
            }            
        }
    }

	/// <summary>
	/// This class is used to pass data over as the event object of
	/// event BaseObjectEvent.CyEV_BASEOBJECT_RESHAPED.
	/// </summary>
	public class BaseObjectEventDataReshaped
	{
        public IGeo3D oldGeo = null;
		public IGeo3D newGeo = null;

		public BaseObjectEventDataReshaped(IGeo3D geoDataOld, IGeo3D geoDataNew)
		{
            this.oldGeo = geoDataOld;
            this.newGeo = geoDataNew;
		}
	}

	/// <summary>
	/// This class is used to pass data over as the event object of
	/// event BaseObjectEvent.CyEV_BASEOBJECT_CHANGEDFOIL.
	/// </summary>
	public class BaseObjectEventDataChangedFoil
	{
        public Guid oldFoilGuid;
        public Guid newFoilGuid;

        public BaseObjectEventDataChangedFoil(Guid oldFoilGuid, Guid newFoilGuid)
        {
            this.oldFoilGuid = oldFoilGuid;
            this.newFoilGuid = newFoilGuid;
        }
	}
}
